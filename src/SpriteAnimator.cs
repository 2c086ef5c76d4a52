/*
 * Steps through a fixed sprite sequence at a set frame rate, driven by the frame delta time that
 * each caller passes in. LoadFrames builds the sequence from numbered embedded sprites.
 */
using CUCoreLib.Helpers;
using UnityEngine;

namespace Ralmevan.WeldingSmeltingSoldering
{
    public class SpriteAnimator
    {
        private readonly Sprite[] frames;
        private readonly float framesPerSecond;
        private float elapsed;
        private int currentFrame;

        public SpriteAnimator(Sprite[] frames, float framesPerSecond)
        {
            this.frames = frames;
            this.framesPerSecond = framesPerSecond;
        }

        /// <summary>
        /// Frame names are padded to three digits. For example, root welding_effect with 20 frames
        /// loads welding_effect.frame_001.png through welding_effect.frame_020.png.
        /// </summary>
        public static Sprite[] LoadFrames(string embeddedAssetRoot, int totalFrames)
        {
            Sprite[] frames = new Sprite[totalFrames];
            for (int currFrame = 0; currFrame < totalFrames; currFrame++)
                frames[currFrame] = AssetLoader.LoadEmbeddedSprite($"{embeddedAssetRoot}.frame_{(currFrame + 1).ToString().PadLeft(3, '0')}.png", 8f);
            return frames;
        }

        public Sprite CurrentFrame()
        {
            return this.frames[currentFrame];
        }

        /// <summary>
        /// Returns null until at least one frame's time has built up, and callers keep the old
        /// sprite meanwhile. At 30 fps, a delta of 0.12 advances three frames and carries about
        /// 0.02 seconds forward, wrapping back to the start after the last frame.
        /// </summary>
        public Sprite GetFrame(float deltaTime)
        {
            if (frames.Length == 0 || framesPerSecond <= 0)
                return null;

            float frameDuration = 1f / framesPerSecond;
            elapsed += deltaTime;

            if (elapsed < frameDuration) return null;

            int frameSteps = Mathf.FloorToInt(elapsed / frameDuration);
            elapsed -= frameSteps * frameDuration;
            currentFrame = (currentFrame + frameSteps) % frames.Length;
            return frames[currentFrame];
        }
    }
}
