/*
 * Holds the plugin identifier, descriptive name and version as compile-time string constants.
 */
namespace Ralmevan.WeldingSmeltingSoldering;

public static class MyPluginInfo
{
    public const string PLUGIN_GUID = "WeldingSmeltingSoldering";
    public const string PLUGIN_NAME =
        "Adds new crafting qualities and crafting requirements for metallurgy and advanced technology.";
    public const string PLUGIN_VERSION = "1.0.2";
}
