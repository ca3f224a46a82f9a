// Stand-in for the Unity engine: Transform and RectTransform (world position = parent position + local position).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            // Only the parent's position is added in this stub, whereas Unity also applies the
            // parent's rotation and scale to the local position.
            get { return _parent is null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent is null ? value : value - _parent.position; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Quaternion rotation
        {
            get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = _localScale;
                return _parent is null ? s : Vector3.Scale(_parent.lossyScale, s);
            }
        }

        internal Transform root => _parent is null ? this : _parent.root;
        public int childCount => _children.Count;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
            EngineHost.Refresh(_gameObject, true);
        }

        public Transform GetChild(int index) => _children[index];

        public int GetSiblingIndex() => _parent is null ? 0 : _parent._children.IndexOf(this);

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t._children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);

        /// <summary>
        /// Only subtracts the position in this stub, whereas Unity also undoes this transform's
        /// rotation and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position) => position - this.position;

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        internal virtual void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
            }
        }
    }
}
