/*
 * CUCoreLib stand-in: UI screens built from a JSON layout that a mod embeds. A layout holds
 * "elements", built when the screen opens, and "templates", built anew on each Spawn. An element has
 * an "id", a centre "x" and "y", a "width" and "height", and may have an "image" (a PNG beside the
 * layout, or "" for a plain one), "preserveAspect", a "text", "draggable" and "children". The hand
 * pointer on the screen's root takes hold of the draggable element pressed under the pointer, moves
 * it with the pointer and lets go on release.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CUCoreLib.Helpers
{
    public sealed class CUCoreUILayout
    {
        internal readonly Assembly assembly;
        internal readonly JObject json;

        internal CUCoreUILayout(Assembly assembly, JObject json)
        {
            this.assembly = assembly;
            this.json = json;
        }
    }

    public static class CUCoreUI
    {
        /// <summary>Reads a layout embedded in the calling assembly, or gives null.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CUCoreUILayout LoadEmbedded(string name)
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            using Stream stream = AssetLoader.OpenEmbedded(name, assembly);
            if (stream == null)
                return null;
            using var reader = new StreamReader(stream);
            return new CUCoreUILayout(assembly, JObject.Parse(reader.ReadToEnd()));
        }
    }

    public sealed class CUCoreUIScreen
    {
        private readonly CUCoreUILayout layout;
        private readonly Dictionary<string, List<CUCoreUIItem>> spawned = new Dictionary<string, List<CUCoreUIItem>>();

        internal CUCoreUIScreen(CUCoreUILayout layout)
        {
            this.layout = layout;
            Root = new GameObject((string)layout.json["name"], typeof(RectTransform));
            foreach (JObject element in layout.json["elements"] ?? new JArray())
                Build(element, Root.transform);
            Root.AddComponent<CUCoreUIHandPointer>().screen = this;
        }

        public GameObject Root { get; }
        public bool IsOpen => Root != null;

        public void SetText(string id, string text) => Find(Root.transform, id).GetComponent<Text>().text = text;

        /// <summary>Builds the template with that key on the screen, or gives null when there is none.</summary>
        public CUCoreUIItem Spawn(string key)
        {
            JObject template = (layout.json["templates"] ?? new JArray()).OfType<JObject>().FirstOrDefault(found => (string)found["id"] == key);
            if (template == null)
                return null;
            var item = new CUCoreUIItem(Build(template, Root.transform));
            item.Root.GetComponent<CUCoreUIDragHandle>()?.Bind(item);
            if (!spawned.TryGetValue(key, out List<CUCoreUIItem> items))
                spawned[key] = items = new List<CUCoreUIItem>();
            items.Add(item);
            return item;
        }

        public void ClearSpawned(string key)
        {
            if (spawned.TryGetValue(key, out List<CUCoreUIItem> items))
                items.ForEach(item => item.Destroy());
            spawned.Remove(key);
        }

        internal void Close() => Object.Destroy(Root);

        /// <summary>The visible elements whose area holds the point, topmost first.</summary>
        internal List<RaycastResult> Raycast(Vector3 point)
        {
            var hits = new List<RaycastResult>();
            void Visit(Transform element)
            {
                if (!element.gameObject.activeSelf)
                    return;
                var corners = new Vector3[4];
                ((RectTransform)element).GetWorldCorners(corners);
                if (point.x >= corners.Min(c => c.x) && point.x <= corners.Max(c => c.x) && point.y >= corners.Min(c => c.y) && point.y <= corners.Max(c => c.y))
                    hits.Add(new RaycastResult { gameObject = element.gameObject });
                for (int i = 0; i < element.childCount; i++)
                    Visit(element.GetChild(i));
            }
            if (IsOpen)
                Visit(Root.transform);
            hits.Reverse();
            return hits;
        }

        internal static GameObject Find(Transform holder, string id)
        {
            for (int i = 0; i < holder.childCount; i++)
            {
                Transform child = holder.GetChild(i);
                GameObject found = child.name == id ? child.gameObject : Find(child, id);
                if (found != null)
                    return found;
            }
            return null;
        }

        private GameObject Build(JObject element, Transform parent)
        {
            var gameObject = new GameObject((string)element["id"], typeof(RectTransform));
            var rect = (RectTransform)gameObject.transform;
            rect.parent = parent;
            rect.localPosition = new Vector2((float?)element["x"] ?? 0, (float?)element["y"] ?? 0);
            rect.sizeDelta = new Vector2((float?)element["width"] ?? 0, (float?)element["height"] ?? 0);
            if (element["image"] is JToken image)
            {
                Image graphic = gameObject.AddComponent<Image>();
                graphic.preserveAspect = (bool?)element["preserveAspect"] ?? false;
                if ((string)image != "")
                    graphic.sprite = AssetLoader.LoadEmbeddedSprite((string)image, 100f, layout.assembly);
            }
            if (element["text"] is JToken text)
                gameObject.AddComponent<Text>().text = (string)text;
            if ((bool?)element["draggable"] == true)
                gameObject.AddComponent<CUCoreUIDragHandle>();
            foreach (JObject child in element["children"] ?? new JArray())
                Build(child, rect);
            return gameObject;
        }
    }

    public sealed class CUCoreUIItem
    {
        internal CUCoreUIItem(GameObject root) => Root = root;

        public GameObject Root { get; }

        public GameObject GetObject(string id) => CUCoreUIScreen.Find(Root.transform, id);

        public void SetVisible(string id, bool visible) => GetObject(id)?.SetActive(visible);

        public void SetSprite(string id, Sprite sprite)
        {
            Image image = GetObject(id)?.GetComponent<Image>();
            if (image != null)
                image.sprite = sprite;
        }

        public void Destroy() => Object.Destroy(Root);
    }

    internal sealed class CUCoreUIDragHandle : MonoBehaviour
    {
        private CUCoreUIItem Item;

        internal void Bind(CUCoreUIItem item) => Item = item;
    }

    internal sealed class CUCoreUIHandPointer : MonoBehaviour
    {
        internal CUCoreUIScreen screen;
        private CUCoreUIDragHandle capturedDrag;
        private Vector3 grabOffset;
        private bool wasHeld;

        private void Update()
        {
            bool held = Input.GetMouseButton(0);
            if (!held)
            {
                capturedDrag = null;
            }
            else if (!wasHeld)
            {
                capturedDrag = screen.Raycast(Input.mousePosition).Select(hit => hit.gameObject.GetComponent<CUCoreUIDragHandle>()).FirstOrDefault(handle => handle != null);
                if (capturedDrag != null)
                    grabOffset = capturedDrag.transform.position - Input.mousePosition;
            }
            else if (capturedDrag != null)
            {
                capturedDrag.transform.position = Input.mousePosition + grabOffset;
            }
            wasHeld = held;
        }
    }
}
