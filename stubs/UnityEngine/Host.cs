// Stand-in for the engine's player loop, and the host API through which a console program or a test
// plays the engine's part: build a scene, mark prefabs, step frames, press input, reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Host {
		class Routine {
			public MonoBehaviour mb;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public float f_waitUntil;
		}

		class Pending {
			public MonoBehaviour mb;
			public string s_method;
			public float f_at;
			public float f_repeat;
		}

		static List<GameObject> l_objects = new List<GameObject>();
		static List<GameObject> l_toAwake = new List<GameObject>();
		static List<Routine> l_routines = new List<Routine>();
		static List<Pending> l_invokes = new List<Pending>();
		static List<KeyValuePair<Object, float>> l_destroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<long, bool> d_contacts = new Dictionary<long, bool>();
		static Dictionary<Collider, int> d_colliderIds = new Dictionary<Collider, int>();
		static Dictionary<string, MethodInfo> d_methods = new Dictionary<string, MethodInfo>();
		static int i_suspend;
		internal static List<string> l_buttons = new List<string>();

		/// <summary>Achievements reported through Social.ReportProgress, in order.</summary>
		public static List<KeyValuePair<string, double>> Reported = new List<KeyValuePair<string, double>>();
		/// <summary>Debug.LogError messages and exceptions thrown by scripts, in order.</summary>
		public static List<string> Errors = new List<string>();
		/// <summary>The last level asked for through Application.LoadLevel/LoadLevelAsync, by name or index.</summary>
		public static string LevelRequested;
		public static int LevelIndexRequested = -1;
		public static bool QuitRequested;
		/// <summary>Raised by Reset, so stand-ins with static state can clear it.</summary>
		public static event Action OnReset;

		/// <summary>Ends the scene; keepPlayerPrefs keeps the saved game, as a scene change does.</summary>
		public static void Reset(bool keepPlayerPrefs = false) {
			foreach (GameObject go in new List<GameObject>(l_objects)) {
				if ((object)go.transform.parentTr == null) {
					DestroyNow(go);
				}
			}
			l_objects.Clear();
			l_toAwake.Clear();
			l_routines.Clear();
			l_invokes.Clear();
			l_destroys.Clear();
			d_contacts.Clear();
			d_colliderIds.Clear();
			l_buttons.Clear();
			i_suspend = 0;
			Time.Reset();
			Input.Reset();
			if (!keepPlayerPrefs) {
				PlayerPrefs.DeleteAll();
			}
			Reported.Clear();
			Errors.Clear();
			LevelRequested = null;
			LevelIndexRequested = -1;
			QuitRequested = false;
			if (OnReset != null) {
				OnReset();
			}
		}

		/// <summary>Objects made inside build get Awake/OnEnable only when it returns, as a loaded scene.</summary>
		public static void Build(Action build) {
			i_suspend++;
			try {
				build();
			}
			finally {
				Resume();
			}
		}

		public static void MakePrefab(GameObject go) {
			foreach (Component c in Subtree(go)) {
				c.go.prefab = true;
			}
		}

		public static void SetPointer(Vector3 screen) { Input.v_mouse = screen; }

		public static void SetMouseButton(bool down) {
			if (down != Input.b_held) {
				Input.b_held = down;
				Input.b_down = down;
				Input.b_up = !down;
			}
		}

		public static void SetKey(KeyCode key, bool down) {
			if (down) {
				Input.keys.Add(key);
			}
			else {
				Input.keys.Remove(key);
			}
		}

		public static void PressButton(string text) { l_buttons.Add(text); }

		/// <summary>One frame: time, triggers, Start, Update, coroutines, invokes, OnGUI, then destroys.</summary>
		public static void Step(float seconds) {
			// Only the steps named above run: no FixedUpdate or LateUpdate is ever called, unlike
			// Unity's frame.
			Time.Advance(seconds);
			Triggers();
			List<Component> l_live = LiveComponents();
			foreach (Component c in l_live) {
				if (!c.started && IsLive(c)) {
					c.started = true;
					Call(c, "Start", null);
				}
			}
			foreach (Component c in LiveComponents()) {
				if (c.started && IsLive(c)) {
					Call(c, "Update", null);
				}
			}
			RunRoutines();
			RunInvokes();
			// OnGUI is called once per Step; Unity calls it several times a frame, once for each
			// GUI event such as layout and repaint.
			foreach (Component c in LiveComponents()) {
				if (IsLive(c)) {
					Call(c, "OnGUI", null);
				}
			}
			l_buttons.Clear();
			foreach (KeyValuePair<Object, float> kv in new List<KeyValuePair<Object, float>>(l_destroys)) {
				if (kv.Value <= Time.time) {
					l_destroys.Remove(kv);
					DestroyNow(kv.Key);
				}
			}
			Input.b_down = false;
			Input.b_up = false;
		}

		internal static IEnumerable<GameObject> LiveObjects() {
			foreach (GameObject go in new List<GameObject>(l_objects)) {
				if (!go.destroyed && !go.prefab && go.activeInHierarchy) {
					yield return go;
				}
			}
		}

		static List<Component> LiveComponents() {
			List<Component> l_comps = new List<Component>();
			foreach (GameObject go in LiveObjects()) {
				l_comps.AddRange(go.components);
			}
			return l_comps;
		}

		static bool IsLive(Component c) {
			return c.awoken && c.IsAlive() && !c.go.prefab && c.go.activeInHierarchy && c.Enabled;
		}

		internal static List<Component> Subtree(GameObject go) {
			List<Component> l_comps = new List<Component>(go.components);
			foreach (Transform t in go.transform.children) {
				l_comps.AddRange(Subtree(t.go));
			}
			return l_comps;
		}

		internal static void Register(GameObject go) { l_objects.Add(go); }

		internal static void Added(Component c) {
			if (i_suspend > 0) {
				if (!l_toAwake.Contains(c.go)) {
					l_toAwake.Add(c.go);
				}
				return;
			}
			ChangeActivity(new List<Component> { c }, null);
		}

		static void Resume() {
			if (--i_suspend > 0) {
				return;
			}
			List<GameObject> l_gos = new List<GameObject>(l_toAwake);
			l_toAwake.Clear();
			foreach (GameObject go in l_gos) {
				ChangeActivity(new List<Component>(go.components), null);
			}
		}

		/// <summary>Runs change, then gives Awake, OnEnable and OnDisable to the components it woke or put to sleep.</summary>
		internal static void ChangeActivity(List<Component> l_comps, Action change) {
			if (i_suspend > 0) {
				if (change != null) {
					change();
				}
				return;
			}
			bool[] a_before = new bool[l_comps.Count];
			for (int i = 0; i < l_comps.Count; i++) {
				a_before[i] = IsLive(l_comps[i]);
			}
			if (change != null) {
				change();
			}
			for (int i = 0; i < l_comps.Count; i++) {
				Component c = l_comps[i];
				if (!c.IsAlive() || c.go.prefab) {
					continue;
				}
				if (!c.awoken && c.go.activeInHierarchy) {
					c.awoken = true;
					Call(c, "Awake", null);
				}
				bool b_now = IsLive(c);
				if (a_before[i] && !b_now) {
					Call(c, "OnDisable", null);
					if (!c.go.activeInHierarchy) {
						l_routines.RemoveAll(r => r.mb == c);
					}
				}
				else if (!a_before[i] && b_now) {
					Call(c, "OnEnable", null);
				}
			}
		}

		static MethodInfo FindMethod(Type type, string s_name) {
			string s_key = type.FullName + ":" + s_name;
			MethodInfo m;
			if (d_methods.TryGetValue(s_key, out m)) {
				return m;
			}
			for (Type t = type; t != null && m == null; t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (mi.Name == s_name && mi.GetParameters().Length <= 1) {
						m = mi;
						break;
					}
				}
			}
			d_methods[s_key] = m;
			return m;
		}

		/// <summary>Calls a method by name; a returned IEnumerator runs as a coroutine. Exceptions are logged.</summary>
		internal static object Call(Component c, string s_name, object value) {
			MethodInfo m = FindMethod(c.GetType(), s_name);
			if (m == null) {
				return null;
			}
			object result = null;
			try {
				ParameterInfo[] a_params = m.GetParameters();
				object arg = value;
				if (a_params.Length == 1 && arg == null && a_params[0].ParameterType.IsValueType) {
					arg = Activator.CreateInstance(a_params[0].ParameterType);
				}
				result = m.Invoke(c, a_params.Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e) {
				Debug.LogError(c.GetType().Name + "." + s_name + ": " + e.InnerException);
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour) {
				StartRoutine((MonoBehaviour)c, routine);
			}
			return result;
		}

		internal static bool Send(List<Component> l_comps, string s_name, object value) {
			bool b_found = false;
			foreach (Component c in l_comps) {
				if (c.IsAlive() && !c.go.prefab && FindMethod(c.GetType(), s_name) != null) {
					b_found = true;
					Call(c, s_name, value);
				}
			}
			return b_found;
		}

		internal static void StartRoutine(MonoBehaviour mb, IEnumerator routine) {
			Routine r = new Routine();
			r.mb = mb;
			r.stack.Push(routine);
			if (Advance(r)) {
				l_routines.Add(r);
			}
		}

		// Runs a coroutine to its next yield; false once it has finished.
		static bool Advance(Routine r) {
			while (r.stack.Count > 0) {
				IEnumerator e = r.stack.Peek();
				bool b_more;
				try {
					b_more = e.MoveNext();
				}
				catch (Exception ex) {
					Debug.LogError(r.mb.GetType().Name + " coroutine: " + ex);
					return false;
				}
				if (!b_more) {
					r.stack.Pop();
					continue;
				}
				// Only WaitForSeconds and a nested IEnumerator are understood; anything else
				// yielded, including null, resumes on the next Step, whereas Unity gives other
				// yield instructions their own timing.
				WaitForSeconds wait = e.Current as WaitForSeconds;
				if (wait != null) {
					r.f_waitUntil = Time.time + wait.f_seconds;
				}
				else if (e.Current is IEnumerator) {
					r.stack.Push((IEnumerator)e.Current);
					continue;
				}
				return true;
			}
			return false;
		}

		static void RunRoutines() {
			foreach (Routine r in new List<Routine>(l_routines)) {
				if (!l_routines.Contains(r)) {
					continue;
				}
				if (!r.mb.IsAlive() || !r.mb.go.activeInHierarchy) {
					l_routines.Remove(r);
					continue;
				}
				if (Time.time >= r.f_waitUntil && !Advance(r)) {
					l_routines.Remove(r);
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string s_method, float f_time, float f_repeat) {
			Pending p = new Pending();
			p.mb = mb;
			p.s_method = s_method;
			p.f_at = Time.time + f_time;
			p.f_repeat = f_repeat;
			l_invokes.Add(p);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string s_method) {
			l_invokes.RemoveAll(p => p.mb == mb && p.s_method == s_method);
		}

		static void RunInvokes() {
			foreach (Pending p in new List<Pending>(l_invokes)) {
				if (!l_invokes.Contains(p)) {
					continue;
				}
				if (!p.mb.IsAlive()) {
					l_invokes.Remove(p);
					continue;
				}
				if (Time.time < p.f_at || !p.mb.go.activeInHierarchy) {
					continue;
				}
				if (p.f_repeat > 0) {
					p.f_at += p.f_repeat;
				}
				else {
					l_invokes.Remove(p);
				}
				Call(p.mb, p.s_method, null);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t) {
			if ((object)obj != null) {
				l_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}

		internal static void DestroyNow(Object obj) {
			if ((object)obj == null || obj.destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			List<Component> l_comps = go != null ? Subtree(go) : new List<Component> { (Component)obj };
			foreach (Component c in l_comps) {
				if (IsLive(c)) {
					Call(c, "OnDisable", null);
				}
			}
			foreach (Component c in l_comps) {
				if (c.awoken && !c.go.prefab) {
					Call(c, "OnDestroy", null);
				}
				c.destroyed = true;
			}
			if (go == null) {
				((Component)obj).go.components.Remove((Component)obj);
				return;
			}
			foreach (Component c in l_comps) {
				if (c is Transform) {
					c.go.destroyed = true;
					l_objects.Remove(c.go);
				}
			}
			if (go.transform.parentTr != null) {
				go.transform.parentTr.children.Remove(go.transform);
			}
		}

		internal static Object Clone(Object original, bool b_place, Vector3 position, Quaternion rotation) {
			GameObject go_src = original as GameObject ?? ((Component)original).go;
			Dictionary<object, object> d_map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			i_suspend++;
			GameObject go_copy;
			try {
				go_copy = CloneTree(go_src, d_map);
				foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(d_map)) {
					if (kv.Key is Component && !(kv.Key is Transform)) {
						CopyFields(kv.Key, kv.Value, kv.Key.GetType(), d_map);
					}
				}
				go_copy.name = go_src.name + "(Clone)";
				go_copy.transform.localScale = go_src.transform.localScale;
				go_copy.transform.position = b_place ? position : go_src.transform.position;
				go_copy.transform.rotation = b_place ? rotation : go_src.transform.rotation;
			}
			finally {
				Resume();
			}
			return (Object)d_map[original];
		}

		static GameObject CloneTree(GameObject go_src, Dictionary<object, object> d_map) {
			GameObject go_copy = new GameObject(go_src.name);
			go_copy.tag = go_src.tag;
			go_copy.activeSelf = go_src.activeSelf;
			d_map[go_src] = go_copy;
			d_map[go_src.transform] = go_copy.transform;
			foreach (Component c in go_src.components) {
				if (!(c is Transform)) {
					Component c_copy = (Component)Activator.CreateInstance(c.GetType(), true);
					c_copy.go = go_copy;
					go_copy.components.Add(c_copy);
					d_map[c] = c_copy;
				}
			}
			if (!l_toAwake.Contains(go_copy)) {
				l_toAwake.Add(go_copy);
			}
			foreach (Transform t in go_src.transform.children) {
				GameObject go_child = CloneTree(t.go, d_map);
				go_child.transform.parentTr = go_copy.transform;
				go_copy.transform.children.Add(go_child.transform);
				go_child.transform.localPosition = t.localPosition;
				go_child.transform.localRotation = t.localRotation;
				go_child.transform.localScale = t.localScale;
			}
			return go_copy;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Host).Assembly; }

		// Copies what the engine would serialize: every field of the engine's and plug-ins' own types,
		// the public fields of the game's scripts. The engine's base classes keep their own state.
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> d_map) {
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// For the game's scripts only public fields without [NonSerialized] are
					// copied; private fields marked [SerializeField] are skipped here, though
					// Unity copies them on Instantiate.
					if (t != typeof(Behaviour) && !IsEngineType(t) && (!f.IsPublic || f.IsDefined(typeof(NonSerializedAttribute), false))) {
						continue;
					}
					object value;
					if (MapValue(f.GetValue(src), d_map, IsEngineType(t), out value)) {
						f.SetValue(dst, value);
					}
				}
			}
		}

		static bool MapValue(object value, Dictionary<object, object> d_map, bool b_engine, out object result) {
			result = value;
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) {
				return true;
			}
			object mapped;
			if (value is Object) {
				if (d_map.TryGetValue(value, out mapped)) {
					result = mapped;
				}
				return true;
			}
			if (value.GetType().IsValueType) {
				return true;
			}
			Array a = value as Array;
			if (a != null) {
				Array a_copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) {
					object o;
					MapValue(a.GetValue(i), d_map, b_engine, out o);
					a_copy.SetValue(o, i);
				}
				result = a_copy;
				return true;
			}
			IList l = value as IList;
			if (l != null && value.GetType().IsGenericType) {
				IList l_copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in l) {
					object o;
					MapValue(item, d_map, b_engine, out o);
					l_copy.Add(o);
				}
				result = l_copy;
				return true;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && !(value is IDictionary)) {
				// An object reached twice keeps a single shared copy here through d_map; Unity's
				// serializer copies a plain serializable class separately for each field that
				// holds it.
				if (d_map.TryGetValue(value, out mapped)) {
					result = mapped;
					return true;
				}
				object copy = Activator.CreateInstance(value.GetType(), true);
				d_map[value] = copy;
				CopyFields(value, copy, value.GetType(), d_map);
				result = copy;
				return true;
			}
			return b_engine;
		}

		static void Triggers() {
			List<Collider> l_cols = new List<Collider>(LiveColliders());
			Dictionary<long, bool> d_now = new Dictionary<long, bool>();
			for (int i = 0; i < l_cols.Count; i++) {
				for (int j = i + 1; j < l_cols.Count; j++) {
					Collider a = l_cols[i], b = l_cols[j];
					bool b_body = a.go.GetComponent<Rigidbody>() != null || b.go.GetComponent<Rigidbody>() != null;
					if (!(a.isTrigger || b.isTrigger) || !b_body || a.go == b.go || !a.IsAlive() || !b.IsAlive() || !a.bounds.Overlaps(b.bounds)) {
						continue;
					}
					long l_key = (long)ColliderId(a) << 32 | (uint)ColliderId(b);
					d_now[l_key] = true;
					string s_msg = d_contacts.ContainsKey(l_key) ? "OnTriggerStay" : "OnTriggerEnter";
					Send(new List<Component>(a.go.components), s_msg, b);
					if (b.IsAlive() && a.IsAlive()) {
						Send(new List<Component>(b.go.components), s_msg, a);
					}
				}
			}
			// Pairs that stop overlapping only drop out of d_contacts; no OnTriggerExit is sent,
			// unlike Unity.
			d_contacts = d_now;
		}

		static int ColliderId(Collider c) {
			int i_id;
			if (!d_colliderIds.TryGetValue(c, out i_id)) {
				i_id = d_colliderIds.Count + 1;
				d_colliderIds[c] = i_id;
			}
			return i_id;
		}

		internal static IEnumerable<Collider> LiveColliders() {
			foreach (GameObject go in LiveObjects()) {
				foreach (Component c in go.components) {
					Collider col = c as Collider;
					if (col != null && col.enabled) {
						yield return col;
					}
				}
			}
		}
	}
}
