// Stand-in for UnityEngine.Transform and RectTransform: 2D placement (rotation about z only).

namespace UnityEngine
{
	public class Transform : Component
	{
		[SerializeField] internal Vector3 m_LocalPosition;
		[SerializeField] internal Vector3 m_LocalEulerAngles;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localEulerAngles { get { return Normalized(m_LocalEulerAngles); } set { m_LocalEulerAngles = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return parent == null ? m_LocalPosition : parent.LocalToWorld(m_LocalPosition); }
			set { m_LocalPosition = parent == null ? value : parent.WorldToLocal(value); }
		}

		public Vector3 eulerAngles
		{
			get { return Normalized(new Vector3(m_LocalEulerAngles.x, m_LocalEulerAngles.y, WorldAngle())); }
			set { m_LocalEulerAngles = new Vector3(value.x, value.y, value.z - (parent == null ? 0f : parent.WorldAngle())); }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform t = parent; t != null; t = t.parent)
					s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
				return s;
			}
		}

		public Vector3 right
		{
			get
			{
				float a = WorldAngle() * Mathf.Deg2Rad;
				return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f);
			}
		}

		public Transform parent
		{
			get { return owner.parentObject == null ? null : owner.parentObject.transform; }
			set { SetParent(value, true); }
		}

		/// <summary>
		/// With worldPositionStays true, this stub keeps only the world position and the z
		/// rotation, and localScale stays as it was. Unity also adjusts the local scale.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			float angle = WorldAngle();
			if (owner.parentObject != null)
				owner.parentObject.children.Remove(owner);
			owner.parentObject = newParent == null ? null : newParent.gameObject;
			if (newParent != null)
				newParent.gameObject.children.Add(owner);
			if (worldPositionStays)
			{
				position = world;
				m_LocalEulerAngles.z = angle - (parent == null ? 0f : parent.WorldAngle());
			}
		}

		public int childCount { get { return owner.children.Count; } }
		public Transform GetChild(int index) { return owner.children[index].transform; }

		internal float WorldAngle()
		{
			return m_LocalEulerAngles.z + (parent == null ? 0f : parent.WorldAngle());
		}

		internal Vector3 LocalToWorld(Vector3 p)
		{
			float a = m_LocalEulerAngles.z * Mathf.Deg2Rad;
			float x = p.x * m_LocalScale.x, y = p.y * m_LocalScale.y;
			Vector3 local = new Vector3(m_LocalPosition.x + x * Mathf.Cos(a) - y * Mathf.Sin(a), m_LocalPosition.y + x * Mathf.Sin(a) + y * Mathf.Cos(a), m_LocalPosition.z + p.z * m_LocalScale.z);
			return parent == null ? local : parent.LocalToWorld(local);
		}

		internal Vector3 WorldToLocal(Vector3 p)
		{
			Vector3 q = parent == null ? p : parent.WorldToLocal(p);
			float a = -m_LocalEulerAngles.z * Mathf.Deg2Rad;
			float x = q.x - m_LocalPosition.x, y = q.y - m_LocalPosition.y;
			return new Vector3(Divide(x * Mathf.Cos(a) - y * Mathf.Sin(a), m_LocalScale.x), Divide(x * Mathf.Sin(a) + y * Mathf.Cos(a), m_LocalScale.y), Divide(q.z - m_LocalPosition.z, m_LocalScale.z));
		}

		private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		private static Vector3 Normalized(Vector3 e)
		{
			return new Vector3(Angle(e.x), Angle(e.y), Angle(e.z));
		}

		private static float Angle(float a)
		{
			a %= 360f;
			return a < 0f ? a + 360f : a;
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] private Vector2 m_AnchoredPosition;

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		/// <summary>
		/// Here anchoredPosition is a separate field that moving the transform never changes, while
		/// in Unity it is tied to the local position.
		/// </summary>
		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
	}
}
