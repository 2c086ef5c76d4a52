/*
 * Does the mod loader's part for the plugin and no more: lays the built DLL out in a game folder
 * under BepInEx/plugins/WeldingSmeltingSoldering/ (or under the folder given as the first argument),
 * loads it from there, adds its plugin component so that Awake runs, starts the game's console and
 * prints the loader's log and the console's lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using UnityEngine;

namespace Ralmevan.WeldingSmeltingSoldering.Example;

public static class Loader
{
    public const string PluginFolder = "BepInEx/plugins/WeldingSmeltingSoldering";

    /// <summary>Copies the built DLL into the folder under the game root and gives its path.</summary>
    public static string Install(string gameRoot, string pluginFolder)
    {
        string folder = Path.Combine(gameRoot, pluginFolder);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, "WeldingSmeltingSoldering.dll");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "plugin", "WeldingSmeltingSoldering.dll"), path, true);
        return path;
    }

    /// <summary>Loads the DLL from its path and adds its plugin class to the loader's kept object.</summary>
    public static BaseUnityPlugin Load(string path)
    {
        Type pluginType = Assembly.LoadFile(path).GetTypes().First(type => type.GetCustomAttribute<BepInPlugin>() != null);
        var manager = new GameObject("BepInEx_Manager");
        UnityEngine.Object.DontDestroyOnLoad(manager);
        return (BaseUnityPlugin)manager.AddComponent(pluginType);
    }

    public static void Main(string[] args)
    {
        new GameObject("Console").AddComponent<ConsoleScript>();
        Load(Install(Path.Combine(Path.GetTempPath(), "WeldingSmeltingSoldering-game"), args.Length > 0 ? args[0] : PluginFolder));
        PlayerLoop.RunFrame(1f / 60);
        ManualLogSource.Lines.ForEach(Console.WriteLine);
        ConsoleScript.instance.lines.ForEach(line => Console.WriteLine("[Console] " + line));
    }
}
