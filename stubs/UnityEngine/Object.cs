// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static void Destroy(Object obj) { if (obj != null) Host.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj) { Host.GameObjectOf(obj).keep = true; }
		public static T Instantiate<T>(T original) where T : Object { return Host.Copy(original); }
		public static T FindObjectOfType<T>() where T : class { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : class
		{
			return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal List<GameObject> children = new List<GameObject>();
		internal GameObject parentObject;
		internal bool keep, asset, active = true;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Host.objects.Add(this);
			AddComponent(typeof(Transform));
			foreach (Type type in types)
				AddComponent(type);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return active && !asset && !destroyed && (parentObject == null || parentObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value) Host.Activate(this);
			else Host.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in require.types)
					if (GetComponent(required) == null)
						AddComponent(required);
			if (type == typeof(RectTransform) && !(transform is RectTransform))
				return Host.MakeRect(this);
			if (type == typeof(Transform) && components.Count > 0)
				return transform;
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy)
				Host.Wake(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		public T GetComponentInParent<T>()
		{
			for (GameObject o = owner; o != null; o = o.parentObject)
			{
				T found = o.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Host.Walk(owner, o => { if (includeInactive || o.activeInHierarchy) found.AddRange(o.components.OfType<T>()); });
			return found.ToArray();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool m_Enabled = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (awoken && owner.activeInHierarchy)
					Host.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// The coroutine starts and runs its first step even when the GameObject is inactive,
			// unlike Unity, which refuses to start a coroutine on an inactive GameObject and logs
			// an error.
			Coroutine coroutine = new Coroutine(this, routine);
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in coroutines)
				coroutine.done = true;
			coroutines.Clear();
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal float until;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		/// <summary>
		/// A coroutine waiting on null is ready in every later RunCoroutines pass. That includes
		/// the pass in the same frame when it was started from Update, so code after its first
		/// yield null runs one frame earlier than in Unity, which resumes it on the next frame.
		/// </summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (waiting is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (waiting is WaitForSeconds) return Time.time >= until;
			if (waiting is Coroutine) return ((Coroutine)waiting).done;
			return true;
		}

		internal void Step()
		{
			while (!done)
			{
				bool more;
				try { more = stack.Peek().MoveNext(); }
				catch (Exception e) { Host.Log(e); done = true; break; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
						done = true;
					continue;
				}
				waiting = stack.Peek().Current;
				if (waiting is IEnumerator)
				{
					stack.Push((IEnumerator)waiting);
					continue;
				}
				if (waiting is WaitForSeconds)
					until = Time.time + ((WaitForSeconds)waiting).seconds;
				return;
			}
			owner.coroutines.Remove(this);
		}
	}
}
