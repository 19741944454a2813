// Stand-in for Unity's engine: Transform (the hierarchy and local/world position, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		/// <summary>Setting it keeps the world position, rotation and scale (as Unity 4 does).</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (ReferenceEquals(value, m_Parent))
					return;
				for (Transform t = value; t != null; t = t.m_Parent)
				{
					if (ReferenceEquals(t, this))
					{
						Debug.LogError("Cannot make " + name + " a child of itself or of its own child");
						return;
					}
				}
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				GameObject go = m_GameObject;
				bool before = go.activeInHierarchy;
				SetParentRaw(value);
				position = p;
				rotation = r;
				m_LocalScale = value == null ? s : Divide(s, value.lossyScale);
				if (!go.m_Asset && !go.m_Destroyed && before != go.activeInHierarchy)
				{
					if (before)
						Host.Deactivate(go);
					else
						Host.Activate(go);
				}
			}
		}

		// Moves this under the parent (last child) keeping the local values, without messages.
		internal void SetParentRaw(Transform value)
		{
			if (m_Parent != null)
				m_Parent.m_Children.RemoveAll(c => ReferenceEquals(c, this));
			m_Parent = value;
			if (value != null)
				value.m_Children.Add(this);
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.ToEuler(); }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException in this stub,
			// where Unity throws a UnityException saying the transform child is out of bounds.
			return m_Children[index];
		}

		/// <summary>A child by name, or a descendant by a path "a/b"; inactive ones too.</summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.name == part)
					{
						found = child;
						break;
					}
				}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}
	}
}
