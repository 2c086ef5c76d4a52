/*
 * The plugin as the mod loader loads it: its success line and patches, the refusal of a wrong
 * folder, and the console's load line.
 */
using System.Linq;
using BepInEx.Logging;
using HarmonyLib;
using Ralmevan.WeldingSmeltingSoldering.Example;
using Xunit;

namespace Ralmevan.WeldingSmeltingSoldering.Tests;

public class LoadingTests
{
    /// <summary>
    /// Patches are counted only when this id is among a method's owners, so patches from other
    /// Harmony instances are ignored.
    /// </summary>
    private const string HarmonyId = "com.Ralmevan.WeldingSmeltingSoldering";

    /// <summary>
    /// The count is of methods, not of patches: each of the three methods adds one when it holds
    /// any patch from this id, and a method with no patch info adds nothing.
    /// </summary>
    private static int PatchCount() => new[] { AccessTools.Method(typeof(ConsoleScript), "Start"), AccessTools.Method(typeof(WorldGeneration), "DamageBlock"), AccessTools.Method(typeof(Item), "TryProsthesisRepair") }
        .Count(method => Harmony.GetPatchInfo(method)?.Owners.Contains(HarmonyId) == true);

    [Fact]
    public void LoadsFromItsPluginFolderWithPatchesApplied()
    {
        _ = PluginHost.Plugin;
        Assert.Contains("[Info   :WeldingSmeltingSoldering] Plugin 'WeldingSmeltingSoldering' is loaded!", ManualLogSource.Lines);
        Assert.Equal(3, PatchCount());
    }

    [Fact]
    public void WrongFolderLogsErrorAndRegistersNothing()
    {
        _ = PluginHost.Plugin;
        // Sums the prefixes and postfixes on every patched method, so any patch that the second
        // load adds would change the total.
        static int AllPatches() => Harmony.GetAllPatchedMethods().Select(Harmony.GetPatchInfo).Sum(info => info.Prefixes.Count + info.Postfixes.Count);
        int recipes = Recipes.recipes.Count, items = Utils.items.Count, patches = AllPatches();
        // A fresh temporary path that the error line must name exactly, and which no earlier load
        // has used.
        string root = PluginHost.NewFolder();
        Loader.Load(Loader.Install(root, "plugins/WeldingSmeltingSoldering"));

        Assert.Contains(ManualLogSource.Lines, line => line.StartsWith($"[Error  :WeldingSmeltingSoldering] Unexpected BepInEx root directory: {root}."));
        Assert.Equal((recipes, items), (Recipes.recipes.Count, Utils.items.Count));
        Assert.Equal(patches, AllPatches());
    }

    [Fact]
    public void ConsoleShowsLoadLineOnceStarted()
    {
        PluginHost.NewWorld();
        // The line comes from the patch on ConsoleScript.Start, which runs only in the first
        // frame, so the console is still empty here.
        Assert.Empty(ConsoleScript.instance.lines);
        PluginHost.Frames(1);
        Assert.Equal(["Loaded WeldingSmeltingSoldering (v1.0.2)"], ConsoleScript.instance.lines);
    }
}
