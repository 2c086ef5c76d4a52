/*
 * Declares an assembly-level attribute, usable more than once, that takes one assembly name per
 * use.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal sealed class IgnoresAccessChecksToAttribute(string assemblyName) : Attribute;
