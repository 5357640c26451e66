// Stand-in for the game engine's transforms: hierarchy, local/world pose (world = parent world + local), UI rect.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lp, le, ls = Vector3.one;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Vector3 localEulerAngles { get { return le; } set { le = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Quaternion localRotation { get { return Quaternion.Euler(le); } set { le = value.eulerAngles; } }
        public Vector3 position
        {
            // Unity also applies the parent's rotation and scale to the local position; this stub
            // only adds the local position to the parent's world position.
            get { return parentT is null ? lp : parentT.position + lp; }
            set { lp = parentT is null ? value : value - parentT.position; }
        }
        public Quaternion rotation
        {
            get { return parentT is null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        // A child (active or not) by name or by path "a/b".
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string p in n.Split('/')) if (!(t is null)) t = t.children.Find(c => c.go.objName == p);
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            Vector3 wp = position;
            Quaternion wr = rotation;
            if (parentT is null) Engine.roots.Remove(go); else parentT.children.Remove(this);
            parentT = p;
            if (p is null) Engine.roots.Add(go); else p.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; }
            if (was != go.activeInHierarchy) Engine.Activate(go, !was);
        }

        // AddComponent<RectTransform> replaces the plain transform in place.
        internal Transform Become(Transform t)
        {
            t.go = go; t.parentT = parentT; t.children = children; t.lp = lp; t.le = le; t.ls = ls;
            foreach (Transform c in children) c.parentT = t;
            if (!(parentT is null)) parentT.children[parentT.children.IndexOf(this)] = t;
            go.comps[go.comps.IndexOf(this)] = t;
            go.tr = t;
            return t;
        }
    }

    // Pivot in the middle: offsetMin = anchoredPosition - sizeDelta / 2, offsetMax = anchoredPosition + sizeDelta / 2.
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        /// <summary>
        /// Anchors and the parent's size are left out here; in Unity the offsets are measured from
        /// the anchors.
        /// </summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * 0.5f; }
            set { Vector2 max = offsetMax; sizeDelta = max - value; anchoredPosition = (max + value) * 0.5f; }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set { Vector2 min = offsetMin; sizeDelta = value - min; anchoredPosition = (min + value) * 0.5f; }
        }
    }
}
