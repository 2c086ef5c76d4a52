/*
 * Registers a light soldering iron with soldering quality 20 that appears in tool loot. It is
 * craftable from raw copper, scrap metal and a stick with any cutting tool. Its soldering quality
 * is the requirement ItemEdits adds to many vanilla recipes, and it is also needed by the stove
 * and welder recipes.
 */
using System.Collections.Generic;
using BepInEx;
using CUCoreLib.Data;
using CUCoreLib.Helpers;
using CUCoreLib.Registries;
using UnityEngine;
using static Recipes;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public static class SolderingIron
{
    public const string StringID = "solderingiron";
    private const string Name = "Soldering Iron";
    private const string Description = "A primitive soldering iron made from copper.";

    private static string LocalizedName => LocaleRegistry.Get("item", StringID, Name);
    private static string LocalizedDescription => LocaleRegistry.Get("item", "solderingirondsc", Description);

    public static void Register()
    {
        Sprite solderingIronSprite = AssetLoader.LoadEmbeddedSprite("solderingiron.png", assembly: null);

        // Has no battery, no decay time and no spawn components. With destroyAtZeroCondition true,
        // it is removed once its condition runs out.
        ItemRegistry.Register(StringID, new CustomItemInfo
        {
            category = "tool",
            fullName = LocalizedName,
            description = LocalizedDescription,
            Icon = solderingIronSprite,
            usable = false,
            usableWithLMB = false,
            destroyAtZeroCondition = true,
            weight = 0.1f,

            rec = new Recognition(0),
            onlyHoldInHands = false,
            qualities = new List<CraftingQuality>() { new CraftingQuality("soldering", 20) },
            value = 3,
            slotRotation = 270,

            DropPool = DropPool.Tools,
        });

        // The three material entries are consumed. The cutting tool is marked destroyItem false
        // and kept.
        RecipeRegistry.Register(new Recipe
        {
            INT = 6,
            category = RecipeCategory.Gear,
            result = new RecipeResult
            {
                id = StringID,
                amount = 1,
            },
            items = new List<RecipeItem>
            {
                new RecipeItem(0.3f) { specificId = "rawcopper", destroyItem = true },
                new RecipeItem(0.3f) { specificId = "scrapmetal", destroyItem = true },
                new RecipeItem(0) { specificId = "stick", destroyItem = true },
                new RecipeItem(0) { quality = "cutting", destroyItem = false },
            },
        });
    }
}
