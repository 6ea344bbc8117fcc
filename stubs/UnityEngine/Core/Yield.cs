// Stand-in for Unity's coroutine yield types (engine stand-in): Coroutine, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction and the asynchronous operations (done in the next frame).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_frame;
		internal double m_until;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			m_owner = owner;
			m_stack.Push(root);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Completes one frame after it is created, whatever is loaded, where Unity's completes
		/// only when the work is finished.
		/// </summary>
		private readonly int m_doneFrame = Time.s_frame + 1;
		public bool isDone { get { return Time.s_frame >= m_doneFrame; } }
		internal AsyncOperation() { }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}
}
