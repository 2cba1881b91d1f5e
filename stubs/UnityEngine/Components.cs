// Stand-in for the engine's built-in components and assets (renderers, colliders, audio, particles,
// camera, materials, text assets): they keep what is set on them; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {

	public class TextAsset : Object {
		string s_text;

		public TextAsset(string text) { s_text = text; }

		public string text { get { return s_text; } }
	}

	public class Texture2D : Object { }

	public class Material : Object {
		Dictionary<string, Color> d_colors = new Dictionary<string, Color>();
		Dictionary<string, float> d_floats = new Dictionary<string, float>();
		Dictionary<string, Vector2> d_offsets = new Dictionary<string, Vector2>();

		public Material() { }

		public Material(Material source) {
			name = source.name;
			d_colors = new Dictionary<string, Color>(source.d_colors);
			d_floats = new Dictionary<string, float>(source.d_floats);
			d_offsets = new Dictionary<string, Vector2>(source.d_offsets);
		}

		public Vector2 mainTextureOffset {
			get { Vector2 v; return d_offsets.TryGetValue("_MainTex", out v) ? v : Vector2.zero; }
			set { d_offsets["_MainTex"] = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string propertyName, Color color) { d_colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return d_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { d_offsets[propertyName] = offset; }
		public void SetFloat(string propertyName, float value) { d_floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return d_floats.TryGetValue(propertyName, out f) ? f : 0; }
	}

	public class Renderer : Component {
		bool b_enabled = true;
		Material mat_shared;
		bool b_own;

		public bool enabled { get { return b_enabled; } set { b_enabled = value; } }

		// The first read gives the renderer its own copy of the shared material.
		public Material material {
			get {
				if (!b_own) {
					mat_shared = mat_shared != null ? new Material(mat_shared) : new Material();
					b_own = true;
				}
				return mat_shared;
			}
			set { mat_shared = value; b_own = value != null; }
		}

		Material[] a_materials;

		// Set materials become the renderer's own copies; unset, the one material.
		public Material[] materials {
			get { return a_materials ?? new Material[] { material }; }
			set { a_materials = System.Array.ConvertAll(value, m => new Material(m)); material = a_materials[0]; }
		}

		/// <summary>
		/// A box centred on the transform with the lossy scale as its size, so no mesh is involved;
		/// Unity's Renderer.bounds is the world-space box around the rendered mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public sealed class LineRenderer : Renderer {
		public List<Vector3> positions = new List<Vector3>();

		public void SetVertexCount(int count) {
			while (positions.Count < count) {
				positions.Add(Vector3.zero);
			}
			if (positions.Count > count) {
				positions.RemoveRange(count, positions.Count - count);
			}
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Collider : Component {
		bool b_enabled = true;
		public bool isTrigger;

		public bool enabled { get { return b_enabled; } set { b_enabled = value; } }

		/// <summary>
		/// A zero-size box at the transform's position; Unity gives the world-space box around the
		/// collider's real shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	/// <summary>An axis-aligned box: center and size scaled and moved with the transform, rotation ignored.</summary>
	public sealed class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Vector3 v_scale = transform.lossyScale;
				Vector3 v_size = Vector3.Scale(v_scale, size);
				return new Bounds(transform.position + Vector3.Scale(v_scale, center),
					new Vector3(Mathf.Abs(v_size.x), Mathf.Abs(v_size.y), Mathf.Abs(v_size.z)));
			}
		}
	}

	public sealed class Rigidbody : Component {
		/// <summary>
		/// The transform moves at once; in Unity the move takes effect in the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public sealed class AudioClip : Object {
		float f_length;

		public float length { get { return f_length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.f_length = (float)lengthSamples / frequency;
			return clip;
		}
	}

	/// <summary>Plays nothing; isPlaying stays true for the clip's length unless it loops; volume is kept within 0 to 1.</summary>
	public sealed class AudioSource : Behaviour {
		AudioClip ac_clip;
		bool b_playing;
		float f_started;
		float f_playedBefore;
		public bool loop;
		float f_volume = 1;
		public float pitch = 1;
		public float minDistance = 1;
		public float maxDistance = 500;

		public AudioClip clip { get { return ac_clip; } set { ac_clip = value; } }
		public float volume { get { return f_volume; } set { f_volume = Mathf.Clamp01(value); } }

		public bool isPlaying {
			get {
				if (!b_playing || ac_clip == null) {
					return false;
				}
				// Pitch is not taken into account, so the clip always lasts its plain length; in
				// Unity a higher pitch makes it end sooner.
				return loop || f_playedBefore + Time.time - f_started < ac_clip.length;
			}
		}

		public void Play() {
			if (!b_playing) {
				f_playedBefore = isPlaying ? f_playedBefore : 0;
			}
			b_playing = true;
			f_started = Time.time;
		}

		public void Pause() {
			if (isPlaying) {
				f_playedBefore += Time.time - f_started;
			}
			b_playing = false;
		}

		public void Stop() {
			b_playing = false;
			f_playedBefore = 0;
		}
	}

	public sealed class ParticleSystem : Component {
		bool b_playing;
		bool b_emission = true;

		public bool isPlaying { get { return b_playing; } }
		public bool enableEmission { get { return b_emission; } set { b_emission = value; } }

		public void Play() { b_playing = true; }
		/// <summary>
		/// The argument is ignored and child systems are not touched; Unity also plays the children
		/// when it is true.
		/// </summary>
		public void Play(bool withChildren) { b_playing = true; }
		public void Stop() { b_playing = false; }
		public void Stop(bool withChildren) { b_playing = false; }
	}

	/// <summary>Orthographic, looking along its transform's forward, on a fixed screen.</summary>
	public sealed class Camera : Behaviour {
		public float orthographicSize = 5;

		public static Camera main {
			get {
				Camera first = null;
				foreach (GameObject go in Host.LiveObjects()) {
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) {
						if (go.tag == "MainCamera") {
							return cam;
						}
						// With no enabled camera tagged MainCamera, this falls back to the first
						// enabled camera; Unity's Camera.main returns null then.
						first = first ?? cam;
					}
				}
				return first;
			}
		}

		float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Quaternion q = transform.rotation;
			return transform.position
				+ q * Vector3.right * ((position.x - Screen.width * 0.5f) * UnitsPerPixel)
				+ q * Vector3.up * ((position.y - Screen.height * 0.5f) * UnitsPerPixel)
				+ q * Vector3.forward * position.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v_local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(v_local.x / UnitsPerPixel + Screen.width * 0.5f, v_local.y / UnitsPerPixel + Screen.height * 0.5f, v_local.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
		}
	}
}
