// Stand-in for the Unity engine's scene components and assets: Camera, Physics with box
// colliders, renderers, materials, textures, sprites, text assets, Resources, sound, animation
// and particles. Drawing, sound and animation only keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic = false;

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		private Vector3 ViewDirection(Vector3 screen)
		{
			float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((2f * screen.x / Screen.width - 1f) * tan * aspect, (2f * screen.y / Screen.height - 1f) * tan, 1f);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position, transform.rotation * ViewDirection(position));
		}

		/// <summary>The point at position.z in front of the camera under the screen point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * (ViewDirection(position) * position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		/// <summary>The screen point of a world point, z being its depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((v.x / v.z / (tan * aspect) + 1f) * Screen.width / 2f, (v.y / v.z / tan + 1f) * Screen.height / 2f, v.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>A box of size around center in its object's own axes (scale is left out).</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal bool Cast(Ray ray, out float distance)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - transform.position) - center;
			Vector3 d = inv * ray.direction;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float h = size[i] * 0.5f;
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < -h || o[i] > h) return false;
					continue;
				}
				float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0f) return false;
			distance = Math.Max(near, 0f);
			return true;
		}
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box collider of an active object on the masked layers.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (GameObject go in Engine.Live())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (BoxCollider box in go.GetComponents<BoxCollider>())
				{
					float d;
					if (!box.enabled || !box.Cast(ray, out d) || d > best) continue;
					best = d;
					found = true;
					hitInfo.collider = box;
					hitInfo.distance = d;
					hitInfo.point = ray.GetPoint(d);
				}
			}
			return found;
		}
	}

	public struct LayerMask
	{
		private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Block" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(string name) { this.name = name; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Light : Behaviour { }

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Resources
	{
		private static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Registers an asset the host built (a prefab or material) under its path.</summary>
		public static void Add(string path, Object asset) { registered[path] = asset; }

		/// <summary>
		/// Text assets are read from Assets/Resources/path.txt; sprites and sound clips are blank
		/// placeholders for files present there; anything else is what the host registered.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			if (registered.TryGetValue(path, out asset)) return asset as T;
			string file = Path.Combine(Application.dataPath, "Resources", path);
			if (typeof(T) == typeof(TextAsset))
			{
				if (!File.Exists(file + ".txt")) return null;
				return new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) } as T;
			}
			if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip)) return null;
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir) || !Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Any(f => !f.EndsWith(".txt"))) return null;
			Object placeholder = (Object)Activator.CreateInstance(typeof(T), true);
			placeholder.name = Path.GetFileName(path);
			return (T)placeholder;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>Each clip started, "BGM name" for a looping clip and "SE name" for the rest; the host reads and clears it.</summary>
		public static List<string> started = new List<string>();

		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null) return;
			isPlaying = true;
			started.Add((loop ? "BGM " : "SE ") + clip.name);
		}

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) started.Add("SE " + clip.name);
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		public string state { get; private set; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void Play(string stateName) { state = stateName; }
	}

	public class StateMachineBehaviour
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Scene loading goes through Application.LoadLevel; the scripts only name this namespace.</summary>
	public static class SceneManager { }
}
