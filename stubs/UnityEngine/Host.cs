// Stand-in for the engine's host: the frame loop, messages, copies, scenes, input and a print of the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene;
		private static List<Action> later = new List<Action>();
		private static Dictionary<Type, int> orders = new Dictionary<Type, int>();
		/// <summary>Exceptions that scripts threw; like the engine, the host logs them and goes on.</summary>
		public static List<Exception> exceptions = new List<Exception>();
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static HashSet<int> keysDown = new HashSet<int>(), nextKeys = new HashSet<int>();
		internal static bool touched, nextTouch;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void AddPrefab(GameObject prefab)
		{
			objects.Remove(prefab);
			prefab.asset = true;
			prefabs[prefab.name] = prefab;
		}

		/// <summary>Activates the roots together, then wakes them, as a scene load does.</summary>
		public static void ActivateAll(params GameObject[] roots)
		{
			foreach (GameObject root in roots)
				root.active = true;
			foreach (GameObject root in roots)
				Walk(root, o => { if (o.activeInHierarchy) foreach (Component c in o.components.ToArray()) Wake(c); });
		}

		/// <summary>Runs an action at the start of the next frame (for the service stand-ins).</summary>
		public static void Later(Action action) { later.Add(action); }

		public static void Tap() { nextTouch = true; }
		public static void PressKey(KeyCode key) { nextKeys.Add((int)key); }

		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds - 0.0001f; t += 1f / 60f)
				Frame();
		}

		public static void Frame(float dt = 1f / 60f)
		{
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			touched = nextTouch;
			nextTouch = false;
			keysDown = nextKeys;
			nextKeys = new HashSet<int>();
			List<Action> now = later;
			later = new List<Action>();
			foreach (Action action in now)
				action();
			// A load asked for outside a frame (while the host built a scene) happens before any Start.
			LoadPendingScene();

			List<MonoBehaviour> waiting;
			while ((waiting = Live().Where(b => !b.started).ToList()).Count > 0)
				foreach (MonoBehaviour b in waiting.OrderBy(Order))
					if (!b.started && b.isActiveAndEnabled)
					{
						b.started = true;
						Send(b, "Start");
					}

			// Physics advances once per rendered frame by that frame's scaled delta. Unity instead
			// steps 2D physics in fixed timesteps alongside FixedUpdate, and this host never sends
			// FixedUpdate.
			Physics2D.Step(Time.deltaTime);
			Call("Update");
			foreach (Animation animation in Object.FindObjectsOfType<Animation>().Where(a => a.enabled))
				animation.Step();
			RunCoroutines(false);
			Call("LateUpdate");
			foreach (Camera camera in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
				foreach (MonoBehaviour b in camera.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
					Send(b, "OnRenderImage", null, null);
			RunCoroutines(true);

			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			LoadPendingScene();
		}

		private static void LoadPendingScene()
		{
			if (pendingScene == null)
				return;
			string scene = pendingScene;
			pendingScene = null;
			foreach (GameObject o in objects.Where(o => o.parentObject == null && !o.keep).ToList())
				DestroyNow(o);
			scenes[scene]();
		}

		private static int Order(MonoBehaviour b)
		{
			if (!orders.TryGetValue(b.GetType(), out int order))
			{
				DefaultExecutionOrder attribute = (DefaultExecutionOrder)b.GetType().GetCustomAttribute(typeof(DefaultExecutionOrder), true);
				orders[b.GetType()] = order = attribute == null ? 0 : attribute.order;
			}
			return order;
		}

		private static List<MonoBehaviour> Live()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).OrderBy(Order).ToList();
		}

		private static void Call(string message)
		{
			foreach (MonoBehaviour b in Live())
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Send(b, message);
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (GameObject o in objects.Where(o => o.activeInHierarchy).ToList())
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
					foreach (Coroutine c in b.coroutines.ToList())
						if (c.Ready(endOfFrame) && !b.destroyed && o.activeInHierarchy)
							c.Step();
		}

		internal static void Send(Component target, string message, params object[] args)
		{
			if (!(target is MonoBehaviour) || target.destroyed)
				return;
			Type type = target.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
				methods[(type, message)] = method;
			}
			if (method == null)
				return;
			try
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator)
					((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException);
			}
		}

		internal static void Log(Exception e)
		{
			exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		internal static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.destroyed || !c.gameObject.activeInHierarchy)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.destroyed && c.gameObject.activeInHierarchy)
				Send(b, "OnEnable");
		}

		internal static void Activate(GameObject o)
		{
			if (o.active)
				return;
			o.active = true;
			if (o.activeInHierarchy)
				Walk(o, x => { if (x.activeInHierarchy) foreach (Component c in x.components.ToArray()) Wake(c); });
		}

		internal static void Deactivate(GameObject o)
		{
			if (!o.active)
				return;
			List<GameObject> turningOff = new List<GameObject>();
			Walk(o, x => { if (x.activeInHierarchy) turningOff.Add(x); });
			o.active = false;
			foreach (GameObject x in turningOff)
				foreach (MonoBehaviour b in x.components.OfType<MonoBehaviour>())
				{
					b.StopAllCoroutines();
					if (b.awoken && b.enabled)
						Send(b, "OnDisable");
				}
		}

		internal static void Walk(GameObject root, Action<GameObject> visit)
		{
			visit(root);
			foreach (GameObject child in root.children.ToList())
				Walk(child, visit);
		}

		internal static GameObject GameObjectOf(Object o)
		{
			return o as GameObject ?? ((Component)o).gameObject;
		}

		internal static void DestroyNow(Object target)
		{
			if (target == null)
				return;
			if (target is Component)
			{
				Component c = (Component)target;
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
				{
					if (((MonoBehaviour)c).enabled && c.gameObject.activeInHierarchy)
						Send(c, "OnDisable");
					Send(c, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject o = target as GameObject;
			if (o == null)
			{
				target.destroyed = true;
				return;
			}
			if (o.parentObject != null)
				o.parentObject.children.Remove(o);
			List<GameObject> all = new List<GameObject>();
			Walk(o, all.Add);
			foreach (GameObject x in all)
				foreach (MonoBehaviour b in x.components.OfType<MonoBehaviour>().Where(b => b.awoken))
				{
					if (b.enabled && x.activeInHierarchy)
						Send(b, "OnDisable");
					Send(b, "OnDestroy");
				}
			foreach (GameObject x in all)
			{
				x.destroyed = true;
				foreach (Component c in x.components)
					c.destroyed = true;
				objects.Remove(x);
			}
		}

		internal static Component MakeRect(GameObject o)
		{
			Transform old = o.transform;
			RectTransform rect = new RectTransform();
			rect.gameObject = o;
			rect.m_LocalPosition = old.m_LocalPosition;
			rect.m_LocalEulerAngles = old.m_LocalEulerAngles;
			rect.m_LocalScale = old.m_LocalScale;
			o.components[0] = rect;
			return rect;
		}

		/// <summary>Instantiate: copies the object's tree and its serialized fields, pointing into the copy.</summary>
		internal static T Copy<T>(T original) where T : Object
		{
			GameObject root = GameObjectOf(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(root, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component)
					for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized)
								field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
			copy.name = root.name + "(Clone)";
			copy.active = false;
			if (root.active)
				Activate(copy);
			return (T)map[original];
		}

		private static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			copy.active = parent == null || source.active;
			if (source.transform is RectTransform)
				MakeRect(copy);
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			if (parent != null)
			{
				copy.parentObject = parent;
				parent.children.Add(copy);
			}
			foreach (GameObject child in source.children)
				CopyTree(child, copy, map);
			return copy;
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object && map.TryGetValue((Object)value, out Object mapped))
				return mapped;
			if (value is Array)
			{
				Array array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			return value;
		}

		/// <summary>Clicks the visible button of that object name, the topmost where several are; false when there is none.</summary>
		public static bool Click(string name)
		{
			Button button = objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Button>())
				.LastOrDefault(b => b != null && b.enabled && b.interactable && Clickable(b.gameObject));
			if (button == null)
				return false;
			try { button.onClick.Invoke(); }
			catch (Exception e) { Log(e); }
			return true;
		}

		public static bool PointerDown(string name) { return Point(name, true); }
		public static bool PointerUp(string name) { return Point(name, false); }

		private static bool Point(string name, bool down)
		{
			GameObject target = objects.LastOrDefault(o => o.name == name && o.activeInHierarchy && Clickable(o));
			if (target == null)
				return false;
			// Like the event system, the press goes to the nearest object up the hierarchy that handles it.
			while (target.parentObject != null && !target.components.Any(c => down ? c is IPointerDownHandler : c is IPointerUpHandler))
				target = target.parentObject;
			foreach (Component c in target.components.ToList())
			{
				if (down && c is IPointerDownHandler)
					((IPointerDownHandler)c).OnPointerDown(new PointerEventData());
				if (!down && c is IPointerUpHandler)
					((IPointerUpHandler)c).OnPointerUp(new PointerEventData());
			}
			return true;
		}

		private static bool Clickable(GameObject o)
		{
			for (GameObject x = o; x != null; x = x.parentObject)
			{
				CanvasGroup group = x.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && (group.alpha <= 0f || !group.interactable || !group.blocksRaycasts))
					return false;
			}
			return true;
		}

		private static bool Visible(GameObject o)
		{
			for (GameObject x = o; x != null; x = x.parentObject)
			{
				CanvasGroup group = x.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && group.alpha <= 0f)
					return false;
			}
			return true;
		}

		/// <summary>What the camera and the visible canvases show: sprites with positions, texts, buttons.</summary>
		public static string Show()
		{
			StringBuilder s = new StringBuilder();
			Camera camera = Object.FindObjectOfType<Camera>();
			if (camera != null)
			{
				Vector3 p = camera.transform.position;
				float h = camera.orthographicSize, w = h * camera.aspect;
				s.AppendFormat("camera ({0:0.0}, {1:0.0}) size {2:0.00}{3}{4} background {5}\n", p.x, p.y, h,
					camera.projectionMatrix.m00 < 0f ? " mirrored" : "", camera.projectionMatrix.m11 < 0f ? " upside-down" : "", camera.backgroundColor);
				s.Append("sprites:");
				foreach (SpriteRenderer r in Object.FindObjectsOfType<SpriteRenderer>())
				{
					Vector3 q = r.transform.position;
					if (r.enabled && r.sprite != null && r.color.a > 0.01f && Mathf.Abs(q.x - p.x) < w + 1f && Mathf.Abs(q.y - p.y) < h + 1f)
						s.AppendFormat(" {0}({1:0.0}, {2:0.0})", r.sprite.name, q.x, q.y);
				}
				s.Append('\n');
			}
			foreach (CanvasGroup page in Object.FindObjectsOfType<CanvasGroup>())
			{
				if (!Visible(page.gameObject))
					continue;
				StringBuilder line = new StringBuilder();
				ShowPage(page.gameObject, page.gameObject, line);
				if (line.Length > 0)
					s.AppendFormat("{0}:{1}\n", page.name, line);
			}
			return s.ToString();
		}

		private static void ShowPage(GameObject page, GameObject o, StringBuilder line)
		{
			if (!o.activeInHierarchy || (o != page && o.GetComponent<CanvasGroup>() != null))
				return;
			Text text = o.GetComponent<Text>();
			Image image = o.GetComponent<Image>();
			if (o.GetComponent<Button>() != null)
				line.AppendFormat(" [{0}]", o.name);
			if (text != null && text.enabled && text.color.a > 0f && !string.IsNullOrEmpty(text.text))
				line.AppendFormat(" \"{0}\"", text.text);
			if (image != null && image.enabled && image.sprite != null && image.color.a > 0f)
				line.AppendFormat(" <{0}>", image.sprite.name);
			foreach (GameObject child in o.children)
				ShowPage(page, child, line);
		}
	}
}
