// Stand-in for the Unity engine's Transform and RectTransform: a parent/child hierarchy with local and
// world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform mParent;
        [NonSerialized] internal List<Transform> Children = new List<Transform>();
        Vector3 mLocalPosition;
        Quaternion mLocalRotation = Quaternion.identity;
        Vector3 mLocalScale = Vector3.one;

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

        // World position, rotation and scale together, in one walk up the parents.
        internal void World(out Vector3 position, out Quaternion rotation, out Vector3 scale)
        {
            if (mParent == null)
            {
                position = mLocalPosition;
                rotation = mLocalRotation;
                scale = mLocalScale;
                return;
            }
            mParent.World(out Vector3 p, out Quaternion r, out Vector3 s);
            position = p + r * Vector3.Scale(s, mLocalPosition);
            rotation = r * mLocalRotation;
            scale = Vector3.Scale(s, mLocalScale);
        }

        public Vector3 position
        {
            get
            {
                World(out Vector3 p, out Quaternion r, out Vector3 s);
                return p;
            }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale);

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right => rotation * Vector3.right;
        /// <summary>
        /// Setting up here turns the rotation only about the current forward, through
        /// LookRotation(forward, value), so forward is kept. Unity instead sets the rotation to
        /// FromToRotation(Vector3.up, value), which can change forward.
        /// </summary>
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.LookRotation(forward, value); } }

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }
        public Transform root => mParent == null ? this : mParent.root;
        public int childCount => Children.Count;
        public Transform GetChild(int i) => Children[i];
        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
                mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineLoop.ActivityChanged(gameObject, wasActive);
        }

        static float Div(float a, float b) => Math.Abs(b) < 1e-8f ? a : a / b;

        internal void SetParentRaw(Transform p)
        {
            mParent?.Children.Remove(this);
            mParent = p;
            p?.Children.Add(this);
        }

        internal void TakePlaceOf(Transform old)
        {
            CopyLocal(old);
            Transform p = old.mParent;
            int index = old.GetSiblingIndex();
            old.SetParentRaw(null);
            SetParentRaw(p);
            SetSiblingIndex(index);
            foreach (Transform child in old.Children.ToList())
            {
                child.SetParentRaw(this);
            }
        }

        internal void CopyLocal(Transform source)
        {
            mLocalPosition = source.mLocalPosition;
            mLocalRotation = source.mLocalRotation;
            mLocalScale = source.mLocalScale;
        }

        /// <summary>
        /// A transform with no parent is left where it is, and GetSiblingIndex gives 0 for it.
        /// Unity instead reorders it among the scene's root objects and reports its place there.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (mParent != null)
            {
                mParent.Children.Remove(this);
                mParent.Children.Insert(Math.Min(index, mParent.Children.Count), this);
            }
        }
        public int GetSiblingIndex() => mParent == null ? 0 : mParent.Children.IndexOf(this);

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.Children.FirstOrDefault(c => c.gameObject.name == part && !c.mDestroyed);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            World(out Vector3 wp, out Quaternion wr, out Vector3 ws);
            return wp + wr * Vector3.Scale(ws, p);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(q.x, s.x), Div(q.y, s.y), Div(q.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(Vector3 t, Space space) { position += space == Space.Self ? TransformDirection(t) : t; }
        public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(t) : t; }

        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self)
            {
                mLocalRotation = mLocalRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space space)
        {
            Vector3 a = space == Space.Self ? TransformDirection(axis) : axis;
            rotation = Quaternion.AngleAxis(angle, a) * rotation;
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            Vector3 d = target - position;
            if (d.sqrMagnitude > 1e-10f)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields in this stub: setting anchoredPosition or sizeDelta moves or
        /// resizes nothing. In Unity, anchoredPosition drives the local position and sizeDelta
        /// drives the rect.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The rect's size here comes from sizeDelta alone, as if all anchors met at one point.
        /// Unity also adds the span between the anchors within the parent's rect.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
