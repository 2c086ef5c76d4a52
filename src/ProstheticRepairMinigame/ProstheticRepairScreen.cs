/*
 * Wraps a CUCoreLib UI screen for the prosthetic repair minigame. Open builds the screen from an
 * embedded layout, sets the instruction text and caches the hand pointer component found on the
 * screen root. The Add and Clear pairs spawn or remove items by a template key. Before Open they
 * return null or do nothing. CapturedItem reads private fields of the library's hand pointer and
 * drag handle by reflection. Those fields are resolved once in static fields, so a renamed type or
 * field throws while the class initializes and surfaces as a TypeInitializationException.
 */
using System;
using System.Reflection;
using CUCoreLib.Helpers;

namespace Ralmevan.WeldingSmeltingSoldering.ProstheticRepairMinigame;

public sealed class ProstheticRepairScreen
{
    /// <summary>
    /// Stays null until Open runs, which is why every member below uses null checks.
    /// </summary>
    private CUCoreUIScreen? screen;
    private UnityEngine.Component? handPointer;

    /// <summary>Returns <see langword="true"/> while the screen is open.</summary>
    public bool IsOpen => screen != null && screen.IsOpen;

    /// <summary>Opens the screen for the given minigame session.</summary>
    public void Open(CUCoreMinigameSession session)
    {
        // A second Open overwrites screen and handPointer without closing the earlier screen
        // anywhere in this class.
        screen = session.CreateUIScreen(CUCoreUI.LoadEmbedded("ProstheticRepair.cclui.json"), this);
        screen.SetText("instructions", ProstheticRepairConstants.MinigameInstructions + "\n");
        // GetComponent(Type) yields null when the root has no such component, and CapturedItem
        // then always returns null.
        handPointer = screen.Root.GetComponent(PointerType);
    }

    private static readonly Assembly CoreAssembly = typeof(CUCoreUIScreen).Assembly;
    private static readonly Type PointerType = CoreAssembly.GetType("CUCoreLib.Helpers.CUCoreUIHandPointer")
        ?? throw new TypeLoadException("CUCoreUIHandPointer not found.");
    /// <summary>
    /// capturedDrag is a private instance field, so it needs NonPublic | Instance.
    /// </summary>
    private static readonly FieldInfo CapturedDragField = PointerType.GetField("capturedDrag", BindingFlags.Instance | BindingFlags.NonPublic)
        ?? throw new MissingFieldException(PointerType.FullName, "capturedDrag");
    private static readonly Type DragHandleType = CoreAssembly.GetType("CUCoreLib.Helpers.CUCoreUIDragHandle")
        ?? throw new TypeLoadException("CUCoreUIDragHandle not found.");
    private static readonly FieldInfo DragItemField = DragHandleType.GetField("Item", BindingFlags.Instance | BindingFlags.NonPublic)
        ?? throw new MissingFieldException(DragHandleType.FullName, "Item");

    /// <summary>Gets the item currently captured by the screen's hand pointer, or null.</summary>
    public CUCoreUIItem? CapturedItem
    {
        get
        {
            // Follows two steps: pointer to its captured drag object, then that object's private
            // Item field. The as cast turns any value that is not a CUCoreUIItem into null instead
            // of throwing.
            object? capturedDrag = handPointer == null ? null : CapturedDragField.GetValue(handPointer);
            return capturedDrag != null ? DragItemField.GetValue(capturedDrag) as CUCoreUIItem : null;
        }
    }

    /// <summary>
    /// Each Add and Clear pair passes the same key string. The two tool keys end in "grab", unlike
    /// their method names.
    /// </summary>
    public CUCoreUIItem? AddUpArm() => screen?.Spawn("uparm");
    public void ClearUpArms() => screen?.ClearSpawned("uparm");

    public CUCoreUIItem? AddLowArm() => screen?.Spawn("lowarm");
    public void ClearLowArms() => screen?.ClearSpawned("lowarm");

    public CUCoreUIItem? AddHand() => screen?.Spawn("hand");
    public void ClearHands() => screen?.ClearSpawned("hand");

    public CUCoreUIItem? AddUpLeg() => screen?.Spawn("upleg");
    public void ClearUpLegs() => screen?.ClearSpawned("upleg");

    public CUCoreUIItem? AddLowLeg() => screen?.Spawn("lowleg");
    public void ClearLowLegs() => screen?.ClearSpawned("lowleg");

    public CUCoreUIItem? AddFoot() => screen?.Spawn("foot");
    public void ClearFoots() => screen?.ClearSpawned("foot");

    public CUCoreUIItem? AddProsthesisHole() => screen?.Spawn("prosthesisHole");
    public void ClearProsthesisHoles() => screen?.ClearSpawned("prosthesisHole");

    public CUCoreUIItem? AddProsthesisFill() => screen?.Spawn("prosthesisFill");
    public void ClearProsthesisFills() => screen?.ClearSpawned("prosthesisFill");

    public CUCoreUIItem? AddProsthesisFillPlaced() => screen?.Spawn("prosthesisFillPlaced");
    public void ClearProsthesisFillPlaced() => screen?.ClearSpawned("prosthesisFillPlaced");

    public CUCoreUIItem? AddMinilaserdrill() => screen?.Spawn("minilaserdrillgrab");
    public void ClearMinilaserdrills() => screen?.ClearSpawned("minilaserdrillgrab");

    public CUCoreUIItem? AddElectricwelder() => screen?.Spawn("electricweldergrab");
    public void ClearElectricwelders() => screen?.ClearSpawned("electricweldergrab");
}
