// Stand-in for Unity's Transform and RectTransform (UnityEngine): position and rotation under parents, no scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

        public Vector3 position
        {
            get { return _parent is null ? _localPosition : _parent.position + _parent.rotation * _localPosition; }
            set { _localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent is not null)
                    t = t._parent;
                return t;
            }
        }

        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        // Under an inactive parent the object leaves the active hierarchy (OnDisable), and back.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            // No check stops p from being this transform or one of its descendants. Unity refuses
            // such a parent, while here Attach would link a loop into the hierarchy.
            if (ReferenceEquals(p, _parent))
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = _go.activeInHierarchy;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (wasActive != _go.activeInHierarchy)
                Engine.SyncTree(_go);
        }

        // Moves this under p (null: to the root), keeping the local position and rotation.
        internal void Attach(Transform p)
        {
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
        }

        // A direct child by name, or a path of names ("Panel/Button"); inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t._children.Find(c => c._go._name == part);
                if (t is null)
                    return null;
            }
            return t;
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
                rotation = Quaternion.LookRotation(dir);
        }

        // In self space.
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    // Every GameObject's transform is a RectTransform.
    public class RectTransform : Transform
    {
        internal RectTransform() { }

        /// <summary>
        /// This value is only stored: it neither moves position nor follows it. In Unity,
        /// anchoredPosition and the local position change together.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
    }
}
