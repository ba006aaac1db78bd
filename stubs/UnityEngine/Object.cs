// Stands in for Unity's object model (UnityEngine.Object, Component, Behaviour, MonoBehaviour, coroutines,
// script attributes), which cannot run here. Written from the calls of the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
	public class Object {
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return this == (other as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys the object at the end of the frame (before the next one when called between frames).</summary>
		public static void Destroy(Object obj) { Host.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.keep = true;
		}

		public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Host.Clone(original, position, rotation);
		}

		/// <summary>The first component of that type on an active scene object, or null.</summary>
		public static Object FindObjectOfType(Type type) {
			foreach (Component c in Host.SceneComponents(type))
				return c;
			return null;
		}

		/// <summary>All components of that type on active scene objects, as an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			return ArrayOf(type, new List<Component>(Host.SceneComponents(type)));
		}

		/// <summary>The objects as an array of the given element type, so that callers can cast it (e.g. as Coin[]).</summary>
		internal static Object[] ArrayOf(Type type, System.Collections.IList found) {
			Array result = Array.CreateInstance(type, found.Count);
			found.CopyTo(result, 0);
			return (Object[])result;
		}
	}

	//---------------------------------------------------------------------------------------------

	/// <summary>A part of a GameObject.</summary>
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public AudioSource audio { get { return go.audio; } }
		public Collider collider { get { return go.collider; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			go.SendMessage(methodName, value, options);
		}
	}

	/// <summary>A component that can be switched on and off; scripts get OnEnable/OnDisable on a change.</summary>
	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (value == isEnabled)
					return;
				isEnabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if (script != null && script.awoken && !script.held && Host.Live(go))
					Host.Call(script, value ? "OnEnable" : "OnDisable");
			}
		}

		/// <summary>Engine work done each frame for enabled behaviours of active objects (animation, audio).</summary>
		internal virtual void Tick() { }
	}

	/// <summary>Base of all game scripts: lifecycle messages and coroutines.</summary>
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, held;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine(routine);
			coroutines.Add(coroutine);
			Host.Advance(coroutine);
			return coroutine;
		}

		/// <summary>Starts the named IEnumerator method of this script (any visibility) as a coroutine.</summary>
		public Coroutine StartCoroutine(string methodName, object value = null) {
			IEnumerator routine = (IEnumerator)Host.Invoke(this, methodName, value);
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(routine);
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in coroutines)
				c.done = true;
		}
	}

	//---------------------------------------------------------------------------------------------

	public class YieldInstruction { }

	/// <summary>Resumes a coroutine after that many seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine: a stack of nested enumerators and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int waitFrame;
		internal double waitTime;
		internal Coroutine waitFor, waiter;

		internal Coroutine(IEnumerator routine) { stack.Push(routine); }
		internal bool Ready { get { return !done && waitFor == null && Time.frameCount >= waitFrame && Host.time + 1e-9 >= waitTime; } }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	//---------------------------------------------------------------------------------------------

	/// <summary>AddComponent adds the named components first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type[] types;
		public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
	}

	/// <summary>Editor-only markers: they change nothing when the game runs.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
