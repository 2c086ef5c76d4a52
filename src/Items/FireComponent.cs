/*
 * Gives an item a campfire's light and looping sound by copying the Light2D and AudioSource from
 * the "campfire" resource prefab onto the item's own GameObject. The copies are scaled by the
 * item's "lightSize" and "audioVolume" custom data, which default to 1. Awake makes the copies,
 * Start begins playback, and Update flickers the light and wears the item down while it is wet.
 */
using CUCoreLib.Registries;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Ralmevan.WeldingSmeltingSoldering.Items;

internal class FireComponent : MonoBehaviour
{
    /// <summary>
    /// Loaded once for the type. If the resource is missing this is null, and Awake logs both
    /// errors.
    /// </summary>
    private static readonly GameObject? campfirePrefab = Resources.Load<GameObject>("campfire");

    private Item? item;
    new private SpriteRenderer? renderer;

    private Light2D? light;
    private AudioSource? campfireLoop;

    public void Awake()
    {
        item = GetComponent<Item>();
        renderer = GetComponent<SpriteRenderer>();

        Light2D? internalLight = campfirePrefab?.gameObject.GetComponentInChildren<Light2D>();
        if (internalLight != null)
        {
            light = ComponentUtils.Copy(internalLight, gameObject, ["transform", "gameObject"]);

            if (light != null)
            {
                // Example: the portable furnace sets lightSize 0.5, halving both radii. The clay
                // furnace sets none and keeps the prefab size.
                float lightSize = ItemRegistry.GetCustomData(item, "lightSize", 1f);
                light.pointLightInnerRadius = light.pointLightInnerRadius * lightSize;
                light.pointLightOuterRadius = light.pointLightOuterRadius * lightSize;
            }
        }
        else
        {
            Logger.LogError("Cannot load campfire light, potentially incorrect prefab type.");
        }

        AudioSource? internalAudioSource = campfirePrefab?.gameObject.GetComponentInChildren<AudioSource>();
        if (internalAudioSource != null)
        {
            // mute and playOnAwake are in the passed name list and are then set explicitly below,
            // so the copy never starts playing on its own.
            campfireLoop = ComponentUtils.Copy(internalAudioSource, gameObject, ["minVolume", "maxVolume", "rolloffFactor", "transform", "gameObject", "enabled", "mute", "playOnAwake"]);

            if (campfireLoop != null)
            {
                campfireLoop.mute = false;
                campfireLoop.playOnAwake = false;
                // The portable furnace's 0.2 plays at a fifth of the prefab's volume.
                campfireLoop.volume *= ItemRegistry.GetCustomData(item, "audioVolume", 1f);
            }
        }
        else
        {
            Logger.LogError("Cannot load campfire audio, potentially incorrect prefab type.");
        }
    }

    public void Start()
    {
        // Playback starts here rather than on awake. The isPlaying check avoids restarting a loop
        // that is already running.
        if (campfireLoop != null && !campfireLoop.isPlaying)
        {
            campfireLoop.enabled = true;
            campfireLoop.Play();
        }
    }


    public void Update()
    {
        if (item == null)
        {
            return;
        }

        if (item.isWet)
        {
            // Loses 1 condition per second of being wet, spread across frames by deltaTime.
            item.condition -= Time.deltaTime;
        }

        if (light != null)
        {
            // PerlinNoise1D gives values of roughly 0 to 1, so intensity wanders between about 1
            // and 2. The factor 5 sets how fast it flickers.
            light.intensity = 1 + Mathf.PerlinNoise1D(Time.time * 5);
        }
    }
}
