/*
 * Keeps an item out of the local player's slots. Every frame it finds any slot whose first child
 * holds this item, drops that slot, and resets the item's rotation to zero.
 */
using System;
using CUCoreLib.Registries;
using UnityEngine;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public sealed class PreventHoldingComponent : MonoBehaviour
{
    private Item? item;

    public void Awake()
    {
        item = GetComponent<Item>();
    }

    public void Update()
    {
        if (item == null)
        {
            return;
        }

        Body body = PlayerCamera.main.body;

        int slotIndex = Array.FindIndex(body.slots, slot =>
            slot.transform.childCount > 0 &&
            slot.transform.GetChild(0).GetComponent<Item>() == item
        );

        if (slotIndex != -1)
        {
            body.DropItem(slotIndex);
        }

        item.transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
