/*
 * String constants that name locale categories: item, building, moodle, other and dsc.
 */
namespace Ralmevan.WeldingSmeltingSoldering.Locale;

public static class LocaleConstants
{
    public const string Item = "item";
    public const string Building = "building";
    public const string Moodle = "moodle";
    public const string Other = "other";
    public const string Dsc = "dsc";
}
