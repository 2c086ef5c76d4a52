/*
 * Runs the prosthetic repair minigame. Start builds a screen with limb artwork, a welding tool,
 * randomly placed damage holes and loose patch plates, and it cancels the session if any element
 * can't be made. Each Update first checks the end conditions, then either welds while the tool is
 * held or remembers a dragged plate and drops it on the nearest hole once it is released. A
 * dropped plate becomes a placed plate, and welding it for over two seconds raises the limb's
 * muscle health and uses up repair material and tool charge. The hole, plate and placed-plate
 * lists carry this state from frame to frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using CUCoreLib.Helpers;
using UnityEngine.EventSystems;
using System.Linq;

namespace Ralmevan.WeldingSmeltingSoldering.ProstheticRepairMinigame {
    public class ProstheticRepairMinigameOverride : CUCoreMinigameDefinition {
        /// <summary>
        /// Static, so the twenty effect frames are loaded once and shared by every instance.
        /// </summary>
        static readonly Sprite[] weldingEffectFrames = SpriteAnimator.LoadFrames("welding_effect", 20);
        readonly ProstheticRepairScreen repairScreen;
        readonly bool haveMiniLaser;
        readonly Item repairMaterial;
        readonly Item weldItem;
        /// <summary>
        /// Divides the tool charge spent per finished weld. For example, a welding quality of 20
        /// costs 1/20 = 0.05 condition per plate.
        /// </summary>
        readonly float weldQuality;
        readonly Limb limb;
        /// <summary>
        /// Plate count is the material condition times ten, rounded up. For example, condition 0.35
        /// gives ceil(3.5) = 4 plates, and condition 0 gives none.
        /// </summary>
        readonly int fillCount;
        readonly int maxHoles;
        /// <summary>
        /// Hole count grows with missing muscle health. For example, health 63 gives floor(10 *
        /// 0.37) = 3 holes, and full health gives 0.
        /// </summary>
        readonly int holesToMake;
        readonly List<CUCoreUIItem> holes = new();
        readonly List<CUCoreUIItem> plates = new();
        readonly List<PlacedPlate> placedPlates = new();

        /// <summary>
        /// Counts finished welds. IsSessionComplete compares it with fillCount.
        /// </summary>
        private int weldedPlates = 0;
        private AudioSource weldSource;
        private readonly AudioClip weldClip;
        private readonly AudioClip weldCompleteClip;
        /// <summary>
        /// Grows by 0.05 with each placed plate, so every placement sound plays a little higher
        /// than the last.
        /// </summary>
        private float patchPitch = 0;
        private CUCoreUIItem weldingTool;
        private readonly SpriteAnimator weldingEffectAnimator;
        /// <summary>
        /// The last item captured that isn't the tool. It is kept so the plate can be placed on the
        /// first frame after the capture ends.
        /// </summary>
        private CUCoreUIItem grabbedItem;
        /// <summary>
        /// Set by SetWeldingTool to the sub-element ids of the chosen tool. They are used to toggle
        /// the sparks and to find the contact area.
        /// </summary>
        private string weldingContactItemID = "";
        private string weldingSparksItemID = "";

        private readonly Color32 white = new(255, 255, 255, 255);
        private readonly Color32 orange = new(251, 84, 43, 255);
        private readonly Color32 blue = new(43, 212, 251, 255);

        /// <summary>
        /// Tracks how long one placed plate has been welded. The entry leaves placedPlates once its
        /// weld finishes.
        /// </summary>
        private sealed class PlacedPlate {
            public readonly CUCoreUIItem Item;
            public float TimeWelded;

            public PlacedPlate(CUCoreUIItem item) { Item = item; }
        }

        public ProstheticRepairMinigameOverride(Item repairMaterial, Item weldItem, Limb limb) {
            repairScreen = new ProstheticRepairScreen();
            this.repairMaterial = repairMaterial;
            this.weldItem = weldItem;
            this.limb = limb;
            haveMiniLaser = weldItem.id == "minilaserdrill";
            // Reads the amount of the tool's quality whose id is "welding". WeldPlate divides by
            // this value.
            weldQuality = weldItem.Stats.qualities.FirstOrDefault(quality => quality.id == "welding").amount;

            maxHoles = 10;
            fillCount = Mathf.CeilToInt(repairMaterial.condition * maxHoles);
            holesToMake = Mathf.FloorToInt(maxHoles * (1f - (this.limb.muscleHealth * 0.01f)));

            weldClip = AssetLoader.GetCachedAudioClip(ProstheticRepairConstants.WeldingLoopClipCache);
            weldCompleteClip = AssetLoader.GetCachedAudioClip(ProstheticRepairConstants.WeldCompleteClipCache);
            weldingEffectAnimator = new SpriteAnimator(weldingEffectFrames, 30);
        }

        /// <summary>
        /// Matches the lowercased limb name, and both members of each f/b pair share one artwork.
        /// Any other name returns null, and Start then cancels the session.
        /// </summary>
        CUCoreUIItem GetLimbArtwork() {
            switch (limb.name.ToLower()) {
                case "uparmf":
                case "uparmb":
                    return repairScreen.AddUpArm();
                case "downarmf":
                case "downarmb":
                    return repairScreen.AddLowArm();
                case "handf":
                case "handb":
                    return repairScreen.AddHand();
                case "thighf":
                case "thighb":
                    return repairScreen.AddUpLeg();
                case "crusf":
                case "crusb":
                    return repairScreen.AddLowLeg();
                case "footf":
                case "footb":
                    return repairScreen.AddFoot();
            }
            return null;
        }

        void SetWeldingTool() {
            if (haveMiniLaser) {
                this.weldingTool = repairScreen.AddMinilaserdrill();
                this.weldingContactItemID = "minilaserdrillcontact";
                this.weldingSparksItemID = "minilaserdrillsparks";
            } else {
                this.weldingTool = repairScreen.AddElectricwelder();
                this.weldingContactItemID = "electricweldercontact";
                this.weldingSparksItemID = "electricweldersparks";
            }
        }

        /// <summary>
        /// For each hole, it picks random positions from the artwork list until the hole's world
        /// rectangle overlaps none of the holes already added. A position is tried at most once,
        /// since one that overlaps a hole stays blocked for the later holes. Then it applies a
        /// random 0.8 to 1.2 scale, mirrors each axis by chance and adds a random rotation. When no
        /// free position is left, that hole is removed and no more are made. It returns false as
        /// soon as a hole element can't be created, and the holes made before that stay in the list.
        /// </summary>
        bool AddDamageHoles(List<Vector2> positions) {
            var freePositions = new List<Vector2>(positions);
            for (int i = 0; i < this.holesToMake; i++) {
                CUCoreUIItem hole = this.repairScreen.AddProsthesisHole();
                if (hole == null) return false;
                var currTransform = hole.Root.transform;
                var currRect = hole.Root.GetComponent<RectTransform>();
                bool positionValid = false;
                while (!positionValid) {
                    if (freePositions.Count == 0) {
                        hole.Destroy();
                        return true;
                    }
                    int positionIndex = UnityEngine.Random.Range(0, freePositions.Count);
                    currTransform.localPosition = freePositions[positionIndex];
                    freePositions.RemoveAt(positionIndex);
                    positionValid = !this.holes.Any(existingHole => currRect.Overlaps(existingHole.Root.GetComponent<RectTransform>()));
                }
                
                float currScale = UnityEngine.Random.Range(0.8f, 1.2f);
                currTransform.localScale = new Vector2(UnityEngine.Random.value > 0.5f ? currScale : -currScale, UnityEngine.Random.value > 0.5f ? currScale : -currScale);
                currTransform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
                this.holes.Add(hole);
            }
            
            return true;
        }

        /// <summary>
        /// Creates fillCount plates, each within ±50 units of the prefab's spot on both axes and
        /// mirrored at random on each axis.
        /// </summary>
        bool AddFillPlates() {
            for (int i = 0; i < this.fillCount; i++) {
                CUCoreUIItem fillPlate = this.repairScreen.AddProsthesisFill();
                var fillTransform = fillPlate?.Root.transform;

                if (fillPlate != null && fillTransform != null) {
                    this.plates.Add(fillPlate);
                    fillTransform.localPosition = new Vector2(
                        fillTransform.localPosition.x + UnityEngine.Random.Range(-50f, 50f),
                        fillTransform.localPosition.y + UnityEngine.Random.Range(-50f, 50f)
                    );
                    fillTransform.localScale = new Vector2(
                        UnityEngine.Random.value > 0.5f ? 1 : -1,
                        UnityEngine.Random.value > 0.5f ? 1 : -1
                    );
                }
            }
            
            // False when any plate failed to be created, because the list then holds fewer than
            // fillCount plates.
            return this.plates.Count == this.fillCount;
        }

        /// <summary>
        /// The order matters: the screen must be open before elements are added, and hole positions
        /// come from the limb artwork. Every failure logs and cancels the session, and the elements
        /// already created are left as they are.
        /// </summary>
        public override void Start(CUCoreMinigameSession session) {
            this.repairScreen.Open(session);
            CUCoreUIItem limbArtwork = GetLimbArtwork();
            if (limbArtwork == null) {
                Logger.LogError("Failed to initialize minigame: Unable to create limb element.");
                session.Cancel();
                return;
            }

            SetWeldingTool();
            if (weldingTool == null) {
                Logger.LogError("Failed to initialize minigame: Unable to create welding tool element.");
                session.Cancel();
                return;
            }
            // Contact and sparks stay hidden until welding starts. WeldPlate still uses the
            // contact element's rectangle as the weld hit area.
            weldingTool.SetVisible(weldingContactItemID, false);
            weldingTool.SetVisible(weldingSparksItemID, false);

            List<Vector2> pixelPositions = GetArtworkPixelPositions(limbArtwork);
            if (pixelPositions == null || pixelPositions.Count == 0) {
                Logger.LogError("Failed to initialize minigame: Unable to determine viable damage hole positions.");
                session.Cancel();
                return;
            }

            if (!AddDamageHoles(pixelPositions)) {
                Logger.LogError("Failed to initialize minigame: Unable to create damage hole element.");
                session.Cancel();
                return;
            }
            if (!AddFillPlates()) {
                Logger.LogError("Failed to initialize minigame: Unable to create fill plate elements.");
                session.Cancel();
                return;
            }
        }

        /// <summary>
        /// Converts the limb sprite's usable pixels into positions in the limb parent's local
        /// space, which become the candidate hole positions. Scale factors map sprite pixels to
        /// rect units. For example, a 200x100 image showing a 100x100 sprite gives factors 2 and 1,
        /// and preserveAspect makes both 1, so the sprite fills a centered 100x100 area. Each kept
        /// pixel's center goes from rect-local space to world space and then into the parent's
        /// local space.
        /// </summary>
        private List<Vector2> GetArtworkPixelPositions(CUCoreUIItem limb) {
            Image limbImage = limb.Root.GetComponent<Image>();
            Sprite limbSprite = limbImage?.sprite;
            if (limb == null || limbImage == null  || limbSprite == null) return null;

            Texture2D limbTexture = limbSprite.texture;
            // GetPixels32 needs a readable texture, so an unreadable one returns null and Start
            // cancels.
            if (!limbTexture.isReadable) return null;

            Rect imageRect = limbImage.rectTransform.rect;
            Rect spriteRect = limbSprite.rect; 
            if (imageRect.width <= 0 || imageRect.height <= 0 || spriteRect.width <= 0 || spriteRect.height <= 0) return null;

            Transform limbParent = limb.Root.transform.parent;
            if (limbParent == null) return null;

            float posScaleX = imageRect.width / spriteRect.width;
            float posScaleY = imageRect.height / spriteRect.height;
            if (limbImage.preserveAspect) posScaleY = posScaleX = Mathf.Min(posScaleX, posScaleY);

            Vector2 displayAreaPixelSize = new Vector2(spriteRect.width * posScaleX, spriteRect.height * posScaleY);
            Vector2 imageLowerLeft = imageRect.center - displayAreaPixelSize * 0.5f;

            Rect textureScanRect = limbSprite.textureRect;
            int spriteMinX = Mathf.RoundToInt(textureScanRect.x);
            int spriteMinY = Mathf.RoundToInt(textureScanRect.y);

            int pixelsPerRow = Mathf.RoundToInt(spriteRect.width);
            int pixelsPerCol = Mathf.RoundToInt(spriteRect.height);

            // The whole texture is read because the sprite's textureRect may sit inside a larger
            // texture. Pixels are indexed row by row from the bottom-left, as textureY * width +
            // textureX.
            Color32[] limbColors = limbTexture.GetPixels32();

            List<Vector2> drawablePositions = new();

            for (int spriteRow = 0; spriteRow < pixelsPerCol; spriteRow++) {
                for (int spriteCol = 0; spriteCol < pixelsPerRow; spriteCol++) {
                    int textureX = spriteMinX + spriteCol;
                    int textureY = spriteMinY + spriteRow;

                    // Skips a 30-pixel border, pixels outside the texture, and pixels that are
                    // fully transparent or exactly white. For example, a 200x150 sprite can only
                    // yield columns 30 to 169 and rows 30 to 119.
                    if (
                        spriteCol < 30 || spriteCol >= pixelsPerRow - 30 || spriteRow < 30 || spriteRow >= pixelsPerCol - 30 ||
                        textureX >= limbTexture.width || textureY >= limbTexture.height ||
                        limbColors[textureY * limbTexture.width + textureX].a == 0 ||
                        limbColors[textureY * limbTexture.width + textureX].rgba == white.rgba
                    ) continue;

                    Vector2 artworkPosition = imageLowerLeft + new Vector2((spriteCol + 0.5f) * posScaleX, (spriteRow + 0.5f) * posScaleY);
                    Vector3 worldPosition = limbImage.rectTransform.TransformPoint(artworkPosition);
                    drawablePositions.Add(limbParent.InverseTransformPoint(worldPosition));
                }
            }

            return drawablePositions;
        }

        /// <summary>
        /// Returns true whenever the session has ended, and Update then stops for that frame. A
        /// missing tool or a closed wound view cancels the session. Otherwise the session completes
        /// when the tool's charge is at or below 0.02, or when the repair is finished.
        /// </summary>
        private bool IsSessionComplete(CUCoreMinigameSession session) {
            if (this.weldingTool == null) {
                session.Cancel();
                return true;
            }

            if (!PlayerCamera.main.woundView.activeSelf) {
                session.Cancel();
                return true;
            }

            // The repair counts as finished when every plate or every hole is welded, muscle
            // health reaches 99.9, or the limb is dismembered. With fillCount 0 or no holes this
            // holds on the first update, since no plates were welded.
            bool fillCompleted = this.weldedPlates == this.fillCount || this.holes.Count + this.placedPlates.Count == 0 || this.limb.muscleHealth >= 99.9f || this.limb.dismembered;
            // Charge is clamped to 0 and the session is completed. The player only hears the
            // dead-battery line if the repair was left unfinished.
            if (this.weldItem.condition <= 0.02f) {
                this.weldItem.condition = 0;
                session.Complete();

                if (!fillCompleted)
                    this.limb.body.talker.Talk(ProstheticRepairConstants.WelderBatteryIsDead, null, false, false);

                return true;
            }

            if (fillCompleted) {
                session.Complete();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each frame handles one of three cases, decided by what the screen has captured: nothing,
        /// the welding tool, or anything else.
        /// </summary>
        public override void Update(CUCoreMinigameSession session, List<RaycastResult> uiCasts)
        {
            if (IsSessionComplete(session)) return;

            var currCapture = this.repairScreen.CapturedItem;
            // No capture means the pointer was released. Welding stops, and a remembered plate is
            // dropped where it now lies.
            if (currCapture == null) {
                StopWelding();
                if (this.grabbedItem != null) {
                    PlacePlate(grabbedItem);
                    grabbedItem = null;
                }
                return;
            }

            if (currCapture == this.weldingTool) {
                // GetFrame returns null when no new frame is due, so the sparks keep their current
                // sprite.
                var effectFrame = this.weldingEffectAnimator.GetFrame(Time.deltaTime);
                if (effectFrame != null) this.weldingTool.SetSprite(this.weldingSparksItemID, effectFrame);
                this.WeldPlate(weldingTool, Time.deltaTime);
                return;
            }

            // Any other captured item is treated as a plate being dragged. It is placed only after
            // release.
            this.grabbedItem = currCapture;
        }

        /// <summary>
        /// Looks for the hole closest to the plate within 32 world units. The cutoff shrinks to
        /// each closer match, so for holes at 40, 20 and 25 the one at 20 wins. With no hole in
        /// range, the plate stays loose where it was dropped.
        /// </summary>
        void PlacePlate(CUCoreUIItem plate)
        {
            var plateRect = plate.Root.GetComponent<RectTransform>();
            if (plateRect == null) return;

            int holeIndex = -1;
            float distCutoff = 32;

            for (int i = 0; i < this.holes.Count; i++) {
                var holeRect = this.holes[i].Root.GetComponent<RectTransform>();
                if (holeRect == null) continue;

                float dist = Vector2.Distance(plateRect.position, holeRect.position);
                if (dist < distCutoff) {
                    distCutoff = dist;
                    holeIndex = i;
                }
            }
            if (holeIndex == -1) return;

            var currHole = this.holes[holeIndex];
            plate.Root.transform.position = currHole.Root.transform.position;

            // If the placed-plate element can't be created, the loose plate stays snapped over the
            // hole and the hole remains open.
            var placedPlate = this.repairScreen.AddProsthesisFillPlaced();
            if (placedPlate == null) return;

            placedPlate.Root.transform.position = currHole.Root.transform.position;
            this.holes.RemoveAt(holeIndex);
            this.plates.Remove(plate);
            currHole.Destroy();
            plate.Destroy();

            this.placedPlates.Add(new PlacedPlate(placedPlate));
            // Pitch starts at 0.7 and rises by 0.05 with each placement: 0.7, 0.75, 0.8 and so on.
            Sound.Play("prosthesisrepair", Vector2.zero, true, false, null, 1f, 0.7f + this.patchPitch, true);
            this.patchPitch += 0.05f;
        }

        /// <summary>
        /// Only the first call creates the loop source, and later calls reuse the stored reference
        /// and play it again once StopWelding has stopped it.
        /// </summary>
        private void StartWelding() {
            this.weldingTool?.SetVisible(this.weldingSparksItemID, true);
            if (this.weldSource == null) this.weldSource = CUCoreUtils.PlaySoundAt(weldClip, 1.1f, 0f);
            else if (!this.weldSource.isPlaying) this.weldSource.Play();
        }

        private void StopWelding() {
            this.weldingTool?.SetVisible(this.weldingSparksItemID, false);
            if (this.weldSource != null) this.weldSource.Stop();
        }

        /// <summary>
        /// Welds the first placed plate whose world rectangle overlaps the tool's contact element,
        /// adding this frame's time to it. With no overlap, welding stops.
        /// </summary>
        void WeldPlate(CUCoreUIItem tool, float deltaTime)
        {
            var contactRect = tool.GetObject(weldingContactItemID).GetComponent<RectTransform>();
            int placedPlateIndex = this.placedPlates.FindIndex(placedPlate => placedPlate.Item.Root.GetComponent<RectTransform>().Overlaps(contactRect));

            if (placedPlateIndex == -1) {
                StopWelding();
                return;
            }

            StartWelding();
            PlacedPlate currPlate = this.placedPlates[placedPlateIndex];
            currPlate.TimeWelded += deltaTime;
            // The tint moves from white to orange over two seconds of welding. For example, 1
            // second gives the halfway color.
            currPlate.Item.Root.GetComponent<Image>().color = Color32.Lerp(this.white, this.orange, currPlate.TimeWelded / 2f);

            // Once past two seconds the plate turns blue and leaves placedPlates, so it can't be
            // welded again. Its element stays on screen.
            if (currPlate.TimeWelded > 2f) {
                CUCoreUtils.PlaySoundAt(weldCompleteClip, null, 0f);
                currPlate.Item.Root.GetComponent<Image>().color = this.blue;

                this.placedPlates.RemoveAt(placedPlateIndex);
                StopWelding();

                // Each weld heals 100 / 10 = 10 muscle health, capped at 100.
                float healAmount = 100f / this.maxHoles;
                this.limb.muscleHealth = Mathf.Min(100f, this.limb.muscleHealth + healAmount);
                this.weldedPlates++;

                // Material loses 0.1 condition per weld. The tool loses 1 / weldQuality, so a tool
                // at 0.5 with quality 10 drops to 0.4. Both are floored at 0.
                repairMaterial.condition = Mathf.Max(0, repairMaterial.condition - (1f / this.maxHoles));
                weldItem.condition = Mathf.Max(0, weldItem.condition - (1f / this.weldQuality));
            }
        }
    }
}
