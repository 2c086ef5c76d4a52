/*
 * The plugin in a running world: clay drops from broken clay blocks, and the two furnaces warm the
 * player, carry the campfire's light and sound, animate, wear down when wet and keep (or not) to the
 * player's slots, all seen over frames.
 */
using System.Linq;
using CUCoreLib.Registries;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

namespace Ralmevan.WeldingSmeltingSoldering.Tests;

public class WorldTests
{
    private static Item[] Clay() => PluginHost.Live<Item>(item => item.id == "rawclay");

    [Fact]
    public void ClayDropsOnlyWhenAHitBreaksAClayBlock()
    {
        PluginHost.NewWorld();
        WorldGeneration world = WorldGeneration.world;
        // Clay (15) and stone (3) both get 10 health, so 7 damage leaves the clay block standing
        // while 10 breaks the stone.
        world.blockInfos[15] = new BlockInfo { health = 10 };
        world.blockInfos[3] = new BlockInfo { health = 10 };
        // The fixed seed keeps the drop count repeatable.
        UnityEngine.Random.InitState(7);
        int drops = 0;
        for (int x = 0; x < 200; x++)
        {
            var clayBlock = new Vector2Int(x, 0);
            var stoneBlock = new Vector2Int(x, 1);
            world.SetBlock(clayBlock, 15);
            world.SetBlock(stoneBlock, 3);
            world.DamageBlock(clayBlock, 7, true, false, false);
            world.DamageBlock(stoneBlock, 10, true, false, false);
            // Neither the unbroken clay block nor the broken stone adds any clay.
            Assert.Equal(drops, Clay().Length);

            // 7 + 3 reaches the clay block's 10 health, so it breaks and becomes block 0; a drop
            // may or may not follow.
            world.DamageBlock(clayBlock, 3, true, false, false);
            Assert.Equal(0, world.GetBlock(clayBlock));
            Item[] clay = Clay();
            if (clay.Length > drops)
            {
                // A drop lands at the block's centre, (x + 0.5, 0.5), with condition between 0.1
                // and 0.5.
                Item dropped = clay.Single(item => item.transform.position.x == x + 0.5f);
                Assert.Equal((x + 0.5f, 0.5f), (dropped.transform.position.x, dropped.transform.position.y));
                Assert.InRange(dropped.condition, 0.1f, 0.5f);
                drops++;
            }
            Assert.Equal(drops, clay.Length);
        }
        // 200 breaks giving 20 to 60 drops bounds the drop chance to about 10–30%.
        Assert.InRange(drops, 20, 60);
    }

    [Fact]
    public void ClayFurnaceWarmsLightsAnimatesAndKeepsOutOfSlots()
    {
        Body body = PluginHost.NewWorld();
        Item furnace = Utils.Create("clayfurnace", new Vector2(2.5f, 0), 0).GetComponent<Item>();
        Sprite[] frames = ItemRegistry.GetCustomData(furnace, "frames", new Sprite[0]);
        var renderer = furnace.GetComponent<SpriteRenderer>();
        // 1/12 s moves the animation to frame 1; another 18/12 s brings it back to frame 0.
        PluginHost.Frames(1, 1f / 12 + 0.0001f);
        Assert.Equal(frames[1], renderer.sprite);
        PluginHost.Frames(1, 18f / 12 + 0.001f);
        Assert.Equal(frames[0], renderer.sprite);
        // At 2.5 units away the furnace leaves body temperature at 37.
        PluginHost.Frames(10);
        Assert.Equal(37f, body.temperature);

        // At 1.5 units, ten frames raise the temperature to 37.1.
        furnace.transform.position = new Vector2(1.5f, 0);
        PluginHost.Frames(10);
        Assert.Equal(37.1f, body.temperature, 3);

        var campfire = Resources.Load<GameObject>("campfire").GetComponentInChildren<Light2D>();
        Light2D light = furnace.GetComponent<Light2D>();
        Assert.Equal((campfire.pointLightInnerRadius, campfire.pointLightOuterRadius), (light.pointLightInnerRadius, light.pointLightOuterRadius));
        AudioSource sound = furnace.GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.Equal((0.5f, "campfire"), (sound.volume, sound.clip.name));
        // Over 30 frames of 0.05 s the flickering intensity stays between 1 and 2.
        for (int i = 0; i < 30; i++)
        {
            PluginHost.Frames(1, 0.05f);
            Assert.InRange(light.intensity, 1f, 2f);
        }

        // Three wet frames leave the furnace at 0.7 condition.
        furnace.isWet = true;
        PluginHost.Frames(3);
        Assert.Equal(0.7f, furnace.condition, 3);


        // A furnace put into a slot is removed from it within one frame, and Use also leaves it
        // unparented.
        furnace.transform.parent = body.slots[0].transform;
        PluginHost.Frames(1);
        Assert.Null(furnace.transform.parent);
        furnace.transform.parent = body.slots[1].transform;
        furnace.Use(body);
        Assert.Null(furnace.transform.parent);
    }

    [Fact]
    public void PortableFurnaceWarmsOnlyOnACharge()
    {
        Body body = PluginHost.NewWorld();
        Item pack = Utils.Create("furnacepack", new Vector2(1, 0), 0).GetComponent<Item>();
        Sprite[] frames = ItemRegistry.GetCustomData(pack, "frames", new Sprite[0]);
        // 16 frames at 1/3 s each: 1/3 s shows frame 1, and 15/3 s more completes the loop of 16/3
        // s back at frame 0.
        PluginHost.Frames(1, 1f / 3 + 0.0001f);
        Assert.Equal((16, frames[1]), (frames.Length, pack.GetComponent<SpriteRenderer>().sprite));
        PluginHost.Frames(1, 15f / 3 + 0.001f);
        Assert.Equal(frames[0], pack.GetComponent<SpriteRenderer>().sprite);

        // Carried in slots[3], the pack gives no warmth without a battery, or with one that has no
        // charge.
        pack.transform.parent = body.slots[3].transform;
        PluginHost.Frames(10);
        Assert.Equal(37f, body.temperature);
        pack.battery.hasBattery = true;
        PluginHost.Frames(10);
        Assert.Equal(37f, body.temperature);
        pack.battery.hasCharge = true;
        PluginHost.Frames(10);
        // Once charged, ten frames add 0.05, and unlike the clay furnace the pack stays in its
        // slot.
        Assert.Equal(37.05f, body.temperature, 3);
        Assert.Equal(body.slots[3].transform, pack.transform.parent);

        var campfire = Resources.Load<GameObject>("campfire").GetComponentInChildren<Light2D>();
        Light2D light = pack.GetComponent<Light2D>();
        // The pack's light uses half the campfire's radii, and its sound plays at volume 0.1.
        Assert.Equal((campfire.pointLightInnerRadius / 2, campfire.pointLightOuterRadius / 2), (light.pointLightInnerRadius, light.pointLightOuterRadius));
        Assert.Equal(0.1f, pack.GetComponent<AudioSource>().volume, 5);

    }
}
