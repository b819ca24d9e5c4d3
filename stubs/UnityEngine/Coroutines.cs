// Stand-in for the Unity engine (UnityEngine.Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, CustomYieldInstruction, WaitUntil): what a coroutine can yield;
// Engine runs the coroutines each frame and resumes them when what they wait for is over.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// A running coroutine; yielding it waits until it has finished.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;   // set when started by name
		internal bool done;
		internal object wait;         // what the last yield returned
		internal float waitUntil;     // WaitForSeconds: resume at this Time.time
		internal int resumeFrame;     // null and other values: resume from this frame on

		internal Coroutine() { }
	}

	// Waits the given time in scaled time (Time.time).
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Resumes at the end of the frame, after every Update and LateUpdate.
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Waits while keepWaiting is true; checked once a frame.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }

		public override bool keepWaiting { get { return !predicate(); } }
	}
}
