/*
 * Animates an item's sprite from its "frames" and "framesPerSecond" custom data. Awake builds a
 * SpriteAnimator, using an empty frame array and 1 frame per second when those values are missing.
 * Update advances the animator by the frame time and writes each non-null frame into the item's
 * SpriteRenderer.
 */
using CUCoreLib.Registries;
using UnityEngine;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

public class SpriteAnimatorComponent : MonoBehaviour
{
    private Item? item;
    private SpriteAnimator? effectAnimator;
    new private SpriteRenderer? renderer;

    public void Awake()
    {
        item = GetComponent<Item>();
        renderer = GetComponent<SpriteRenderer>();
        effectAnimator = new SpriteAnimator(ItemRegistry.GetCustomData(item, "frames", System.Array.Empty<Sprite>()), ItemRegistry.GetCustomData(item, "framesPerSecond", 1f));
    }

    public void Update()
    {
        if (item == null)
        {
            return;
        }

        Sprite? sprite = effectAnimator?.GetFrame(Time.deltaTime);
        if (sprite != null)
        {
            renderer?.sprite = sprite;
        }
    }
}
