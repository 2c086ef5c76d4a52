/*
 * Sets up the mod when BepInEx loads it: it prepares the shared logger, checks where the DLL is
 * installed, caches two embedded audio clips, registers the mod's items and then applies the
 * Harmony patches. Steps run in that order, so the patches go on only after every registration has
 * succeeded. The static Logger class forwards to the BepInEx log source that the plugin hands it,
 * which lets other classes log without a reference to the plugin.
 */
using BepInEx;
using BepInEx.Logging;
using CUCoreLib.Helpers;
using HarmonyLib;
using Ralmevan.WeldingSmeltingSoldering.Items;
using System.IO;

namespace Ralmevan.WeldingSmeltingSoldering {
    /// <summary>
    /// Every method uses a null-conditional call, so a message sent before Initialize runs is
    /// dropped instead of throwing.
    /// </summary>
    public static class Logger {
        private static ManualLogSource instance;

        public static void Initialize(ManualLogSource logger)
        {
            instance = logger;
        }

        public static void LogDebug(string message)
        {
            instance?.LogDebug(message);
        }

        public static void LogInfo(string message)
        {
            instance?.LogInfo(message);
        }

        public static void LogWarning(string message)
        {
            instance?.LogWarning(message);
        }

        public static void LogError(string message)
        {
            instance?.LogError(message);
        }
    }

    [BepInPlugin("com.Ralmevan.WeldingSmeltingSoldering", "WeldingSmeltingSoldering", "1.0.2")]
    [BepInDependency("net.cucorelib", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("org.bepinex.plugins.qol_unknown", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.Canyue.CasualtieCraft", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.mayzmae.milkyrecipes", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.a4kk.moreRepairRecipesAndCustomItems", BepInDependency.DependencyFlags.SoftDependency)]
    public class Plugin : BaseUnityPlugin {
        public static Plugin Instance { get; private set; }
        /// <summary>
        /// PatchAll on this instance applies the attribute-marked patches in this assembly under
        /// this Harmony id.
        /// </summary>
        private readonly Harmony harmony = new Harmony("com.Ralmevan.WeldingSmeltingSoldering");

        public void Awake()
        {
            // Inside this class an unqualified Logger means the inherited BepInEx property, so the
            // static wrapper needs its full name here. It is set up first so the wrapper works for
            // everything that follows.
            Ralmevan.WeldingSmeltingSoldering.Logger.Initialize(base.Logger);
            Instance = this;

            // Info.Location is the DLL path, so going up two levels from its folder should reach
            // the BepInEx folder. For example,
            // .../BepInEx/plugins/WeldingSmeltingSoldering/WeldingSmeltingSoldering.dll gives
            // WeldingSmeltingSoldering, then plugins, then BepInEx. Any other layout stops loading
            // before anything is registered or patched.
            var rootDir = new DirectoryInfo(Path.GetDirectoryName(Info.Location)).Parent.Parent;
            if (rootDir.Name.ToLowerInvariant() != "bepinex") {
                Logger.LogError($"Unexpected BepInEx root directory: {rootDir.FullName}. WeldingSmeltingSoldering must be installed as 'Casualties Unknown/BepInEx/plugins/WeldingSmeltingSoldering/WeldingSmeltingSoldering.dll'.");
                return;
            }

            try
            {
                // These cache keys must match the constants in ProstheticRepairConstants, because
                // the minigame fetches the clips by those keys.
                AssetLoader.CacheAudioClip("com.Ralmevan.WeldingSmeltingSoldering.weldingLoop", AssetLoader.LoadEmbeddedAudio("welding.mp3"));
                AssetLoader.CacheAudioClip("com.Ralmevan.WeldingSmeltingSoldering.weldComplete", AssetLoader.LoadEmbeddedAudio("metalting.mp3"));

                Clay.Register();
                Furnace.Register();
                SolderingIron.Register();
                FurnacePack.Register();
                ElectricStove.Register();
                ElectricWelder.Register();
                ItemEdits.Register();

                harmony.PatchAll();
                Logger.LogInfo("Plugin 'WeldingSmeltingSoldering' is loaded!");
            }
            catch (System.Exception e)
            {
                // An exception from any step skips the remaining registrations and PatchAll, and
                // only its message and stack trace are logged.
                Logger.LogError($"Failed to initialize WeldingSmeltingSoldering:{e.Message}\n\n{e.StackTrace}");
            }
        }
    }
}
