// Stand-in for Unity's coroutines and yield instructions (Unity engine): YieldInstruction, Coroutine,
// WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation, ResourceRequest, and the scheduler that
// runs them. StartCoroutine runs the routine up to its first yield at once; EngineLoop resumes it after Update
// (null / WaitForSeconds on scaled time / a nested Coroutine or IEnumerator once it ends / AsyncOperation.isDone /
// CustomYieldInstruction.keepWaiting) or at the end of the frame (WaitForEndOfFrame). A parent waiting on a child
// resumes in the same phase the child ends, never inside the child's call. A coroutine that throws is stopped, and
// one waiting on it never resumes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal bool m_Failed;
		internal bool m_Running;
		internal CoroutineScheduler.Wait m_Wait;
		internal object m_WaitFor;
		internal int m_YieldFrame;
		internal float m_ResumeTime;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext() => keepWaiting;

		public virtual void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal int m_DoneFrame;
		internal Action m_OnComplete;

		internal AsyncOperation()
		{
			m_DoneFrame = Time.frameCount + 1;
			EngineLoop.s_PendingOperations.Add(this);
		}

		/// <summary>Virtual so engine-side operations (a web request) can report their own completion.</summary>
		public virtual bool isDone => m_IsDone;

		public float progress => isDone ? 1f : 0f;

		internal void Complete()
		{
			if (m_IsDone)
				return;
			m_OnComplete?.Invoke();
			m_IsDone = true;
		}
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		internal ResourceRequest()
		{
		}

		public Object asset => m_Asset;
	}

	internal static class CoroutineScheduler
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Custom, Operation }

		internal static readonly List<Coroutine> s_Running = new List<Coroutine>();
		private static int s_EndOfFramePhaseFrame = -1;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { m_Owner = owner, m_Routine = routine };
			owner.m_CoroutineCount++;
			s_Running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			if (c.m_Done)
				return;
			c.m_Done = true;
			c.m_Owner.m_CoroutineCount--;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.m_CoroutineCount == 0)
				return;
			foreach (Coroutine c in s_Running)
				if (!c.m_Done && c.m_Owner == owner && ReferenceEquals(c.m_Routine, routine))
					Stop(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			if (owner.m_CoroutineCount == 0)
				return;
			foreach (Coroutine c in s_Running)
				if (!c.m_Done && ReferenceEquals(c.m_Owner, owner))
					Stop(c);
		}

		private static void Step(Coroutine c)
		{
			if (c.m_Done)
				return;
			object current;
			c.m_Running = true;
			try
			{
				if (!c.m_Routine.MoveNext())
				{
					Stop(c);
					return;
				}
				current = c.m_Routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.m_Failed = true;
				Stop(c);
				return;
			}
			finally
			{
				c.m_Running = false;
			}
			if (c.m_Done)
				return;
			c.m_YieldFrame = Time.frameCount;
			c.m_WaitFor = null;
			switch (current)
			{
				case null:
					c.m_Wait = Wait.NextFrame;
					break;
				case WaitForSeconds w:
					c.m_Wait = Wait.Seconds;
					c.m_ResumeTime = Time.time + w.m_Seconds;
					break;
				case WaitForEndOfFrame _:
					c.m_Wait = Wait.EndOfFrame;
					if (s_EndOfFramePhaseFrame == Time.frameCount)
						c.m_YieldFrame = Time.frameCount;
					else
						c.m_YieldFrame = Time.frameCount - 1;
					break;
				case Coroutine other:
					c.m_Wait = Wait.Routine;
					c.m_WaitFor = other;
					break;
				case CustomYieldInstruction custom:
					c.m_Wait = Wait.Custom;
					c.m_WaitFor = custom;
					break;
				case AsyncOperation operation:
					c.m_Wait = Wait.Operation;
					c.m_WaitFor = operation;
					break;
				case IEnumerator nested:
					c.m_Wait = Wait.Routine;
					c.m_WaitFor = Start(c.m_Owner, nested);
					break;
				default:
					c.m_Wait = Wait.NextFrame;
					break;
			}
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			switch (c.m_Wait)
			{
				case Wait.NextFrame:
					return !endOfFrame && Time.frameCount > c.m_YieldFrame;
				case Wait.Seconds:
					return !endOfFrame && Time.frameCount > c.m_YieldFrame && Time.time >= c.m_ResumeTime;
				case Wait.EndOfFrame:
					return endOfFrame && Time.frameCount > c.m_YieldFrame;
				case Wait.Routine:
					return Ended((Coroutine)c.m_WaitFor);
				case Wait.Custom:
					if (endOfFrame)
						return false;
					try
					{
						return !((CustomYieldInstruction)c.m_WaitFor).keepWaiting;
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						return true;
					}
				case Wait.Operation:
					return !endOfFrame && ((AsyncOperation)c.m_WaitFor).isDone;
			}
			return false;
		}

		/// <summary>A child that ran to its end (or was stopped) lets its parent go on; one that threw never does.</summary>
		private static bool Ended(Coroutine child)
		{
			return child.m_Done && !child.m_Failed;
		}

		/// <summary>Resumes the coroutines whose wait is over: after Update (endOfFrame false) or at the frame's end.</summary>
		internal static void RunPhase(bool endOfFrame)
		{
			if (endOfFrame)
				s_EndOfFramePhaseFrame = Time.frameCount;
			int count = s_Running.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = s_Running[i];
				if (!c.m_Done && !c.m_Running && Ready(c, endOfFrame))
					Step(c);
			}
			// Parents whose child ended during this phase go on now, as Unity resumes them when the child ends.
			for (int pass = 0; pass < 1000; pass++)
			{
				bool resumed = false;
				count = s_Running.Count;
				for (int i = 0; i < count; i++)
				{
					Coroutine c = s_Running[i];
					if (!c.m_Done && !c.m_Running && c.m_Wait == Wait.Routine && Ended((Coroutine)c.m_WaitFor))
					{
						Step(c);
						resumed = true;
					}
				}
				if (!resumed)
					break;
			}
			s_Running.RemoveAll(c => c.m_Done);
		}

		internal static void Clear()
		{
			s_Running.Clear();
			s_EndOfFramePhaseFrame = -1;
		}
	}
}
