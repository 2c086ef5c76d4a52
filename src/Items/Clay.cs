/*
 * Registers raw clay as a stackable low-value item. A Harmony prefix on
 * WorldGeneration.DamageBlock spawns it when a hit on a block with id 15 will break it, with a 20%
 * chance, unless the hit skips loot. The prefix runs before the game applies the damage, so it
 * predicts the break by adding the incoming damage to the damage already stored for that block.
 */
using BepInEx;
using CUCoreLib.Data;
using CUCoreLib.Helpers;
using CUCoreLib.Registries;
using HarmonyLib;
using UnityEngine;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public static class Clay
{
    public const string StringID = "rawclay";
    private const string Name = "Raw Clay";
    private const string Description = "A chunk of raw clay.";

    /// <summary>
    /// Used both as the item's weight and as the drop probability. Random.value &lt;= 0.2 passes on
    /// about one break in five.
    /// </summary>
    private const float DropChance = 0.2f;
    private const int ClayBlockId = 15;

    private static string LocalizedName => LocaleRegistry.Get("item", StringID, Name);
    private static string LocalizedDescription => LocaleRegistry.Get("item", "rawclaydsc", Description);

    public static void Register()
    {
        ItemRegistry.Register(StringID, new CustomItemInfo
        {
            category = "trash",
            fullName = LocalizedName,
            description = LocalizedDescription,
            weight = DropChance,
            combineable = true,
            value = 1,

            rec = new Recognition(1),
            Icon = AssetLoader.LoadEmbeddedSprite("clay.png", assembly: null),
        });
    }

    /// <summary>
    /// The target overload is chosen by its exact parameter types, so other DamageBlock overloads
    /// are not patched.
    /// </summary>
    [HarmonyPatch(typeof(WorldGeneration), nameof(WorldGeneration.DamageBlock), typeof(Vector2Int), typeof(float), typeof(bool), typeof(bool), typeof(bool))]
    public static class ClayDrop
    {
        [HarmonyPrefix]
        private static void Prefix(WorldGeneration __instance, Vector2Int pos, float dmg, bool hitSound, bool bonusMetal, bool ignoreLoot)
        {
            if (__instance == null || ignoreLoot)
            {
                return;
            }

            ushort blockId = __instance.GetBlock(pos);
            if (blockId == ClayBlockId)
            {
                BlockInfo blockInfo = __instance.GetBlockInfo(blockId);
                if (blockInfo == null)
                {
                    return;
                }

                BlockDamage? blockDamage = __instance.GetBlockDamage(pos);
                // A block with no damage record has not been hit yet and counts as 0. Example:
                // health 10, stored 7, dmg 3 gives 10 >= 10, so the drop roll happens.
                float currentDamage = blockDamage != null ? blockDamage.damage : 0f;
                if (currentDamage + dmg >= blockInfo.health && Random.value <= DropChance)
                {
                    // Spawns at the block's world position with a random rotation from 0 to 360
                    // degrees.
                    GameObject spawnedClay = Utils.Create(StringID, __instance.BlockToWorldPos(pos), Random.value * 360);
                    Logger.LogInfo($"Spawned clay at {__instance.BlockToWorldPos(pos)}.");

                    if (spawnedClay == null)
                    {
                        Logger.LogWarning("Could not spawn clay chunk after breaking clay block.");
                        return;
                    }

                    // A dropped chunk starts with a condition between 0.1 and 0.5.
                    spawnedClay.gameObject.GetComponent<Item>().condition = Random.Range(0.1f, 0.5f);
                }
            }
        }
    }
}
