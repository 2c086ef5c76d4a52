/*
 * Loads the plugin once for the test run as the mod loader does, into a game whose own data holds
 * the vanilla recipes and the item that ItemEdits changes, and lays out a fresh world for each test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx;
using Ralmevan.WeldingSmeltingSoldering.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralmevan.WeldingSmeltingSoldering.Tests;

public static class PluginHost
{
    private static readonly Lazy<BaseUnityPlugin> plugin = new(() =>
    {
        foreach (string id in new[] { "circuitboard", "pickaxe", "peo" })
            Recipes.recipes.Add(new Recipe { result = new RecipeResult { id = id, amount = 1 }, items = { new RecipeItem(0.5f) { specificId = "scrapmetal" } } });
        Utils.items["minilaserdrill"] = new ItemInfo { weight = 1f, qualities = { new CraftingQuality("drilling", 10) } };
        GameHost.LoadWorld();
        // The game may run under any culture; Turkish lowercases a capital I to a dotless one.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
        try { return Loader.Load(Loader.Install(NewFolder(), Loader.PluginFolder)); }
        finally { CultureInfo.CurrentCulture = culture; }
    });

    public static BaseUnityPlugin Plugin => plugin.Value;

    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "wss-tests", Guid.NewGuid().ToString("N"));

    public static Body NewWorld()
    {
        _ = Plugin;
        GameHost.LoadWorld();
        return PlayerCamera.main.body;
    }

    public static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.RunFrame(deltaTime);
    }

    public static T[] Live<T>(Func<T, bool> match) where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Where(match).ToArray();

    public static Component PluginComponent(GameObject gameObject, string name) => gameObject.GetComponent(Plugin.GetType().Assembly.GetType("Ralmevan.WeldingSmeltingSoldering.Items." + name));
}
