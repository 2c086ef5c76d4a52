/*
 * Compile-time constants for the mod's identifier, name and version.
 */
namespace Ralmevan.WeldingSmeltingSoldering;

public static class PluginInfo
{
    public const string ModGUID = "com.Ralmevan.WeldingSmeltingSoldering";
    public const string ModName = "WeldingSmeltingSoldering";
    public const string ModVersion = "1.0.2";
}
