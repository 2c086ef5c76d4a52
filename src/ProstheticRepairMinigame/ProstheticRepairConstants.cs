/*
 * Holds the audio cache keys and the player-facing text for the prosthetic repair minigame. Each
 * message is looked up once through LocaleRegistry, with the English string given as its fallback.
 */
using CUCoreLib.Registries;

namespace Ralmevan.WeldingSmeltingSoldering.ProstheticRepairMinigame {
    public static class ProstheticRepairConstants {
        /// <summary>
        /// These two keys must equal the ones passed to CacheAudioClip in Plugin.Awake, or the
        /// minigame's clip lookups miss.
        /// </summary>
        public const string WeldingLoopClipCache = "com.Ralmevan.WeldingSmeltingSoldering.weldingLoop";
        public const string WeldCompleteClipCache = "com.Ralmevan.WeldingSmeltingSoldering.weldComplete";

        public static readonly string CannotUseWelder = LocaleRegistry.Get("other", "weldercannotuse", "Hmm... not sure how to fix this.");
        public static readonly string NeedAWelder = LocaleRegistry.Get("other", "welderneeded", "Need a welding tool to repair this.");
        public static readonly string WelderBatteryIsDead = LocaleRegistry.Get("other", "welderbatterydead", "The welder's battery is dead.");
        public static readonly string WelderNoBattery = LocaleRegistry.Get("other", "weldernobattery", "The welder needs a battery.");

        public static readonly string MinigameInstructions = LocaleRegistry.Get("other", "minigameinstructions",
            "Drag the patch over a damaged area, then weld it in place.\n");
    }
}
