/*
 * A plain stand-in for Unity's transforms, for a 2D game: a position, a rotation about Z and a scale,
 * each relative to the parent, with the conversions between local and world space. RectTransform
 * adds a size centred on the pivot.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>Setting the parent keeps the world position, as in the engine.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : Quaternion.Euler(0, 0, parentTransform.rotation.z + localRotation.z);
            set => localRotation = parentTransform == null ? value : Quaternion.Euler(0, 0, value.z - parentTransform.rotation.z);
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation.Rotate(Vector3.Scale(localScale, point));
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Euler(0, 0, -localRotation.z).Rotate(inParent - localPosition);
            return new Vector3(unrotated.x / localScale.x, unrotated.y / localScale.y, unrotated.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Rect rect => new Rect(sizeDelta * -0.5f, sizeDelta);

        /// <summary>Bottom left, top left, top right, bottom right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect local = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(local.xMin, local.yMin));
            fourCornersArray[1] = TransformPoint(new Vector3(local.xMin, local.yMax));
            fourCornersArray[2] = TransformPoint(new Vector3(local.xMax, local.yMax));
            fourCornersArray[3] = TransformPoint(new Vector3(local.xMax, local.yMin));
        }
    }
}
