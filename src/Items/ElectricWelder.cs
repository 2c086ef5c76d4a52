/*
 * Registers the electric welder, a battery tool with welding quality 20, and a gear recipe for it.
 * Its welding quality is what ItemEdits adds to several existing recipes, and the portable furnace
 * recipe asks for welding level 3. Crafting it needs the soldering and heat source qualities that
 * the soldering iron and the furnaces provide.
 */
using System.Collections.Generic;
using BepInEx;
using CUCoreLib.Data;
using CUCoreLib.Helpers;
using CUCoreLib.Registries;
using UnityEngine;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public static class ElectricWelder
{
    public const string StringID = "electricwelder";
    private const string Name = "Electric Welder";
    private const string Description = "A handheld electric welding tool.";

    private static string LocalizedName => LocaleRegistry.Get("item", StringID, Name);
    private static string LocalizedDescription => LocaleRegistry.Get("item", "electricwelderdsc", Description);

    public static void Register()
    {
        Sprite welderSprite = AssetLoader.LoadEmbeddedSprite("electricwelder.png", assembly: null);

        // Registered as a tool-category item, weighs 1, spawns in house loot at 0.02 per chunk,
        // and stays after its condition reaches zero.
        ItemRegistry.Register(StringID, new CustomItemInfo
        {
            category = "tool",
            fullName = LocalizedName,
            description = LocalizedDescription,
            Icon = welderSprite,
            usable = false,
            usableWithLMB = false,
            destroyAtZeroCondition = false,
            weight = 1,

            rec = new Recognition(10),
            qualities = new List<CraftingQuality>() { new CraftingQuality("welding", 20) },
            tags = "cangetwet",
            value = 20,
            untradeable = false,

            Battery = new BatteryProperties
            {
                Preset = BatteryItem.BatteryPreset.Small,
            },
            slotRotation = 270,
            DropPool = DropPool.HouseStuff,
            WorldSpawnPerChunk = 0.01f * 2,
        });

        // The two scrappanel entries mean two panels are needed. The part entries leave
        // destroyItem at RecipeItem's default, while the two quality entries set it false so those
        // tools are kept.
        RecipeRegistry.Register(new Recipe
        {
            INT = 12,
            category = Recipes.RecipeCategory.Gear,
            result = new RecipeResult
            {
                id = StringID,
                amount = 1,
            },
            items = new List<RecipeItem>
            {
                new RecipeItem(0) { specificId = "scrappanel", },
                new RecipeItem(0) { specificId = "scrappanel", },
                new RecipeItem(0.9f) { specificId = "circuitboard", },
                new RecipeItem(0) { specificId = "bundleofwires", },
                new RecipeItem(0.9f) { specificId = "smallbattery", },
                new RecipeItem(0) { quality = "soldering", destroyItem = false },
                new RecipeItem(0) { quality = "heatsource", destroyItem = false },
            }
        });
    }
}
