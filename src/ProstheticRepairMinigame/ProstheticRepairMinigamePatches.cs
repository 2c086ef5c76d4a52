/*
 * Replaces the game's prosthesis repair. The prefix checks the limb and the player's intelligence,
 * then asks GetBestWeldingTool for a welder. That method scans hand and head slots through
 * GetHeldWelder and WeldingToolHasCharge, and falls back to the best-condition welding item
 * carried on the body. Every path ends either in a spoken message or in a started repair minigame.
 * The original method never runs, because the prefix always returns false.
 */
using System;
using System.Linq;
using CUCoreLib.Helpers;
using HarmonyLib;

namespace Ralmevan.WeldingSmeltingSoldering.ProstheticRepairMinigame;

public static class ProstheticRepairMinigamePatches
{
    [HarmonyPatch(typeof(Item), nameof(Item.TryProsthesisRepair))]
    public static class TryProsthesisRepairPatch
    {
        /// <summary>
        /// Slots are tried in this order: main hand, then the other hand, then the head slot. Each
        /// predicate takes the first slot that matches it.
        /// </summary>
        private static readonly Func<InventorySlot, bool>[] slotChecks =
        [
            slot => slot.isMainHand,
            slot => slot.isHand && !slot.isMainHand,
            slot => slot.limb.isHead,
        ];

        private static Item? GetHeldWelder(InventorySlot slot)
        {
            Item? welder = null;

            // Only the slot's first child is inspected, and an empty slot yields null.
            if (slot.transform.childCount > 0)
            {
                var heldItem = slot.transform.GetChild(0).GetComponent<Item>();
                if (heldItem.Stats.qualities.Any(qual => qual.id == "welding"))
                {
                    welder = heldItem;
                }
            }

            return welder;
        }

        private static bool WeldingToolHasCharge(Item welder)
        {
            // A welder counts as charged only when it has a battery component that reports both a
            // fitted battery and charge.
            return welder != null && welder.battery != null && welder.battery.hasBattery && welder.battery.hasCharge;
        }

        private static Item? GetBestWeldingTool(Body body)
        {
            Item? welder = null;

            // Each slot found replaces the previous result, and the loop stops at the first
            // charged welder. Without a charged one, the result comes from the last slot found and
            // may be null.
            foreach (var slotCheck in slotChecks)
            {
                var slot = body.slots.FirstOrDefault(slotCheck);
                if (slot != null)
                {
                    welder = GetHeldWelder(slot);
                    if (WeldingToolHasCharge(welder))
                    {
                        break;
                    }
                }
            }

            if (welder == null)
            {
                var inventory = body.GetAllItemsThorough().Where(item => item.Stats.qualities.Any(qual => qual.id == "welding")).ToList();
                if (inventory.Any())
                {
                    // Keeps the item with the highest condition. The strict comparison keeps the
                    // earlier item on ties, so conditions 0.4, 0.9, 0.9 pick the first 0.9.
                    welder = inventory.Aggregate((max, current) => current.condition > max.condition ? current : max);
                }
            }

            return welder;
        }

        [HarmonyPrefix]
        private static bool Prefix(Item item, Limb limb, int holeCount, string prosthesisType)
        {
            // Any of these limb states ends the call silently: no prosthesis, a dislocated limb,
            // muscle health of 99 or more, or a prosthesis of another type.
            if (!limb.prostheticInfo.hasProsthetic)
            {
                return false;
            }

            if (limb.dislocated)
            {
                return false;
            }

            if (limb.muscleHealth >= 99f)
            {
                return false;
            }

            if (limb.prostheticInfo.itemId != prosthesisType)
            {
                return false;
            }

            // Skills and tools come from the camera's body, while messages go through the limb's
            // body talker.
            var body = PlayerCamera.main.body;
            if (body.skills.INT < 12)
            {
                limb.body.talker.Talk(ProstheticRepairConstants.CannotUseWelder);
            }
            else
            {
                var bestWelder = GetBestWeldingTool(body);
                if (bestWelder != null)
                {
                    // A condition under 0.01 or an uncharged battery counts as no power, and the
                    // message depends on whether a battery is fitted.
                    if (bestWelder.condition < 0.01f || !WeldingToolHasCharge(bestWelder))
                    {
                        if (bestWelder.battery != null && bestWelder.battery.hasBattery)
                        {
                            limb.body.talker.Talk(ProstheticRepairConstants.WelderBatteryIsDead);
                        }
                        else
                        {
                            limb.body.talker.Talk(ProstheticRepairConstants.WelderNoBattery);
                        }
                    }
                    else
                    {
                        // The minigame is passed as a factory bound to this item, welder and limb.
                        CUCoreMinigames.TryStartDefinition(() => new ProstheticRepairMinigameOverride(item, bestWelder, limb), item);
                    }
                }
                else
                {
                    PlayerCamera.main.ToggleWoundView(true);
                    body.talker.Talk(ProstheticRepairConstants.NeedAWelder);
                }
            }
            
            return false;
        }
    }
}
