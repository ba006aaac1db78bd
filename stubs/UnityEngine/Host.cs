// Stands in for the Unity player itself: the scene list, the frame loop, the lifecycle messages and what the
// device reports. The example and the tests do the engine's part through Host (register and load scenes, step
// frames, press keys, click objects); the rest of the stand-in keeps its state here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	public static class Host {
		class Scene {
			public string name;
			public int index;
			public Action build;
		}

		static readonly List<Scene> scenes = new List<Scene>();
		static Scene pendingLoad;
		static bool building;
		static readonly List<MonoBehaviour> held = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		static HashSet<int> mouseNext = new HashSet<int>();
		static GameObject selected;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
		internal static HashSet<int> mouseNow = new HashSet<int>();
		internal static double time, realtime, realDelta;
		internal static string levelName = "";
		internal static int levelIndex = -1;
		internal static int screenWidth = 1024, screenHeight = 768;

		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static string deviceModel = "PC";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>File PlayerPrefs are loaded from and saved to (null: kept in memory only).</summary>
		public static string playerPrefsPath;
		/// <summary>The project's layer table for LayerMask.NameToLayer (index = layer).</summary>
		public static string[] layers;
		/// <summary>Set by Application.Quit; the example's loop ends on it.</summary>
		public static bool quitRequested;

		#region Scenes

		/// <summary>A scene is a build action that creates its objects. While it runs, Awake/OnEnable are held
		/// back; then every script of the scene gets Awake and OnEnable in creation order.</summary>
		public static void RegisterScene(string name, int buildIndex, Action build) {
			scenes.RemoveAll(s => s.name == name);
			scenes.Add(new Scene { name = name, index = buildIndex, build = build });
		}

		/// <summary>Loads the scene at once (as Application.LoadLevel does at the frame's end).</summary>
		public static void LoadScene(string name) {
			Scene scene = FindScene(name, -1);
			if (scene != null)
				Load(scene);
		}

		internal static void RequestLoad(string name, int index) {
			Scene scene = FindScene(name, index);
			if (scene != null)
				pendingLoad = scene;
		}

		static Scene FindScene(string name, int index) {
			Scene scene = scenes.Find(s => name != null ? s.name == name : s.index == index);
			if (scene == null)
				Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
			return scene;
		}

		/// <summary>Destroys the objects not kept with DontDestroyOnLoad (prefabs stay), builds the scene, then
		/// sends OnLevelWasLoaded(index) to all objects.</summary>
		static void Load(Scene scene) {
			pendingLoad = null;
			FlushDestroyQueue();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.prefab && !go.keep)
					DestroyNow(go);
			objects.RemoveAll(go => go.destroyed);
			levelName = scene.name;
			levelIndex = scene.index;
			building = true;
			try {
				scene.build();
			} finally {
				building = false;
			}
			MonoBehaviour[] awaiting = held.ToArray();
			held.Clear();
			foreach (MonoBehaviour script in awaiting) {
				script.held = false;
				if (!script.destroyed && Live(script.go))
					Activate(script);
			}
			Broadcast("OnLevelWasLoaded", scene.index);
		}

		/// <summary>Marks an object tree as an asset: not in a scene, gets no messages, not found by Find*,
		/// survives loads; Object.Instantiate clones it into the scene. Scripts added to it before this call
		/// outside a scene build have already had their Awake, so mark it first or build it in a scene.</summary>
		public static GameObject MakePrefab(GameObject go) {
			go.prefab = true;
			return go;
		}

		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

		#endregion

		#region Frames

		/// <summary>One frame: Start (once, before the first Update), Update, coroutines, animation/audio, LateUpdate;
		/// destroyed objects go and a requested LoadLevel happens at its end.</summary>
		public static void Step(float deltaTime = 1f / 30f) {
			if (pendingLoad != null)
				Load(pendingLoad);
			FlushDestroyQueue();
			Time.frameCount++;
			realDelta = deltaTime;
			realtime += deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			time += Time.deltaTime;
			keysNow = keysNext;
			keysNext = new HashSet<KeyCode>();
			mouseNow = mouseNext;
			mouseNext = new HashSet<int>();

			List<Behaviour> behaviours = new List<Behaviour>();
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour)
						behaviours.Add((Behaviour)c);
			List<MonoBehaviour> scripts = behaviours.FindAll(b => b is MonoBehaviour).ConvertAll(b => (MonoBehaviour)b);

			foreach (MonoBehaviour script in scripts)
				if (Running(script) && !script.started) {
					script.started = true;
					Call(script, "Start");
				}
			foreach (MonoBehaviour script in scripts)
				if (Running(script) && script.started)
					Call(script, "Update");
			foreach (MonoBehaviour script in scripts)
				if (!script.destroyed && Live(script.go)) {
					foreach (Coroutine coroutine in script.coroutines.ToArray())
						if (coroutine.Ready)
							Advance(coroutine);
					script.coroutines.RemoveAll(c => c.done);
				}
			foreach (Behaviour behaviour in behaviours)
				if (!(behaviour is MonoBehaviour) && !behaviour.destroyed && behaviour.enabled && Live(behaviour.go))
					behaviour.Tick();
			foreach (MonoBehaviour script in scripts)
				if (Running(script) && script.started)
					Call(script, "LateUpdate");

			keysNow.Clear();
			mouseNow.Clear();
			FlushDestroyQueue();
			if (pendingLoad != null)
				Load(pendingLoad);
			objects.RemoveAll(go => go.destroyed);
		}

		/// <summary>Frames of that length until that many real seconds passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 30f) {
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; i++)
				Step(deltaTime);
		}

		static bool Running(MonoBehaviour script) {
			return !script.destroyed && script.awoken && !script.held && script.enabled && Live(script.go);
		}

		/// <summary>Runs the coroutine until its next yield: null waits a frame, WaitForSeconds that much scaled
		/// time, a Coroutine until it ends (it goes on at once then); a yielded IEnumerator runs nested.</summary>
		internal static void Advance(Coroutine coroutine) {
			while (!coroutine.done) {
				if (coroutine.stack.Count == 0) {
					coroutine.done = true;
					if (coroutine.waiter != null)
						Advance(coroutine.waiter);
					return;
				}
				IEnumerator routine = coroutine.stack.Peek();
				bool more;
				try {
					more = routine.MoveNext();
				} catch (Exception e) {
					Debug.LogError(e);
					coroutine.done = true;
					return;
				}
				if (!more) {
					coroutine.stack.Pop();
					continue;
				}
				object yielded = routine.Current;
				if (yielded is IEnumerator) {
					coroutine.stack.Push((IEnumerator)yielded);
					continue;
				}
				Coroutine other = yielded as Coroutine;
				if (other != null && other.done)
					continue;
				coroutine.waitFrame = Time.frameCount + 1;
				coroutine.waitTime = yielded is WaitForSeconds ? time + ((WaitForSeconds)yielded).seconds : 0;
				coroutine.waitFor = other;
				if (other != null)
					other.waiter = coroutine;
				return;
			}
		}

		#endregion

		#region Input

		/// <summary>Key and mouse button held down for the next frame only.</summary>
		public static void PressKey(KeyCode key) { keysNext.Add(key); }
		public static void PressMouseButton(int button) { mouseNext.Add(button); }

		public static GameObject selectedObject { get { return selected; } }

		/// <summary>NGUI's touch: selects the object (OnSelect(false) to the one selected before, OnSelect(true) to
		/// it, when it changed), then sends it OnClick.</summary>
		public static void Click(GameObject target) {
			if (selected != target) {
				if (selected != null)
					selected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
				selected = target;
				target.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
			}
			target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Typed text goes to the selected object as OnInput(text); "\n" in it submits.</summary>
		public static void Type(string text) {
			if (selected != null)
				selected.SendMessage("OnInput", text, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>OnTriggerEnter with the other's collider, to both.</summary>
		public static void TriggerEnter(GameObject a, GameObject b) {
			a.SendMessage("OnTriggerEnter", b.collider, SendMessageOptions.DontRequireReceiver);
			b.SendMessage("OnTriggerEnter", a.collider, SendMessageOptions.DontRequireReceiver);
		}

		public static void CollisionEnter(GameObject go) { go.SendMessage("OnCollisionEnter", null, SendMessageOptions.DontRequireReceiver); }
		public static void CollisionExit(GameObject go) { go.SendMessage("OnCollisionExit", null, SendMessageOptions.DontRequireReceiver); }

		public static void SetScreen(int width, int height) {
			screenWidth = width;
			screenHeight = height;
		}

		#endregion

		/// <summary>For tests: destroys all objects, forgets scenes, resources, selection and input, sets time
		/// back to 0, timeScale to 1, empties the PlayerPrefs in memory and puts the device back to its defaults.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go);
			objects.Clear();
			held.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			resources.Clear();
			pendingLoad = null;
			building = false;
			selected = null;
			keysNext.Clear();
			mouseNext.Clear();
			keysNow.Clear();
			mouseNow.Clear();
			time = realtime = realDelta = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			levelName = "";
			levelIndex = -1;
			PlayerPrefs.Clear();
			playerPrefsPath = null;
			platform = RuntimePlatform.WindowsPlayer;
			deviceModel = "PC";
			systemLanguage = SystemLanguage.English;
			SetScreen(1024, 768);
			Application.targetFrameRate = -1;
			quitRequested = false;
		}

		#region Objects and lifecycle (used by the stand-in)

		/// <summary>Active, not destroyed and not part of a prefab: such objects get messages and are found.</summary>
		internal static bool Live(GameObject go) {
			for (Transform t = go.transform; (object)t != null; t = t.parent) {
				GameObject node = t.gameObject;
				if (node.destroyed || !node.activeFlag || node.prefab)
					return false;
			}
			return true;
		}

		internal static IEnumerable<GameObject> SceneObjects() {
			foreach (GameObject go in objects.ToArray())
				if (Live(go))
					yield return go;
		}

		internal static IEnumerable<Component> SceneComponents(Type type) {
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c))
						yield return c;
		}

		/// <summary>The object and its descendants, depth first.</summary>
		internal static List<GameObject> Subtree(GameObject root) {
			List<GameObject> nodes = new List<GameObject>();
			Collect(root.transform, nodes);
			return nodes;
		}

		static void Collect(Transform t, List<GameObject> nodes) {
			nodes.Add(t.gameObject);
			foreach (Transform child in t.children)
				Collect(child, nodes);
		}

		/// <summary>Applies a change of active flags or parent and sends OnEnable/OnDisable (and a first Awake)
		/// to the scripts of the objects whose state changed.</summary>
		internal static void ChangeActive(GameObject root, Action change) {
			List<GameObject> nodes = Subtree(root);
			bool[] before = nodes.ConvertAll(Live).ToArray();
			change();
			for (int i = 0; i < nodes.Count; i++) {
				bool now = Live(nodes[i]);
				if (now != before[i])
					foreach (Component c in nodes[i].components.ToArray()) {
						MonoBehaviour script = c as MonoBehaviour;
						if (script == null || script.held || script.destroyed)
							continue;
						if (now)
							Activate(script);
						else
							Deactivate(script);
					}
			}
		}

		/// <summary>A script was added: held back during a scene build, else Awake and OnEnable when its object is active.</summary>
		internal static void Added(MonoBehaviour script) {
			if (building) {
				script.held = true;
				held.Add(script);
			} else if (Live(script.go))
				Activate(script);
		}

		static void Activate(MonoBehaviour script) {
			if (!script.awoken) {
				script.awoken = true;
				Call(script, "Awake");
			}
			if (script.enabled && !script.destroyed && Live(script.go))
				Call(script, "OnEnable");
		}

		static void Deactivate(MonoBehaviour script) {
			if (script.awoken && script.enabled)
				Call(script, "OnDisable");
			script.StopAllCoroutines();
			script.coroutines.Clear();
		}

		/// <summary>Sends the message to every enabled script of every active scene object.</summary>
		internal static void Broadcast(string methodName, object value) {
			foreach (GameObject go in SceneObjects())
				go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		internal static void QueueDestroy(Object obj) {
			if (!Object.IsNull(obj) && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		static void FlushDestroyQueue() {
			Object[] queued = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object obj in queued)
				DestroyNow(obj);
		}

		/// <summary>Destroys at once: OnDisable and OnDestroy to the scripts that were awake; a GameObject goes
		/// with its descendants and leaves its parent.</summary>
		internal static void DestroyNow(Object obj) {
			if (Object.IsNull(obj) || obj is Transform)
				return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go == null && component == null) {
				obj.destroyed = true;
				return;
			}
			List<GameObject> nodes = go != null ? Subtree(go) : new List<GameObject>();
			List<Component> parts = new List<Component>();
			if (go != null)
				nodes.ForEach(n => parts.AddRange(n.components));
			else
				parts.Add(component);
			foreach (Component c in parts.ToArray()) {
				MonoBehaviour script = c as MonoBehaviour;
				if (script != null && script.awoken && !script.destroyed && script.enabled && Live(script.go))
					Call(script, "OnDisable");
			}
			foreach (Component c in parts.ToArray()) {
				MonoBehaviour script = c as MonoBehaviour;
				if (script != null && script.awoken && !script.destroyed)
					Call(script, "OnDestroy");
			}
			if (go != null)
				go.transform.SetParentRaw(null);
			else
				component.go.components.Remove(component);
			foreach (Component c in parts) {
				c.destroyed = true;
				if (c is MonoBehaviour)
					((MonoBehaviour)c).StopAllCoroutines();
			}
			nodes.ForEach(n => n.destroyed = true);
		}

		#endregion

		#region Messages

		/// <summary>The instance methods of that name (any visibility, the most derived first) with at most one parameter.</summary>
		static MethodInfo[] Methods(Type type, string methodName) {
			string key = type.FullName + ":" + methodName;
			MethodInfo[] methods;
			if (!methodCache.TryGetValue(key, out methods)) {
				List<MethodInfo> found = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
							found.Add(m);
				methodCache[key] = methods = found.ToArray();
			}
			return methods;
		}

		/// <summary>Calls the named method of the script: with the value when a one-parameter method takes it,
		/// else without it. A returned IEnumerator runs as a coroutine. Returns whether a method was found.</summary>
		internal static bool Call(MonoBehaviour script, string methodName, object value = null) {
			bool found;
			object result = Invoke(script, methodName, value, out found);
			if (result is IEnumerator)
				script.StartCoroutine((IEnumerator)result);
			return found;
		}

		internal static object Invoke(MonoBehaviour script, string methodName, object value) {
			bool found;
			return Invoke(script, methodName, value, out found);
		}

		static object Invoke(MonoBehaviour script, string methodName, object value, out bool found) {
			MethodInfo[] methods = Methods(script.GetType(), methodName);
			MethodInfo method = Array.Find(methods, m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value));
			if (method == null || value == null)
				method = Array.Find(methods, m => m.GetParameters().Length == 0) ?? method;
			found = method != null;
			if (method == null)
				return null;
			try {
				return method.Invoke(script, method.GetParameters().Length == 1 ? new[] { value } : null);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		static bool Accepts(Type parameter, object value) {
			return value == null ? !parameter.IsValueType : parameter.IsInstanceOfType(value);
		}

		#endregion

		#region Instantiate

		/// <summary>Clones the object's whole hierarchy with all components. Fields are copied (public and private);
		/// references into the cloned hierarchy point at the clone; arrays, lists and [Serializable] plain
		/// classes are copied deeply; other references (assets, outside objects) stay shared.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position ?? source.transform.position;
			clone.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) {
					if (pair.Key is Behaviour)
						((Behaviour)pair.Value).enabled = ((Behaviour)pair.Key).enabled;
					for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
						CopyFields(pair.Key, pair.Value, t, map);
				}
			foreach (GameObject node in Subtree(clone))
				foreach (Component c in node.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
						Added((MonoBehaviour)c);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, isStatic = source.isStatic };
			go.activeFlag = source.activeFlag;
			go.transform.SetParentRaw(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) {
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
					map[c] = copy;
				}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map) {
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsDefined(typeof(NonSerializedAttribute), false))
					field.SetValue(to, CopyValue(field.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map) {
			if (value == null)
				return null;
			Object unityObject = value as Object;
			if ((object)unityObject != null) {
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
			}
			Type type = value.GetType();
			if (type.IsArray) {
				Array array = (Array)value;
				if (type.GetElementType().IsValueType)
					return array.Clone();
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly) {
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					CopyFields(value, copy, t, map);
				return copy;
			}
			return value;
		}

		#endregion
	}
}
