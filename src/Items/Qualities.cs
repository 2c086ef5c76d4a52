/*
 * String identifiers for crafting qualities. Welding matches the literal that the prosthesis
 * repair patch compares item qualities against.
 */
namespace Ralmevan.WeldingSmeltingSoldering.Items;

public static class Qualities
{
    public const string Welding = "welding";
    public const string Forge = "forge";
    public const string Soldering = "soldering";
    public const string HeatSource = "heatsource";
    public const string Hammering = "hammering";
    public const string Rippable = "rippable";
    public const string Nails = "nails";
    public const string Cutting = "cutting";
}
