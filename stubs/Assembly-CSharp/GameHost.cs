/*
 * The host's part of the game stand-in: LoadWorld clears the scene and lays out a new one, as the
 * game does when a run starts: the console, the world, the player's camera with its wound view, and
 * the player's body with its limbs and four slots (main hand, other hand, head, back). The first
 * call also puts the game's "campfire" prefab, a fire with a light and a looping sound, among the
 * resources.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public static class GameHost
{
    private static readonly string[] limbNames =
    {
        "Head", "UpTorso", "UpArmF", "DownArmF", "HandF", "UpArmB", "DownArmB", "HandB",
        "ThighF", "CrusF", "FootF", "ThighB", "CrusB", "FootB",
    };

    public static void LoadWorld()
    {
        PlayerLoop.ClearScene();
        if (Resources.Load<GameObject>("campfire") == null)
        {
            var campfire = new GameObject("campfire");
            var fire = new GameObject("fire");
            fire.transform.parent = campfire.transform;
            Light2D light = fire.AddComponent<Light2D>();
            light.pointLightInnerRadius = 1f;
            light.pointLightOuterRadius = 6f;
            AudioSource sound = fire.AddComponent<AudioSource>();
            sound.clip = new AudioClip { name = "campfire" };
            sound.volume = 0.5f;
            Resources.Add("campfire", campfire);
        }

        new GameObject("Console").AddComponent<ConsoleScript>();
        new GameObject("World").AddComponent<WorldGeneration>();
        PlayerCamera camera = new GameObject("PlayerCamera").AddComponent<PlayerCamera>();
        camera.woundView = new GameObject("WoundView");
        camera.woundView.SetActive(false);

        Body body = camera.body = new GameObject("Body").AddComponent<Body>();
        var limbs = new Dictionary<string, Limb>();
        foreach (string limbName in limbNames)
        {
            Limb limb = limbs[limbName] = new GameObject(limbName).AddComponent<Limb>();
            limb.transform.parent = body.transform;
            limb.body = body;
            limb.isHead = limbName == "Head";
        }
        body.slots = new[] { Slot(limbs["HandF"], true, true), Slot(limbs["HandB"], true, false), Slot(limbs["Head"], false, false), Slot(limbs["UpTorso"], false, false) };
    }

    private static InventorySlot Slot(Limb limb, bool isHand, bool isMainHand)
    {
        InventorySlot slot = new GameObject(limb.name + "Slot").AddComponent<InventorySlot>();
        slot.transform.parent = limb.body.transform;
        slot.limb = limb;
        slot.isHand = isHand;
        slot.isMainHand = isMainHand;
        return slot;
    }
}
