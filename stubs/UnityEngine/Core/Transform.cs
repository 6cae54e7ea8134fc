// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine not available headless): the hierarchy
// (parent, children, sibling order, Find) and stored positions (local + parent); no layout engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
        public Transform root { get { return parentValue == null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public Vector3 position
        {
            // Only the parent's position is added, ignoring its rotation and scale, which Unity
            // applies when converting between local and world positions.
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }
        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        /// <summary>
        /// The offset is added to localPosition unrotated, while Unity's default Translate moves
        /// along the object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) { localPosition += translation; }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(new Vector3(x, y, z)); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool before = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            if (before != gameObject.activeInHierarchy && !gameObject.isAsset) Engine.ActivationChanged(gameObject, gameObject.activeInHierarchy);
        }
        internal void SetParentRaw(Transform p)
        {
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            if (p != null) { p.children.Add(this); gameObject.isAsset = p.gameObject.isAsset; }
        }
        internal void CopyPlacement(Transform other)
        {
            localPosition = other.localPosition; localRotation = other.localRotation; localScale = other.localScale;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
    }
}
