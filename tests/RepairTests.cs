/*
 * Prosthesis repair as the game calls it: the patch's checks and welder search, and the welding
 * minigame played with the pointer over frames until it completes, is cancelled or runs the welder
 * down.
 */
using System.Linq;
using BepInEx.Logging;
using UnityEngine;
using Xunit;

namespace Ralmevan.WeldingSmeltingSoldering.Tests;

public class RepairTests
{
    private const string Prosthesis = "steelprosthesis";

    private static Limb Arm(Body body)
    {
        Limb limb = PluginHost.Live<Limb>(found => found.name == "UpArmF")[0];
        limb.prostheticInfo.hasProsthetic = true;
        limb.prostheticInfo.itemId = Prosthesis;
        limb.muscleHealth = 70f;
        body.skills.INT = 12;
        PlayerCamera.main.ToggleWoundView(true);
        return limb;
    }

    private static Item Material(float condition)
    {
        Item material = new GameObject("scrapmetal").AddComponent<Item>();
        material.id = "scrapmetal";
        material.condition = condition;
        return material;
    }

    private static Item Tool(string id, Transform holder, float condition = 1f, bool charged = true, bool fitted = true)
    {
        Item tool = Utils.Create(id, Vector2.zero, 0).GetComponent<Item>();
        tool.transform.parent = holder;
        tool.condition = condition;
        tool.battery = new BatteryItem(BatteryItem.BatteryPreset.Small) { hasBattery = fitted, hasCharge = charged };
        return tool;
    }

    private static RectTransform[] Ui(string name) => PluginHost.Live<RectTransform>(rect => rect.name == name);

    /// <summary>
    /// Presses at from, moves to to while held for holdFrames, then releases; each phase gets its
    /// own frames, so the press, the move and the release reach the minigame on separate updates.
    /// </summary>
    private static void Drag(Vector3 from, Vector3 to, int holdFrames = 2)
    {
        Input.mousePosition = from;
        Input.mouseButtonHeld = true;
        PluginHost.Frames(2);
        Input.mousePosition = to;
        PluginHost.Frames(holdFrames);
        Input.mouseButtonHeld = false;
        PluginHost.Frames(2);
    }

    /// <summary>
    /// The minigame counts as running while any object named ProstheticRepair is live.
    /// </summary>
    private static bool Started() => Ui("ProstheticRepair").Length > 0;

