/*
 * A Harmony postfix on ConsoleScript.Start writes a load message with the mod's version to the
 * game console, so it appears once the console has started.
 */
using HarmonyLib;

namespace Ralmevan.WeldingSmeltingSoldering;

/// <summary>
/// Patches for showing some feedback in the console to prove the mod loaded
/// </summary>
public static class ConsolePatches
{
    [HarmonyPatch(typeof(ConsoleScript))]
    public static class ConsolePatch
    {
        [HarmonyPatch(nameof(ConsoleScript.Start))]
        [HarmonyPostfix]
        private static void StartPatch()
        {
            ConsoleScript.instance.LogToConsole("Loaded WeldingSmeltingSoldering (v1.0.2)");
        }
    }
}
