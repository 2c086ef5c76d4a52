/*
 * CUCoreLib stand-in: minigames. TryStartDefinition makes the definition, opens a session for the
 * item and calls Start; the session then calls the definition's Update every frame, with the UI
 * elements under the pointer, until it completes or is cancelled, which closes its screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CUCoreLib.Helpers
{
    public abstract class CUCoreMinigameDefinition
    {
        public abstract void Start(CUCoreMinigameSession session);

        public abstract void Update(CUCoreMinigameSession session, List<RaycastResult> uiCasts);
    }

    public static class CUCoreMinigames
    {
        /// <summary>Gives false when the minigame ended already in its Start.</summary>
        public static bool TryStartDefinition<T>(Func<T> factory, Item item) where T : CUCoreMinigameDefinition
        {
            var session = new CUCoreMinigameSession(factory(), $"{typeof(T).Name} for {item?.id}");
            session.Begin();
            return !session.ended;
        }
    }

    public sealed class CUCoreMinigameSession
    {
        private readonly CUCoreMinigameDefinition definition;
        private readonly string title;
        private readonly List<CUCoreUIScreen> screens = new List<CUCoreUIScreen>();
        private GameObject runner;
        internal bool ended;

        internal CUCoreMinigameSession(CUCoreMinigameDefinition definition, string title)
        {
            this.definition = definition;
            this.title = title;
        }

        /// <summary>Builds a screen from the layout for its owner; it closes with the session.</summary>
        public CUCoreUIScreen CreateUIScreen(CUCoreUILayout layout, object owner)
        {
            var screen = new CUCoreUIScreen(layout);
            screens.Add(screen);
            return screen;
        }

        public void Complete() => End("completed");

        public void Cancel() => End("cancelled");

        internal void Begin()
        {
            AssetLoader.Log.LogInfo($"Minigame {title} started.");
            runner = new GameObject("CUCoreMinigame");
            runner.AddComponent<MinigameRunner>().session = this;
            definition.Start(this);
        }

        internal void Tick()
        {
            if (!ended)
                definition.Update(this, screens.SelectMany(screen => screen.Raycast(Input.mousePosition)).ToList());
        }

        private void End(string outcome)
        {
            if (ended)
                return;
            ended = true;
            screens.ForEach(screen => screen.Close());
            UnityEngine.Object.Destroy(runner);
            AssetLoader.Log.LogInfo($"Minigame {title} {outcome}.");
        }
    }

    internal sealed class MinigameRunner : MonoBehaviour
    {
        internal CUCoreMinigameSession session;

        private void Update() => session.Tick();
    }
}
