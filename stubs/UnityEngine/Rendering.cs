// Stand-in for UnityEngine's camera, sprites, materials, sound, animation and particles: state only, nothing drawn or heard; animation clips set their members.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] private Matrix4x4 m_Projection = Matrix4x4.identity;

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public Matrix4x4 projectionMatrix { get { return m_Projection; } set { m_Projection = value; } }

		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			Vector3 p = transform.position;
			// The result is always worked out as if orthographic, from the transform position and
			// the full-screen aspect, ignoring projectionMatrix and rect. Unity uses the camera's
			// actual projection and viewport rect.
			return new Vector3(p.x + (viewport.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (viewport.y - 0.5f) * 2f * orthographicSize, p.z + viewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		private Material instance;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material material { get { return instance ?? (instance = new Material(null)); } set { instance = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public sealed class RenderTexture : Texture { }

	public sealed class Sprite : Object
	{
		/// <summary>Host only: a blank placeholder sprite named as the art would be.</summary>
		public Sprite(string name) { this.name = name; texture = new Texture2D(1, 1) { name = name }; }
		public Texture2D texture { get; private set; }
	}

	public class Shader : Object
	{
		/// <summary>Host only: a named placeholder shader.</summary>
		public Shader(string name) { this.name = name; }
	}

	public class Material : Object
	{
		private Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; private set; }

		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetInt(string name, int value) { properties[name] = (float)value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { return properties.TryGetValue(name, out object v) ? v as Texture : null; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Blit does nothing here, whereas Unity draws the source into the destination through the
		/// material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public class AudioSource : Behaviour
	{
		public void Play() { }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class Animation : Behaviour
	{
		[SerializeField] private AnimationClip m_Clip;
		private float startTime = -1f;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		/// <summary>Plays the clip from its start; the host samples it each frame after Update.</summary>
		public bool Play()
		{
			if (m_Clip == null)
				return false;
			startTime = Time.time;
			return true;
		}

		internal void Step()
		{
			if (startTime < 0f)
				return;
			float time = Time.time - startTime;
			if (time >= m_Clip.length)
			{
				time = m_Clip.length;
				startTime = -1f;
			}
			m_Clip.Sample(gameObject, time);
		}
	}

	public class AnimationClip : Object
	{
		private List<(string path, System.Type type, string property, AnimationCurve curve)> curves = new List<(string, System.Type, string, AnimationCurve)>();

		internal float length { get { return curves.Count == 0 ? 0f : curves.Max(c => c.curve.keys.Last().time); } }

		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add((relativePath, type, propertyName, curve));
		}

		/// <summary>Sets each curve's serialized field on the component of its type at its path.</summary>
		internal void Sample(GameObject root, float time)
		{
			foreach (var c in curves)
			{
				GameObject target = root;
				foreach (string part in c.path.Split('/', System.StringSplitOptions.RemoveEmptyEntries))
					target = target?.children.FirstOrDefault(o => o.name == part);
				Component component = target?.GetComponent(c.type);
				// The property name must be a field of the type that holds a float. Unity binds
				// serialized property paths such as "m_LocalPosition.x", which find no field here,
				// so such a curve is skipped.
				FieldInfo field = c.type.GetField(c.property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (component != null && field != null)
					field.SetValue(component, c.curve.Evaluate(time));
			}
		}
	}

	public class AnimationCurve
	{
		internal Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>Linear between keys, held before the first and after the last.</summary>
		internal float Evaluate(float time)
		{
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public struct Keyframe
	{
		internal float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class ParticleSystem : Component
	{
		/// <summary>Stand-in setting: how long one play lasts unless it loops.</summary>
		[SerializeField] public float duration = 1f;
		[SerializeField] public bool loop;
		private bool playing;
		private float startTime;

		public bool isPlaying { get { return playing && (loop || Time.time - startTime < duration); } }

		public void Play(bool withChildren = true)
		{
			playing = true;
			startTime = Time.time;
			if (withChildren)
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
					if (child != this)
						child.Play(false);
		}

		public void Stop(bool withChildren = true)
		{
			playing = false;
			if (withChildren)
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
					if (child != this)
						child.Stop(false);
		}
	}

	public class ParticleSystemRenderer : Renderer { }
}
