/*
 * A plain stand-in for the engine's textures, sprites, renderers and audio. A texture keeps its
 * pixels row by row from the bottom left; an audio source only keeps its settings and whether it is
 * playing, for the engine stand-in has no sound device.
 */
namespace UnityEngine
{
    public sealed class Texture2D : Object
    {
        private Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public int width { get; }
        public int height { get; }
        /// <summary>
        /// Always true here, unlike Unity, where readability depends on the texture's import
        /// settings.
        /// </summary>
        public bool isReadable => true;

        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The pivot argument is ignored, unlike Unity, which stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public float spatialBlend { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// The stub only sets the flag, and isPlaying stays true until Stop, unlike Unity, where it
        /// turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public sealed class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool preserveAspect { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public sealed class Text : Behaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class Light2D : Behaviour
    {
        public float pointLightInnerRadius { get; set; }
        public float pointLightOuterRadius { get; set; }
        public float intensity { get; set; } = 1;
    }
}
