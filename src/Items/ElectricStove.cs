/*
 * Registers the electric stove, a battery item with heatsource quality 30 that spawns in house
 * loot. It also registers a tools recipe that consumes parts and needs hammering, soldering and
 * heat source tools. No spawn components are attached, so unlike the furnaces it gives no warmth,
 * light or animation in the world. It acts only as a crafting quality.
 */
using System.Collections.Generic;
using BepInEx;
using CUCoreLib.Data;
using CUCoreLib.Helpers;
using CUCoreLib.Registries;
using UnityEngine;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public static class ElectricStove
{
    public const string StringID = "electricstove";
    private const string Name = "Electric Stove";
    private const string Description = "A portable electric stove.";

    /// <summary>
    /// These are properties, so each read does a new locale lookup. Register reads them once, when
    /// it builds the item info.
    /// </summary>
    private static string LocalizedName => LocaleRegistry.Get("item", StringID, Name);
    private static string LocalizedDescription => LocaleRegistry.Get("item", "electricstovedsc", Description);

    public static void Register()
    {
        Sprite stoveSprite = AssetLoader.LoadEmbeddedSprite("electricstove.png", assembly: null);

        // WorldSpawnPerChunk evaluates to 0.02. The Small battery preset gives the item a battery
        // like the welder's.
        ItemRegistry.Register(StringID, new CustomItemInfo
        {
            category = "custom",
            fullName = LocalizedName,
            description = LocalizedDescription,
            Icon = stoveSprite,
            usable = false,
            usableWithLMB = false,
            destroyAtZeroCondition = false,
            weight = 0.1f,

            rec = new Recognition(10),
            qualities = new List<CraftingQuality>() { new CraftingQuality("heatsource", 30) },
            tags = "cangetwet",
            value = 20,

            Battery = new BatteryProperties
            {
                Preset = BatteryItem.BatteryPreset.Small,
            },
            slotRotation = 270,
            DropPool = DropPool.HouseStuff,
            WorldSpawnPerChunk = 0.01f * 2,
        });

        // The five part entries set destroyItem true and are consumed. The three quality entries
        // set it false, so the hammer, soldering tool and heat source are kept. The heatsource
        // entry can be met by this stove itself only after one has been made, so the first one
        // needs a furnace.
        RecipeRegistry.Register(new Recipe
        {
            INT = 11,
            category = Recipes.RecipeCategory.Tools,
            result = new RecipeResult
            {
                id = StringID,
                amount = 1,
            },
            items = new List<RecipeItem>
            {
                new RecipeItem(0) { specificId = "scraptube", destroyItem = true },
                new RecipeItem(0) { specificId = "plasticchunk", destroyItem = true },
                new RecipeItem(0.9f) { specificId = "circuitboard", destroyItem = true },
                new RecipeItem(0) { specificId = "bundleofwires", destroyItem = true },
                new RecipeItem(0.9f) { specificId = "smallbattery", destroyItem = true },
                new RecipeItem(0) { quality = "hammering", destroyItem = false },
                new RecipeItem(0) { quality = "soldering", destroyItem = false },
                new RecipeItem(0) { quality = "heatsource", destroyItem = false },
            }
        });
    }
}