    [Fact]
    public void ChecksEndInTheRightLineOrMinigame()
    {
        // Case assigns body, so each scenario's lambdas reach the slots of the world just built.
        Body body = null;
        // Each scenario starts a fresh world, so talker lines and minigame UI from earlier
        // scenarios never carry over; set runs after Arm's passing defaults and changes one thing.
        Limb Case(System.Action<Limb> set)
        {
            Limb limb = Arm(body = PluginHost.NewWorld());
            set(limb);
            Item.TryProsthesisRepair(Material(0.5f), limb, 3, Prosthesis);
            return limb;
        }
        (int, int) Tools() => (Ui("minilaserdrillgrab").Length, Ui("electricweldergrab").Length);

        // Each change makes the repair not apply at all: no line is spoken, no minigame opens and
        // the limb is not set to 100 health.
        foreach (System.Action<Limb> silent in new System.Action<Limb>[] { l => l.prostheticInfo.hasProsthetic = false, l => l.dislocated = true, l => l.muscleHealth = 99f, l => l.prostheticInfo.itemId = "woodprosthesis" })
        {
            Limb limb = Case(arm => { Tool("electricwelder", body.slots[0].transform); silent(arm); });
            Assert.Empty(body.talker.said);
            Assert.False(Started());
            Assert.NotEqual(100f, limb.muscleHealth);
        }

        // INT goes from Arm's 12 down to 11, which is enough to draw this line.
        Case(arm => { Tool("electricwelder", body.slots[0].transform); body.skills.INT = 11; });
        Assert.Equal(["Hmm... not sure how to fix this."], body.talker.said);

        // No tool is given, and the wound view is closed before the call but open afterwards.
        Case(arm => PlayerCamera.main.ToggleWoundView(false));
        Assert.Equal(["Need a welding tool to repair this."], body.talker.said);
        Assert.True(PlayerCamera.main.woundView.activeSelf);

        // A fitted battery with no charge gives the dead line, while an unfitted or null battery
        // gives the needs-a-battery line; the 1f case shows the dead line does not depend on the
        // low condition.
        Case(arm => Tool("electricwelder", body.slots[0].transform, 0.005f, false));
        Assert.Equal(["The welder's battery is dead."], body.talker.said);
        Case(arm => Tool("electricwelder", body.slots[0].transform, 0.005f, false, false));
        Assert.Equal(["The welder needs a battery."], body.talker.said);
        Case(arm => Tool("electricwelder", body.slots[0].transform, 0.005f).battery = null);
        Assert.Equal(["The welder needs a battery."], body.talker.said);
        Case(arm => Tool("electricwelder", body.slots[0].transform, 1f, false));
        Assert.Equal(["The welder's battery is dead."], body.talker.said);
        // None of the failed checks opened the minigame, so neither grab icon exists.
        Assert.Equal((0, 0), Tools());

        // The search: main hand, then the other hand, then the head slot, then the best carried.
        Case(arm => { Tool("minilaserdrill", body.slots[0].transform); Tool("electricwelder", body.slots[1].transform); });
        // The main hand is searched first, so the drill there wins over the welder in the other
        // hand.
        Assert.Equal((1, 0), Tools());
        // An uncharged tool in the main hand is passed over and the other hand's welder is used.
        Case(arm => { Tool("minilaserdrill", body.slots[0].transform, 1f, false); Tool("electricwelder", body.slots[1].transform); });
        Assert.Equal((0, 1), Tools());
        // A tool in slots[2] at 0.5 condition is chosen over a carried welder at 0.9.
        Case(arm => { Tool("minilaserdrill", body.slots[2].transform, 0.5f); Tool("electricwelder", Bag(body), 0.9f); });
        Assert.Equal((1, 0), Tools());
        // Among carried tools the highest condition wins; the 0.9 drill and 0.9 welder tie, and
        // the drill, added to the bag first, is the one chosen.
        Case(arm =>
        {
            Transform bag = Bag(body);
            Tool("electricwelder", bag, 0.4f);
            Tool("minilaserdrill", bag, 0.9f);
            Tool("electricwelder", bag, 0.9f);
        });
        Assert.Equal((1, 0), Tools());
    }

    /// <summary>
    /// Bag is an item with stats sitting in slots[3]; tools parented to it count as carried.
    /// </summary>
    private static Transform Bag(Body body)
    {
        Item bag = new GameObject("bag").AddComponent<Item>();
        bag.Stats = new ItemInfo();
        bag.transform.parent = body.slots[3].transform;
        return bag.transform;
    }

