/*
 * CUCoreLib stand-in: loads art and sound that a mod embeds in its DLL, found by file name in the
 * given assembly or the calling one. A PNG is decoded through StbImageSharp into a readable texture
 * and a sprite; an MP3 becomes an audio clip; clips are cached by key.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx.Logging;
using StbImageSharp;
using UnityEngine;

namespace CUCoreLib.Helpers
{
    public static class AssetLoader
    {
        internal static readonly ManualLogSource Log = new ManualLogSource("CUCoreLib");
        private static readonly Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Sprite LoadEmbeddedSprite(string name, float pixelsPerUnit = 100f, Assembly assembly = null)
        {
            using Stream stream = OpenEmbedded(name, assembly ?? Assembly.GetCallingAssembly());
            if (stream == null)
                return null;
            ImageResult image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            // The image's rows run from the top, a texture's from the bottom.
            var pixels = new Color32[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int source = ((image.Height - 1 - y) * image.Width + x) * 4;
                    pixels[y * image.Width + x] = new Color32(image.Data[source], image.Data[source + 1], image.Data[source + 2], image.Data[source + 3]);
                }
            }
            var texture = new Texture2D(image.Width, image.Height) { name = Path.GetFileNameWithoutExtension(name) };
            texture.SetPixels32(pixels);
            return Sprite.Create(texture, new Rect(0, 0, image.Width, image.Height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AudioClip LoadEmbeddedAudio(string name, Assembly assembly = null)
        {
            using Stream stream = OpenEmbedded(name, assembly ?? Assembly.GetCallingAssembly());
            return stream == null ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(name) };
        }

        public static void CacheAudioClip(string key, AudioClip clip) => audioClips[key] = clip;

        public static AudioClip GetCachedAudioClip(string key) => audioClips.TryGetValue(key, out AudioClip clip) ? clip : null;

        internal static Stream OpenEmbedded(string name, Assembly assembly)
        {
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(found => found == name || found.EndsWith("." + name));
            if (resource == null)
                Log.LogError($"No embedded resource '{name}' in {assembly.GetName().Name}.");
            return resource == null ? null : assembly.GetManifestResourceStream(resource);
        }
    }
}
