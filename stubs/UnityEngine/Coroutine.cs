// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction and WaitForSeconds, run by Engine.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		object waitingFor;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void WaitFor(object instruction)
		{
			waitingFor = instruction;
			if (instruction is WaitForSeconds wait)
				resumeAt = Time.time + wait.seconds;
		}

		internal bool Ready()
		{
			if (waitingFor is WaitForSeconds)
				return Time.time >= resumeAt;
			if (waitingFor is Coroutine inner)
				return inner.done;
			// Any other yielded value is ready at once here; Unity waits on others, such as
			// WaitForEndOfFrame.
			return true;
		}
	}
}
