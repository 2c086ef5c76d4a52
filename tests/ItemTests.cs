/*
 * The items and recipes that the plugin registers reach the game: spawned items carry what
 * src/Items gives them, the recipes stand in the game's list, and ItemEdits changes the game's own
 * recipes and item.
 */
using System.Linq;
using BepInEx.Logging;
using CUCoreLib.Registries;
using UnityEngine;
using Xunit;

namespace Ralmevan.WeldingSmeltingSoldering.Tests;

public class ItemTests
{
    /// <summary>
    /// Spawns the item at the origin through Utils.Create and returns its Item component, so the
    /// checks see what a spawned item actually carries.
    /// </summary>
    private static Item Spawn(string id) => Utils.Create(id, Vector2.zero, 0).GetComponent<Item>();

    /// <summary>
    /// Each quality is written as its id followed by its amount with no separator, for example
    /// "welding20", joined by commas in list order, so an assertion depends on that order.
    /// </summary>
    private static string Qualities(ItemInfo info) => string.Join(",", info.qualities.Select(q => $"{q.id}{q.amount}"));

    /// <summary>
    /// Single throws when no recipe, or more than one recipe, has this result, so a missing or
    /// duplicated registration fails the test. Each part shows its specificId, or, when that is
    /// null, its quality id and amount, and is marked "(kept)" when destroyItem is false.
    /// </summary>
    private static string Parts(string resultId) => string.Join(",", Recipes.recipes.Single(r => r.result.id == resultId).items
        .Select(i => (i.specificId ?? i.quality.id + i.quality.amount) + (i.destroyItem ? "" : "(kept)")));

    [Fact]
    public void SixItemsSpawnWithTheirValues()
    {
        // NewWorld loads the plugin on its first use only, then lays out a fresh world, so every
        // spawn below sees the registrations from that single load.
        PluginHost.NewWorld();
        Item clay = Spawn("rawclay"), furnace = Spawn("clayfurnace"), pack = Spawn("furnacepack");
        Item iron = Spawn("solderingiron"), stove = Spawn("electricstove"), welder = Spawn("electricwelder");

        Assert.Equal(("trash", 0.2f, 1), (clay.Stats.category, clay.Stats.weight, clay.Stats.value));
        Assert.Equal("Raw Clay", clay.Stats.fullName);
        Assert.Equal("welding20", Qualities(welder.Stats));
        Assert.Equal("smallbattery", welder.battery.batteryType);
        Assert.Equal("soldering20", Qualities(iron.Stats));
        Assert.Null(iron.battery);
        Assert.Equal("heatsource30", Qualities(stove.Stats));
        Assert.Equal("smallbattery", stove.battery.batteryType);
        Assert.Equal("forge50,heatsource50", Qualities(furnace.Stats));
        // warmth, warmthRange and framesPerSecond are checked as one tuple, so a mismatch shows
        // all three values together.
        Assert.Equal((0.1f, 4f, 12f), (ItemRegistry.GetCustomData(furnace, "warmth", 0f), ItemRegistry.GetCustomData(furnace, "warmthRange", 0f), ItemRegistry.GetCustomData(furnace, "framesPerSecond", 0f)));
        Assert.Equal(1f, ItemRegistry.GetCustomData(furnace, "lightSize", 1f));
        Assert.Equal(19, ItemRegistry.GetCustomData(furnace, "frames", new Sprite[0]).Length);
        Assert.Equal("mediumbattery", pack.battery.batteryType);
        Assert.Equal(0.2f, ItemRegistry.GetCustomData(pack, "audioVolume", 1f));

        foreach (string component in new[] { "WarmthComponent", "FireComponent", "SpriteAnimatorComponent", "PreventHoldingComponent" })
            Assert.NotNull(PluginHost.PluginComponent(furnace.gameObject, component));
        // The pack shares the furnace's warmth component but not PreventHoldingComponent, so only
        // the furnace is checked for that restriction.
        Assert.Null(PluginHost.PluginComponent(pack.gameObject, "PreventHoldingComponent"));
        Assert.NotNull(PluginHost.PluginComponent(pack.gameObject, "WarmthComponent"));
        Assert.Null(PluginHost.PluginComponent(welder.gameObject, "FireComponent"));
    }

    [Fact]
    public void RecipesStandInTheGamesList()
    {
        PluginHost.NewWorld();
        Assert.Equal("rawclay,rawclay,rawclay,campfire", Parts("clayfurnace"));
        // welding3 is a tool quality that the recipe keeps, while rippable1 is consumed like the
        // other parts.
        Assert.Equal("scrappanel,scrappanel,scrappanel,circuitboard,bundleofwires,mediumbattery,welding3(kept),rippable1", Parts("furnacepack"));
        Assert.Equal("rawcopper,scrapmetal,stick,cutting1(kept)", Parts("solderingiron"));
        Assert.Equal("scraptube,plasticchunk,circuitboard,bundleofwires,smallbattery,hammering1(kept),soldering1(kept),heatsource1(kept)", Parts("electricstove"));
        Assert.Equal("scrappanel,scrappanel,circuitboard,bundleofwires,smallbattery,soldering1(kept),heatsource1(kept)", Parts("electricwelder"));
        Assert.Equal(Recipes.RecipeCategory.Gear, Recipes.recipes.Single(r => r.result.id == "electricwelder").category);
    }

    [Fact]
    public void ItemEditsAddRequirementsToTheGamesRecipesAndDrill()
    {
        PluginHost.NewWorld();
        Assert.Equal("scrapmetal,forge1(kept),hammering1(kept)", Parts("scrapcube"));
        // PluginHost seeds circuitboard, pickaxe and peo with a single scrapmetal part, so every
        // later part in these strings was added by ItemEdits.
        Assert.Equal("scrapmetal,soldering1(kept),heatsource1(kept)", Parts("circuitboard"));
        Assert.Equal("scrapmetal,forge1(kept),hammering1(kept)", Parts("pickaxe"));
        Assert.Equal("scrapmetal,soldering1(kept),heatsource1(kept),welding1(kept)", Parts("peo"));
        // The drill starts in PluginHost with drilling 10 and weight 1, so welding40 and the
        // weight of 0.8 both come from the edit.
        Assert.Equal("drilling10,welding40", Qualities(Utils.items["minilaserdrill"]));
        // Precision 5 compares the two floats rounded to five decimal places, which absorbs float
        // error in 0.8.
        Assert.Equal(0.8f, Utils.items["minilaserdrill"].weight, 5);
        // A recipe that the game lacks is logged, and loading goes on.
        Assert.Contains("[Warning:CUCoreLib] No recipe for 'lrd' to edit.", ManualLogSource.Lines);
        Assert.Contains("[Info   :WeldingSmeltingSoldering] Plugin 'WeldingSmeltingSoldering' is loaded!", ManualLogSource.Lines);
    }
}
