/*
 * Registers a wearable back-slot furnace. Compared with the clay furnace it runs on a medium
 * battery, lasts three times as long, survives zero condition, and has no PreventHoldingComponent,
 * so it can be carried and worn. Its custom data halves the light, halves the warmth and plays the
 * fire sound at a fifth of the volume. Its recipe needs welding, which links it to the electric
 * welder.
 */
using CUCoreLib.Data;
using CUCoreLib.Helpers;
using CUCoreLib.Registries;
using UnityEngine;
using static Recipes;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public static class FurnacePack
{
    public const string StringID = "furnacepack";
    private const string Name = "Portable Furnace";
    private const string Description = "A portable furnace. Generates heat.";

    /// <summary>
    /// 16 frames, played at only 3 per second.
    /// </summary>
    private static Sprite[] furnacePackFrames = SpriteAnimator.LoadFrames("furnacepack", 16);

    private static string LocalizedName => LocaleRegistry.Get("item", StringID, Name);
    private static string LocalizedDescription => LocaleRegistry.Get("item", "furnacepackdsc", Description);

    public static void Register()
    {
        // The icon and the worn sprite reuse one frame image from the animation set.
        Sprite furnacePackSprite = AssetLoader.LoadEmbeddedSprite("furnacepack.frame_015.png", assembly: null);

        // decayMinutes works out to 90. Tags are one comma-separated string holding two tags.
        CustomItemInfo itemInfo = new CustomItemInfo()
        {
            category = "custom",

            fullName = LocalizedName,
            description = LocalizedDescription,
            decayMinutes = 30 * 3,

            Icon = furnacePackSprite,
            usable = false,
            usableWithLMB = false,
            destroyAtZeroCondition = false,
            weight = 5,

            rec = new Recognition(10),
            qualities = new()
            {
                new CraftingQuality("heatsource", 50),
                new CraftingQuality("forge", 50)
            },
            tags = "backflip,cangetwet",
            value = 40,
            untradeable = false,

            wearable = true,
            desiredWearLimb = "UpTorso",
            wearSlotId = "back",
            wearableIsolation = 0.1f,
            wearableVisualOffset = 5,

            WornSprite = furnacePackSprite,

            Battery = new BatteryProperties
            {
                Preset = BatteryItem.BatteryPreset.Medium,
            },

            CustomData =
            {
                ["warmth"] = 0.05f,
                ["warmthRange"] = 4f,

                ["lightSize"] = 0.5f,
                ["audioVolume"] = 0.2f,

                ["frames"] = furnacePackFrames,
                ["framesPerSecond"] = 3.0f,
            },

            DropPool = DropPool.FarmStuff,
            WorldSpawnPerChunk = 0.01f * 2,
        };

        // PreventHoldingComponent is left out, so the pack can stay in the player's slots.
        ItemRegistry.Register(StringID, itemInfo
            .AddSpawnComponent<WarmthComponent>()
            .AddSpawnComponent<FireComponent>()
            .AddSpawnComponent<SpriteAnimatorComponent>()
        );

        // Welding is given as a CraftingQuality with level 3 rather than as a bare name. The three
        // scrappanel entries need three panels.
        RecipeRegistry.Register(new Recipe
        {
            INT = 12,
            category = RecipeCategory.Tools,
            result = new RecipeResult
            {
                id = StringID,
                amount = 1,
            },
            items =
            [
                new RecipeItem(0) { specificId = "scrappanel", },
                new RecipeItem(0) { specificId = "scrappanel", },
                new RecipeItem(0) { specificId = "scrappanel", },
                new RecipeItem(0.9f) { specificId = "circuitboard", },
                new RecipeItem(0) { specificId = "bundleofwires", },
                new RecipeItem(0.9f) { specificId = "mediumbattery", },
                new RecipeItem(0) { quality = new CraftingQuality("welding", 3), destroyItem = false },
                new RecipeItem(0) { quality = "rippable", },
            ]
        });
    }
}