    [Fact]
    public void MinigameWeldsEveryPlateThenCompletes()
    {
        // The fixed seed makes the hole layout repeat from run to run.
        UnityEngine.Random.InitState(3);
        Body body = PluginHost.NewWorld();
        Limb limb = Arm(body);
        // Starting at 63 makes each completed weld traceable as +10: 73, 83, 93.
        limb.muscleHealth = 63f;
        Item welder = Tool("electricwelder", body.slots[0].transform);
        Item material = Material(0.35f);
        Item.TryProsthesisRepair(material, limb, 3, Prosthesis);

        // Four plates for three holes: the session completes once every hole is welded.
        Assert.Equal((1, 3, 4, 1), (Ui("uparm").Length, Ui("prosthesisHole").Length, Ui("prosthesisFill").Length, Ui("electricweldergrab").Length));
        Assert.StartsWith("Drag the patch", Ui("instructions")[0].GetComponent<UnityEngine.UI.Text>().text);
        Assert.All(Ui("prosthesisHole"), hole => Assert.InRange(hole.position.x, -100f, 100f));

        RectTransform[] holes = Ui("prosthesisHole");
        // A drop at -250 is far from every hole, so nothing is placed and all three holes stay
        // open.
        Drag(Ui("prosthesisFill").Last().position, new Vector3(-250, 0));
        Assert.Equal((3, 0), (Ui("prosthesisHole").Length, Ui("prosthesisFillPlaced").Length));
        for (int i = 0; i < 3; i++)
        {
            // A drop 10 units off a hole's centre still fills it: one hole closes and one plate
            // moves from the fill pile to the placed list.
            Drag(Ui("prosthesisFill").Last().position, holes[i].position + new Vector3(10, 0));
            Assert.Equal((2 - i, 3 - i, i + 1), (Ui("prosthesisHole").Length, Ui("prosthesisFill").Length, Ui("prosthesisFillPlaced").Length));
        }

        RectTransform grab = Ui("electricweldergrab")[0];
        // Offset from the grab handle to the welder's contact point; holding the grab at a plate's
        // position plus reach puts the contact on the plate.
        Vector3 reach = grab.position - Ui("electricweldercontact")[0].position;
        // A placed plate counts as unwelded while its colour's red channel is above 0.5.
        RectTransform Unwelded() => Ui("prosthesisFillPlaced").First(plate => plate.GetComponent<UnityEngine.UI.Image>().color.r > 0.5f);
        // Holding for 19 frames does not finish a weld, so health stays at 63.
        Drag(grab.position, Unwelded().position + reach, 19);
        Assert.Equal(63f, limb.muscleHealth);
        for (int i = 0; i < 3; i++)
        {
            // 25 held frames finish one weld: health gains 10, the welder drops 0.05 (1 to 0.95,
            // 0.90, 0.85) and the material drops 0.1 (0.35 to 0.25, 0.15, 0.05).
            Drag(grab.position, Unwelded().position + reach, 25);
            Assert.Equal(73f + 10 * i, limb.muscleHealth, 3);
            Assert.Equal(0.95f - 0.05f * i, welder.condition, 3);
            Assert.Equal(0.25f - 0.1f * i, material.condition, 3);
        }
        // The third weld closes the last hole, which ends the session.
        Assert.False(Started());
        Assert.EndsWith("ProstheticRepairMinigameOverride for scrapmetal completed.", ManualLogSource.Lines.Last());
    }

    [Fact]
    public void MinigameEndsOnClosedWoundViewOrFlatWelder()
    {
        Body body = PluginHost.NewWorld();
        Tool("electricwelder", body.slots[0].transform);
        Item.TryProsthesisRepair(Material(0.25f), Arm(body), 3, Prosthesis);
        PluginHost.Frames(1);
        Assert.True(Started());
        // Closing the wound view mid-session ends it on the next frame and logs it as cancelled.
        PlayerCamera.main.ToggleWoundView(false);
        PluginHost.Frames(1);
        Assert.False(Started());
        Assert.EndsWith("cancelled.", ManualLogSource.Lines.Last());

        body = PluginHost.NewWorld();
        Limb limb = Arm(body);
        Item welder = Tool("electricwelder", body.slots[0].transform);
        Item.TryProsthesisRepair(Material(0.25f), limb, 3, Prosthesis);
        PluginHost.Frames(1);
        // Dropping the welder to 0.02 mid-session ends it on the next frame: the welder reads 0,
        // health stays at Arm's 70, the dead-battery line is spoken and the log says completed
        // rather than cancelled.
        welder.condition = 0.02f;
        PluginHost.Frames(1);
        Assert.False(Started());
        Assert.Equal((0f, 70f), (welder.condition, limb.muscleHealth));
        Assert.Equal(["The welder's battery is dead."], body.talker.said);
        Assert.EndsWith("completed.", ManualLogSource.Lines.Last());
    }
}
