// Stand-in for the engine's object model (Object, Component, Behaviour, MonoBehaviour, GameObject,
// Transform): a scene of game objects with components, messages by name and a transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string s_name = "";

		public string name {
			get { Component c = this as Component; return c != null && (object)c.go != null ? c.go.name : s_name; }
			set { Component c = this as Component; if (c != null && (object)c.go != null) { c.go.name = value; } else { s_name = value; } }
		}

		internal virtual bool IsAlive() { return !destroyed; }

		static bool Alive(Object o) { return (object)o != null && o.IsAlive(); }

		public static implicit operator bool(Object exists) { return Alive(exists); }

		public static bool operator ==(Object x, Object y) {
			bool b_x = Alive(x), b_y = Alive(y);
			if (!b_x || !b_y) {
				return b_x == b_y;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Host.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		/// <summary>
		/// Does nothing here, unlike Unity, which keeps the target alive through a level load
		/// instead of destroying it with the old scene.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) { return Host.Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Host.Clone(original, true, position, rotation);
		}

		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Host.LiveObjects()) {
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c)) {
						return c;
					}
				}
			}
			return null;
		}

		public override string ToString() { return name; }
	}

	public class Component : Object {
		internal GameObject go;
		internal bool awoken;
		internal bool started;

		internal override bool IsAlive() { return !destroyed && (object)go != null && go.IsAlive(); }

		public Transform transform { get { return go.transform; } }
		public GameObject gameObject { get { return go; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public bool CompareTag(string tag) { return go.tag == tag; }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		internal virtual bool Enabled { get { return true; } }
	}

	public class Behaviour : Component {
		bool b_enabled = true;

		public bool enabled {
			get { return b_enabled; }
			set {
				if (b_enabled == value) {
					return;
				}
				Host.ChangeActivity(new List<Component> { this }, delegate { b_enabled = value; });
			}
		}

		internal override bool Enabled { get { return b_enabled; } }
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Host.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }

		public void StartCoroutine(IEnumerator routine) { Host.StartRoutine(this, routine); }

		public void StartCoroutine(string methodName) {
			IEnumerator routine = Host.Call(this, methodName, null) as IEnumerator;
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			}
		}
	}

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool prefab;
		Transform tr;
		string s_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			Host.Register(this);
		}

		internal bool activeInHierarchy {
			get { return activeSelf && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); }
		}

		public bool active {
			get { return activeSelf; }
			set { SetActive(value); }
		}

		public string tag { get { return s_tag; } set { s_tag = value; } }
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value) {
			if (activeSelf == value) {
				return;
			}
			Host.ChangeActivity(Host.Subtree(this), delegate { activeSelf = value; });
		}

		public void SetActiveRecursively(bool state) {
			List<Component> l_comps = Host.Subtree(this);
			Host.ChangeActivity(l_comps, delegate {
				foreach (Component c in l_comps) {
					c.go.activeSelf = state;
				}
			});
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(req.m_Type0) == null) {
					AddComponent(req.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Host.Added(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!Host.Send(new List<Component>(components), methodName, value) && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName) {
			if (!Host.Send(Host.Subtree(this), methodName, null)) {
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// Compares the whole name against each object the host lists as live and returns the first
		/// match. Unlike Unity's Find, a name containing '/' is not followed as a hierarchy path.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Host.LiveObjects()) {
				if (go.name == name) {
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// A tag that no object carries gives an empty array. Unlike Unity, this stub never throws
		/// for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> l_found = new List<GameObject>();
			foreach (GameObject go in Host.LiveObjects()) {
				if (go.tag == tag) {
					l_found.Add(go);
				}
			}
			return l_found.ToArray();
		}
	}

	public class Transform : Component {
		internal Transform parentTr;
		internal List<Transform> children = new List<Transform>();
		Vector3 v_localPosition = Vector3.zero;
		Quaternion q_localRotation = Quaternion.identity;
		Vector3 v_localScale = Vector3.one;

		public Transform parent {
			get { return parentTr; }
			set {
				Vector3 v_pos = position;
				Quaternion q_rot = rotation;
				Vector3 v_scale = lossyScale;
				Host.ChangeActivity(Host.Subtree(go), delegate {
					if (parentTr != null) {
						parentTr.children.Remove(this);
					}
					parentTr = value;
					if (value != null) {
						value.children.Add(this);
					}
				});
				position = v_pos;
				rotation = q_rot;
				Vector3 v_parentScale = value != null ? value.lossyScale : Vector3.one;
				v_localScale = new Vector3(Div(v_scale.x, v_parentScale.x), Div(v_scale.y, v_parentScale.y), Div(v_scale.z, v_parentScale.z));
			}
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 localPosition { get { return v_localPosition; } set { v_localPosition = value; } }
		public Quaternion localRotation { get { return q_localRotation; } set { q_localRotation = value; } }
		public Vector3 localScale { get { return v_localScale; } set { v_localScale = value; } }

		public Vector3 localEulerAngles {
			get { return q_localRotation.eulerAngles; }
			set { q_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentTr == null ? v_localScale : Vector3.Scale(parentTr.lossyScale, v_localScale); }
		}

		public Vector3 position {
			get { return parentTr == null ? v_localPosition : parentTr.TransformPoint(v_localPosition); }
			set { v_localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTr == null ? q_localRotation : parentTr.rotation * q_localRotation; }
			set { q_localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 v_local = v_localPosition + q_localRotation * Vector3.Scale(v_localScale, point);
			return parentTr == null ? v_local : parentTr.TransformPoint(v_local);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 v_inParent = parentTr == null ? point : parentTr.InverseTransformPoint(point);
			Vector3 v_p = Quaternion.Inverse(q_localRotation) * (v_inParent - v_localPosition);
			return new Vector3(Div(v_p.x, v_localScale.x), Div(v_p.y, v_localScale.y), Div(v_p.z, v_localScale.z));
		}

		/// <summary>
		/// Looks only at direct children and compares whole names, and no match gives null. In
		/// Unity the name may be a slash-separated path down the hierarchy.
		/// </summary>
		public Transform FindChild(string name) {
			foreach (Transform t in children) {
				if (t.go.name == name) {
					return t;
				}
			}
			return null;
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 v_dir = worldPosition - position;
			if (v_dir != Vector3.zero) {
				rotation = Quaternion.LookRotation(v_dir);
			}
		}
	}
}
