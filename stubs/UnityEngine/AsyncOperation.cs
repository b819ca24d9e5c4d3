// Stand-in for the Unity engine (UnityEngine.AsyncOperation): an operation a coroutine can wait on;
// done once Engine has carried it out.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool isDoneValue;

		public bool isDone { get { return isDoneValue; } }
	}
}
