/*
 * CUCoreLib stand-in: the description of a custom item that a mod registers, with its battery, its
 * loot pool, its custom data and the components that each spawned copy gets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CUCoreLib.Data
{
    public enum DropPool
    {
        None,
        HouseStuff,
        FarmStuff,
        Tools,
    }

    public class BatteryProperties
    {
        public BatteryItem.BatteryPreset Preset;
    }

    public class CustomItemInfo
    {
        public string category;
        public string fullName;
        public string description;
        public float weight;
        public int value;
        public bool combineable;
        public Recognition rec;
        public Sprite Icon;
        public Sprite WornSprite;
        public float decayMinutes;
        public bool usable;
        public bool usableWithLMB;
        public bool destroyAtZeroCondition;
        public bool onlyHoldInHands;
        public bool untradeable;
        public List<CraftingQuality> qualities = new List<CraftingQuality>();
        public string tags;
        public Action<Body, Item> useAction;
        public bool wearable;
        public string desiredWearLimb;
        public string wearSlotId;
        public float wearableIsolation;
        public float wearableVisualOffset;
        public float slotRotation;
        public BatteryProperties Battery;
        public DropPool DropPool;
        public float WorldSpawnPerChunk;
        public Dictionary<string, object> CustomData { get; } = new Dictionary<string, object>();

        internal readonly List<Type> spawnComponents = new List<Type>();

        /// <summary>Every spawned copy of the item gets a component of this type.</summary>
        public CustomItemInfo AddSpawnComponent<T>() where T : Component
        {
            spawnComponents.Add(typeof(T));
            return this;
        }
    }
}
