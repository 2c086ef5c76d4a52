/*
 * Registers the clay furnace, a heavy item that can be held only in the hands, decays, and
 * supplies forge and heatsource quality 50. Its recipe takes three raw clay and a campfire. Four
 * spawn components give it warmth, firelight and sound, an animated sprite, and a guard that drops
 * it from the player's slots. They read the CustomData values set here.
 */
using CUCoreLib.Data;
using CUCoreLib.Helpers;
using CUCoreLib.Registries;
using UnityEngine;
using static Recipes;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public static class Furnace
{
    public const string StringID = "clayfurnace";
    private const string Name = "Clay Furnace";
    private const string Description = "A primitive furnace made from clay.";

    /// <summary>
    /// Loads 19 frames once, when the type is initialized, and shares them with every furnace
    /// instance through CustomData.
    /// </summary>
    private static Sprite[] furnaceEffectFrames = SpriteAnimator.LoadFrames("furnace", 19);

    private static string LocalizedName => LocaleRegistry.Get("item", StringID, Name);
    private static string LocalizedDescription => LocaleRegistry.Get("item", "clayfurnacedsc", Description);

    public static void Register()
    {
        Sprite furnaceSprite = AssetLoader.LoadEmbeddedSprite("furnace.png", assembly: null);

        // WarmthComponent compares warmthRange against squared distance, so 4 warms the player
        // within 2 units, at 0.1 temperature per second. destroyAtZeroCondition true together with
        // decayMinutes 30 and wetness damage from FireComponent bounds the furnace's life.
        CustomItemInfo itemInfo = new CustomItemInfo()
        {
            category = "custom",

            fullName = LocalizedName,
            description = LocalizedDescription,
            decayMinutes = 30,

            Icon = furnaceSprite,
            usable = false,
            usableWithLMB = false,
            destroyAtZeroCondition = true,
            weight = 10,

            rec = new Recognition(0),
            onlyHoldInHands = true,
            qualities = new()
            {
                new CraftingQuality("forge", 50),
                new CraftingQuality("heatsource", 50)
            },
            tags = "cangetwet",
            value = 0,
            untradeable = true,

            useAction = delegate (Body body, Item item)
            {
                // Using the furnace drops it from the body instead of doing anything else.
                body.DropItem(item);
            },

            CustomData =
            {
                ["warmth"] = 0.1f,
                ["warmthRange"] = 4f,

                ["frames"] = furnaceEffectFrames,
                ["framesPerSecond"] = 12.0f,
            },
        };

        // Each AddSpawnComponent returns the info, so the four calls chain. The components are
        // attached to every spawned instance.
        ItemRegistry.Register(StringID, itemInfo
            .AddSpawnComponent<WarmthComponent>()
            .AddSpawnComponent<FireComponent>()
            .AddSpawnComponent<SpriteAnimatorComponent>()
            .AddSpawnComponent<PreventHoldingComponent>()
        );

        // The three rawclay entries need three separate clay chunks. The campfire is consumed
        // along with them.
        RecipeRegistry.Register(new Recipe
        {
            INT = 2,
            category = RecipeCategory.Tools,
            result = new RecipeResult
            {
                id = StringID,
                amount = 1,
            },
            items =
            [
                new RecipeItem(0.9f) { specificId = "rawclay", destroyItem = true },
                new RecipeItem(0.9f) { specificId = "rawclay", destroyItem = true },
                new RecipeItem(0.9f) { specificId = "rawclay", destroyItem = true },
                new RecipeItem(0.5f) { specificId = "campfire", destroyItem = true },
            ]
        });
    }
}
