// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState, AnimationClip, Animator, TrackedReference,
// PlayMode, WrapMode): animations keep their clips and states and nothing moves; a played state counts as playing
// for the frame it starts in and for the rest of its clip's length at its speed, on the game clock.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopAll = 4,
	}

	public enum WrapMode
	{
		Loop = 2,
	}

	public class AnimationClip : Object
	{
		public float length { get; internal set; }
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class AnimationState : TrackedReference
	{
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		internal Animation owner;
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> stateList = new List<AnimationState>();

		// the states of this animation alone: a copied Animation gets its own copies of the states
		List<AnimationState> states
		{
			get
			{
				if (stateList.Exists(s => s.owner != this))
					stateList = stateList.ConvertAll(s => s.owner == this ? s
						: new AnimationState { owner = this, name = s.name, clip = s.clip, speed = s.speed, time = s.time });
				return stateList;
			}
		}

		/// <summary>The default clip; setting it also adds it as a state under its name.</summary>
		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (value != null && Find(value.name) == null)
					AddClip(value, value.name);
			}
		}
		AnimationClip defaultClip;

		public WrapMode wrapMode { get; set; }

		string playingName;
		int playFrame = -1;
		float playEnd = -1f;

		public bool isPlaying { get { return playFrame == Time.frameCount || Time.time < playEnd; } }

		AnimationState Find(string name)
		{
			foreach (AnimationState s in states)
				if (s.name == name)
					return s;
			return null;
		}

		/// <summary>
		/// The state of that name. Unknown names get a state with no clip (length 0, speed 1), so that what
		/// the game writes to it is kept.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = Find(name);
				if (s == null)
				{
					s = new AnimationState { owner = this, name = name };
					states.Add(s);
				}
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = Find(newName);
			if (s == null)
				states.Add(new AnimationState { owner = this, name = newName, clip = clip });
			else
				s.clip = clip;
		}

		/// <summary>The clip added under that name, or null.</summary>
		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		/// <summary>True when there is a clip or a state of that name to play.</summary>
		public bool Play() { return defaultClip != null && Play(defaultClip.name); }

		public bool Play(string animation)
		{
			AnimationState s = Find(animation);
			if (s == null)
				return false;
			float left = s.speed >= 0f ? s.length - s.time : s.time;
			playingName = animation;
			playFrame = Time.frameCount;
			playEnd = s.speed != 0f ? Time.time + left / System.Math.Abs(s.speed) : -1f;
			return true;
		}

		public bool Play(string animation, PlayMode mode) { return Play(animation); }

		public bool IsPlaying(string name) { return name == playingName && isPlaying; }

		public void Stop()
		{
			playFrame = -1;
			playEnd = -1f;
		}

		public void CrossFade(string animation) { }

		public void CrossFade(string animation, float fadeLength) { }

		public AnimationState PlayQueued(string animation) { return GetClip(animation) != null ? this[animation] : null; }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
	}

	public class Animator : Behaviour
	{
		public void Play(string stateName) { }

		public void StopPlayback() { }
	}
}
