// Stands in for Unity's animation, audio, particle and physics components, which cannot run here. Nothing is
// animated, heard or simulated: the components keep their settings and their timing (a clip plays for its
// length). Written from the calls of the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>An animation's name and length (the host sets them); it holds no curves here.</summary>
	public class AnimationClip : Object {
		public float length;
		public WrapMode wrapMode;

		public AnimationClip() { name = ""; }
	}

	/// <summary>The play state of one clip in an Animation.</summary>
	[Serializable]
	public class AnimationState {
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float time, speed = 1;

		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
		internal bool Loops { get { return clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong || clip.wrapMode == WrapMode.ClampForever; } }
	}

	/// <summary>Plays named clips in scaled time: a clip that does not loop stops after its length.</summary>
	public class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> states = new List<AnimationState>();

		/// <summary>The default clip, which Play() plays.</summary>
		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName) {
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public AnimationClip GetClip(string name) {
			AnimationState state = this[name];
			return state == null ? null : state.clip;
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public bool Play() {
			AnimationState state = states.Find(s => s.clip == clip);
			return state != null && Play(state.name);
		}

		/// <summary>Stops the other clips and plays this one; a clip already playing goes on without rewinding.</summary>
		public bool Play(string animation) {
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState other in states)
				if (other != state)
					StopState(other);
			if (!state.enabled) {
				state.enabled = true;
				state.time = 0;
			}
			return true;
		}

		public void Stop() { states.ForEach(StopState); }
		public void Stop(string name) { StopState(this[name]); }

		static void StopState(AnimationState state) {
			state.enabled = false;
			state.time = 0;
		}

		/// <summary>Applies the states' current times; there are no curves to apply here.</summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		internal override void Tick() {
			foreach (AnimationState state in states)
				if (state.enabled) {
					state.time += Time.deltaTime * state.speed;
					if (!state.Loops && state.time >= state.length)
						StopState(state);
				}
		}
	}

	//---------------------------------------------------------------------------------------------

	/// <summary>A sound's name and length (the host sets them).</summary>
	public class AudioClip : Object {
		public float length;

		public AudioClip() { name = ""; }
	}

	/// <summary>Plays its clip: isPlaying for the clip's length in real time, or until stopped when it loops.</summary>
	public class AudioSource : Behaviour {
		float playedTime;
		bool playing;

		public AudioClip clip;
		public float volume = 1;
		public int priority = 128;
		public bool loop, bypassEffects, mute;

		public bool isPlaying { get { return playing; } }

		public void Play() {
			playing = clip != null;
			playedTime = 0;
		}

		public void Stop() { playing = false; }

		internal override void Tick() {
			if (playing && !loop) {
				playedTime += (float)Host.realDelta;
				playing = playedTime < clip.length;
			}
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true) {
			foreach (ParticleSystem system in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
				system.isPlaying = true;
		}
	}

	//---------------------------------------------------------------------------------------------

	/// <summary>Physics shapes and bodies keep their settings; the host reports contacts (Host.TriggerEnter ...).</summary>
	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one, center;
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
	}

	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component {
		public RigidbodyConstraints constraints;
		public bool isKinematic, useGravity = true;
	}
}
