// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip, AnimationEvent and their enums: which clip is playing, at what time and speed
// (no pose is computed); the engine loop advances the playing states each frame and sends each clip event's message when its time is passed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	// A message sent to the scripts on the animated object when the clip's time passes time.
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationCurve> curves = new List<AnimationCurve>();
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		// as in Unity, read-only: where the clip's last curve ends
		public float length
		{
			get
			{
				float end = 0f;
				foreach (AnimationCurve curve in curves)
					if (curve.keys.Length > 0) end = Mathf.Max(end, curve.keys[curve.keys.Length - 1].time);
				return end;
			}
		}

		// the curve only gives the clip its length (no pose is computed)
		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(curve);
		}

		public void AddEvent(AnimationEvent evt)
		{
			int i = 0;
			while (i < events.Count && events[i].time <= evt.time) i++;
			events.Insert(i, evt);
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		/// <summary>
		/// UpdateAll ignores cullingType and animateOnlyIfVisible, so states advance whether or not
		/// the object is seen, while Unity with BasedOnRenderers does not play an animation that is
		/// not visible.
		/// </summary>
		public bool animateOnlyIfVisible = true;
		public AnimationCullingType cullingType;
		List<AnimationState> states = new List<AnimationState>();

		internal static readonly List<Animation> all = new List<Animation>();

		public Animation() { all.Add(this); }

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in states)
					if (state.name == name) return state;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state == null)
			{
				state = new AnimationState();
				states.Add(state);
			}
			state.clip = clip;
			state.name = newName;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		// All states share one layer, so both play modes stop the other states.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
				return false;
			}
			foreach (AnimationState other in states)
				if (other != state) Stop(other);
			if (!state.enabled) state.time = 0f;
			state.enabled = true;
			return true;
		}

		// Fades are not blended: the new state takes over at once.
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public void Stop()
		{
			foreach (AnimationState state in states) Stop(state);
		}

		static void Stop(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
		}

		// Applies the pose of the current states; there is no pose to apply here.
		public void Sample() { }

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		// one frame (the engine loop, after Update and before LateUpdate): the playing states of active, enabled
		// animations move on by their speed; Once ends the state at the clip's end, ClampForever holds it there,
		// Loop (and PingPong, whose events are sent as Loop's) goes round
		internal static void UpdateAll(float dt)
		{
			all.RemoveAll(a => a.destroyed || (a.gameObjectValue != null && a.gameObjectValue.destroyed));
			foreach (Animation a in all.ToArray())
				if (a.enabled && !a.destroyed && a.gameObjectValue != null && !a.gameObjectValue.isAsset && a.gameObjectValue.activeNotified) a.Advance(dt);
		}

		void Advance(float dt)
		{
			foreach (AnimationState state in states.ToArray())
			{
				if (!state.enabled || state.clip == null || dt <= 0f) continue;
				WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
				float from = state.time, length = state.clip.length;
				state.time += dt * state.speed;
				bool forward = state.speed >= 0f;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) Send(state, from, state.time, length);
				else if (forward ? state.time < length : state.time > 0f) Send(state, from, state.time, 0f);
				else
				{
					if (forward ? from < length : from > 0f) Send(state, from, forward ? float.PositiveInfinity : float.NegativeInfinity, 0f);
					if (mode == WrapMode.ClampForever) state.time = forward ? length : 0f;
					else Stop(state);
				}
				if (destroyed || gameObjectValue.destroyed) return;
			}
		}

		// each event whose time lies in [from, to) (backwards: (to, from]), once a round for a looping clip
		void Send(AnimationState state, float from, float to, float loopLength)
		{
			List<AnimationEvent> events = state.clip.events;
			if (events.Count == 0 || from == to) return;
			float low = Mathf.Min(from, to), high = Mathf.Max(from, to);
			int first = loopLength > 0f ? (int)System.Math.Floor(low / loopLength) : 0;
			int last = loopLength > 0f ? (int)System.Math.Floor(high / loopLength) : 0;
			for (int k = first; k <= last; k++)
				foreach (AnimationEvent e in events.ToArray())
				{
					float t = k * loopLength + e.time;
					if (from < to ? t >= from && t < to : t <= from && t > to)
					{
						gameObject.SendMessage(e.functionName, SendMessageOptions.RequireReceiver);
						if (destroyed || gameObjectValue.destroyed) return;
					}
				}
		}
	}
}
