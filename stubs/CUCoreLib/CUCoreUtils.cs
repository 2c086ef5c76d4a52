/*
 * CUCoreLib stand-in: edits of the game's own recipes and item definitions by id, and one-off sounds.
 * An id that the game lacks is logged and left.
 */
using System;
using System.Linq;
using UnityEngine;

namespace CUCoreLib.Helpers
{
    public static class CUCoreUtils
    {
        public static void EditRecipe(string id, Action<Recipe> edit)
        {
            Recipe recipe = Recipes.recipes.FirstOrDefault(found => found.result?.id == id);
            if (recipe == null)
                AssetLoader.Log.LogWarning($"No recipe for '{id}' to edit.");
            else
                edit(recipe);
        }

        public static void EditVanillaItem(string id, Action<ItemInfo> edit)
        {
            if (Utils.items.TryGetValue(id, out ItemInfo item))
                edit(item);
            else
                AssetLoader.Log.LogWarning($"No item '{id}' to edit.");
        }

        /// <summary>Plays the clip once on a new audio source, at the given pitch or the clip's own.</summary>
        public static AudioSource PlaySoundAt(AudioClip clip, float? pitch, float spatialBlend)
        {
            AudioSource source = new GameObject("CUCoreSound").AddComponent<AudioSource>();
            source.clip = clip;
            source.pitch = pitch ?? 1f;
            source.spatialBlend = spatialBlend;
            source.Play();
            return source;
        }
    }
}
