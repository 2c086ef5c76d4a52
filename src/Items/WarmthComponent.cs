/*
 * Warms the local player while the item is near. Each frame it adds warmth × deltaTime to body
 * temperature when the squared distance is at most warmthRange. Both values come from custom data
 * and default to 0, so an item without them gives no warmth.
 */
using CUCoreLib.Registries;
using UnityEngine;
using BepInEx;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public sealed class WarmthComponent : MonoBehaviour
{
    private Item? item;
    private float warmth;
    private float warmthRange;

    private void Awake()
    {
        item = GetComponent<Item>();
        warmth = ItemRegistry.GetCustomData(item, "warmth", 0f);
        warmthRange = ItemRegistry.GetCustomData(item, "warmthRange", 0f);
    }

    private void Update()
    {
        if (item == null)
        {
            return;
        }

        // Only items with a battery type are gated. They give no warmth without an inserted,
        // charged battery, while items with no battery type always warm.
        if (item.battery != null && !item.battery.batteryType.IsNullOrWhiteSpace())
        {
            if (!item.battery.hasCharge || !item.battery.hasBattery)
            {
                return;
            }
        }

        Body? body = PlayerCamera.main?.body;
        if (body != null)
        {
            // sqrMagnitude avoids a square root. Example: warmthRange 4 covers a distance up to 2.
            if ((transform.position - body.transform.position).sqrMagnitude <= warmthRange)
            {
                body.temperature += warmth * Time.deltaTime;
            }
        }
    }
}
