// Stands in for Unity's GameObject, which cannot run here. Written from the calls of the game's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>A scene object: a name, a tag and layer, an active flag, a Transform and components.</summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, prefab, keep;
		readonly Transform ownTransform;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject(string name) {
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			Host.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); } }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		//---------------------------------------------------------------------------------------------

		public void SetActive(bool value) { Host.ChangeActive(this, () => activeFlag = value); }

		/// <summary>Sets the active flag of the object and of all its descendants.</summary>
		public void SetActiveRecursively(bool state) {
			Host.ChangeActive(this, () => {
				foreach (GameObject node in Host.Subtree(this))
					node.activeFlag = state;
			});
		}

		//---------------------------------------------------------------------------------------------

		internal void Attach(Component component) {
			component.go = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component (and the ones it requires); a script on an active object gets Awake and OnEnable at once.</summary>
		public Component AddComponent(Type componentType) {
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type type in require.types)
					if (GetComponent(type) == null)
						AddComponent(type);
			Component component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			if (component is MonoBehaviour)
				Host.Added((MonoBehaviour)component);
			return component;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component {
			return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
		}

		/// <summary>The first component of that type on this object or a descendant, active ones only.</summary>
		public T GetComponentInChildren<T>() where T : Component {
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>Components of that type on this object and its descendants, depth first; inactive ones only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject node in Host.Subtree(this))
				if (includeInactive || node.activeInHierarchy)
					found.AddRange(node.GetComponents<T>());
			return found.ToArray();
		}

		//---------------------------------------------------------------------------------------------

		/// <summary>Calls the named method (any visibility) on every enabled script of this object, with the value
		/// when the method takes a parameter, without it when it takes none.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			if (Host.Live(this))
				foreach (Component c in components.ToArray()) {
					MonoBehaviour script = c as MonoBehaviour;
					if (script != null && !script.destroyed && script.enabled && Host.Call(script, methodName, value))
						received = true;
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		//---------------------------------------------------------------------------------------------

		/// <summary>The first active scene object of that name, or null.</summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Host.SceneObjects())
				if (go.name == name)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Host.SceneObjects())
				if (go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}
	}
}
