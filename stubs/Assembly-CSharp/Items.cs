/*
 * A plain stand-in for the game's items and recipes: the item table that Utils.Create spawns from,
 * the recipe list, and the definitions and values that items and recipes are made of. The methods
 * that mods patch are kept from inlining, as the game's are under its runtime.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Item : MonoBehaviour
{
    public string id;
    public float condition = 1f;
    public bool isWet;
    public BatteryItem battery;
    public ItemInfo Stats;

    /// <summary>The player uses the item.</summary>
    public void Use(Body body) => Stats.useAction?.Invoke(body, this);

    /// <summary>The game's own repair of a prosthesis with a repair item: it mends the limb at once.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void TryProsthesisRepair(Item item, Limb limb, int holeCount, string prosthesisType)
    {
        limb.muscleHealth = 100f;
    }
}

/// <summary>The definition of an item, shared by every spawned item of its id.</summary>
public class ItemInfo
{
    public string fullName;
    public string description;
    public string category;
    public float weight;
    public int value;
    public Sprite icon;
    public List<CraftingQuality> qualities = new List<CraftingQuality>();
    public Action<Body, Item> useAction;
}

public class BatteryItem
{
    public enum BatteryPreset
    {
        Small,
        Medium,
    }

    public string batteryType;
    public bool hasBattery;
    public bool hasCharge;

    public BatteryItem(BatteryPreset preset) => batteryType = preset.ToString().ToLower() + "battery";
}

public class CraftingQuality
{
    public string id;
    public int amount;

    public CraftingQuality(string id, int amount)
    {
        this.id = id;
        this.amount = amount;
    }

    public static implicit operator CraftingQuality(string id) => new CraftingQuality(id, 1);
}

public class Recognition
{
    public int level;

    public Recognition(int level) => this.level = level;
}

public static class Recipes
{
    public enum RecipeCategory
    {
        Tools,
        Gear,
    }

    public static readonly List<Recipe> recipes = new List<Recipe>();
}

public class Recipe
{
    public int INT;
    public Recipes.RecipeCategory category;
    public RecipeResult result;
    public List<RecipeItem> items = new List<RecipeItem>();
}

public class RecipeResult
{
    public string id;
    public int amount;
}

public class RecipeItem
{
    public float minCondition;
    public string specificId;
    public CraftingQuality quality;
    public bool destroyItem = true;

    public RecipeItem(float minCondition) => this.minCondition = minCondition;
}

public static class Utils
{
    public static readonly Dictionary<string, ItemInfo> items = new Dictionary<string, ItemInfo>();

    /// <summary>Spawns the item with that id into the world, or gives null for an unknown id.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static GameObject Create(string id, Vector2 position, float rotation)
    {
        if (!items.TryGetValue(id, out ItemInfo info))
            return null;
        var gameObject = new GameObject(id);
        gameObject.transform.position = position;
        gameObject.transform.rotation = Quaternion.Euler(0, 0, rotation);
        gameObject.AddComponent<SpriteRenderer>().sprite = info.icon;
        Item item = gameObject.AddComponent<Item>();
        item.id = id;
        item.Stats = info;
        return gameObject;
    }
}
