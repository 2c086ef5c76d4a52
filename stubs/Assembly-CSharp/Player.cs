/*
 * A plain stand-in for the game's player: the body with its limbs, inventory slots, temperature,
 * skills and talker, and the camera that holds the local body and the wound view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Body : MonoBehaviour
{
    public InventorySlot[] slots;
    public float temperature = 37f;
    public Talker talker = new Talker();
    public Skills skills = new Skills();

    public void DropItem(int slot) => DropItem(slots[slot].transform.GetChild(0).GetComponent<Item>());

    /// <summary>Takes the item out of whatever holds it and lays it in the world where the body is.</summary>
    public void DropItem(Item item)
    {
        item.transform.parent = null;
        item.transform.position = transform.position;
    }

    /// <summary>Every item in the slots, and every item inside those, however deep.</summary>
    public List<Item> GetAllItemsThorough() => slots.SelectMany(slot => ItemsUnder(slot.transform)).ToList();

    private static IEnumerable<Item> ItemsUnder(Transform holder)
    {
        for (int i = 0; i < holder.childCount; i++)
        {
            Item item = holder.GetChild(i).GetComponent<Item>();
            if (item != null)
                yield return item;
            foreach (Item inner in ItemsUnder(holder.GetChild(i)))
                yield return inner;
        }
    }
}

public class Talker
{
    /// <summary>What the body has said, in order.</summary>
    public readonly List<string> said = new List<string>();

    public void Talk(string text, string sound = null, bool force = false, bool silent = false) => said.Add(text);
}

public class Skills
{
    public int INT = 10;
}

public class InventorySlot : MonoBehaviour
{
    public bool isMainHand;
    public bool isHand;
    public Limb limb;
}

public class Limb : MonoBehaviour
{
    public bool isHead;
    public ProstheticInfo prostheticInfo = new ProstheticInfo();
    public bool dislocated;
    public float muscleHealth = 100f;
    public bool dismembered;
    public Body body;
}

public class ProstheticInfo
{
    public bool hasProsthetic;
    public string itemId;
}

public class PlayerCamera : MonoBehaviour
{
    public static PlayerCamera main;
    public Body body;
    public GameObject woundView;

    public void Awake() => main = this;

    public void ToggleWoundView(bool open) => woundView.SetActive(open);
}
