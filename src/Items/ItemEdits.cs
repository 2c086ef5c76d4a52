/*
 * Retrofits existing recipes with tool requirements and adds a scrap cube recipe made from scrap
 * metal with forge and hammering tools. Each id list gets quality requirements appended through
 * CUCoreUtils.EditRecipe. The minilaser drill item is given welding quality 40 and made lighter.
 * Ids that appear in two lists get both sets: "peo" and "plasmacutter" end up needing soldering,
 * heatsource and welding. "minilaserdrill" needs soldering to craft and then itself counts as a
 * welding tool.
 */
using CUCoreLib.Helpers;
using CUCoreLib.Registries;
using static Recipes;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public static class ItemEdits
{
    private static readonly string[] solderingRecipes =
    [
        "circuitboard", "drillrepairkit", "flashlight", "headlamp", "terrainscanner",
        "geigercounter", "handcrank", "boneweldingtool", "peo", "minilaserdrill",
        "mediumbattery", "largebattery", "lrd", "aed", "manualdefibrillator",
        "minifleshrebuilder", "plasmacutter", "watch", "mp3player",
    ];

    private static readonly string[] forgeRecipes =
    [
        "processedcopper", "scraptube", "scrappanel", "wrench", "machete",
        "pickaxe", "titaniumslab", "titaniumrod", "titaniumsheet", "titaniumpickaxe",
        "titaniummachete", "titaniummultitool", "pistol", "rifle", "shotgun"
    ];

    private static readonly string[] weldingRecipes =
    [
        "scubadivinggear", "scaffoldingpack", "steelprosthesis",
        "peo", "plasmacutter"
    ];

    private static readonly string[] weldingTools =
    [
        "minilaserdrill"
    ];

    /// <summary>
    /// Appends a quality entry with destroyItem false, so the tool is required but kept. Entries
    /// are only added, never checked for duplicates.
    /// </summary>
    private static void AddRequirement(Recipe recipe, string requirement) =>
        recipe.items.Add(new RecipeItem(0) { quality = requirement, destroyItem = false }
    );

    public static void Register()
    {
        RecipeRegistry.Register(new Recipe
        {
            INT = 6,
            category = RecipeCategory.Tools,
            result = new RecipeResult
            {
                id = "scrapcube",
                amount = 1,
            },
            items =
            [
                new RecipeItem(0.9f) { specificId = "scrapmetal", },
                new RecipeItem(0) { quality = "forge", destroyItem = false },
                new RecipeItem(0) { quality = "hammering", destroyItem = false },
            ]
        });

        // Running Register twice would append each requirement a second time and take another 0.2
        // off the drill's weight.
        foreach (string recipeId in solderingRecipes)
        {
            CUCoreUtils.EditRecipe(recipeId, recipe =>
            {
                AddRequirement(recipe, "soldering");
                AddRequirement(recipe, "heatsource");
            });
        }

        foreach (string recipeId in forgeRecipes)
        {
            CUCoreUtils.EditRecipe(recipeId, recipe =>
            {
                AddRequirement(recipe, "forge");
                AddRequirement(recipe, "hammering");
            });
        }

        foreach (string recipeId in weldingRecipes)
        {
            CUCoreUtils.EditRecipe(recipeId, recipe =>
            {
                AddRequirement(recipe, "welding");
            });
        }

        foreach (string toolId in weldingTools)
        {
            CUCoreUtils.EditVanillaItem(toolId, item =>
            {
                item.qualities.Add(new CraftingQuality("welding", 40));
                // Applied once per Register call on top of the game's own weight.
                item.weight -= 0.2f;
            });
        }
    }
}
