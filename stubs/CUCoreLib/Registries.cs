/*
 * CUCoreLib stand-in: the registries that carry a mod's items, recipes and text into the game. An
 * item goes into the game's item table; each copy that Utils.Create spawns then gets its battery and
 * spawn components from a Harmony postfix, and its custom data is read back by the item's id.
 */
using System.Collections.Generic;
using CUCoreLib.Data;
using HarmonyLib;
using UnityEngine;

namespace CUCoreLib.Registries
{
    public static class ItemRegistry
    {
        private static readonly Dictionary<string, CustomItemInfo> customItems = new Dictionary<string, CustomItemInfo>();

        static ItemRegistry()
        {
            new Harmony("net.cucorelib").Patch(AccessTools.Method(typeof(Utils), nameof(Utils.Create)), postfix: new HarmonyMethod(typeof(ItemRegistry), nameof(OnCreate)));
        }

        public static void Register(string id, CustomItemInfo info)
        {
            customItems[id] = info;
            Utils.items[id] = new ItemInfo
            {
                fullName = info.fullName,
                description = info.description,
                category = info.category,
                weight = info.weight,
                value = info.value,
                icon = info.Icon,
                qualities = info.qualities,
                useAction = info.useAction,
            };
        }

        public static T GetCustomData<T>(Item item, string key, T fallback)
        {
            if (item != null && customItems.TryGetValue(item.id, out CustomItemInfo info) && info.CustomData.TryGetValue(key, out object value) && value is T typed)
                return typed;
            return fallback;
        }

        private static void OnCreate(string id, GameObject __result)
        {
            if (__result == null || !customItems.TryGetValue(id, out CustomItemInfo info))
                return;
            if (info.Battery != null)
                __result.GetComponent<Item>().battery = new BatteryItem(info.Battery.Preset);
            foreach (System.Type component in info.spawnComponents)
                __result.AddComponent(component);
        }
    }

    public static class RecipeRegistry
    {
        public static void Register(Recipe recipe) => Recipes.recipes.Add(recipe);
    }

    public static class LocaleRegistry
    {
        /// <summary>The stand-in loads no translations, so the fallback text is the text.</summary>
        public static string Get(string category, string key, string fallback) => fallback;
    }
}
