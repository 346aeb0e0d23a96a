using System.Collections;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// Frames to yield from a coroutine until the animator's current state on the layer is the
	/// named one: foreach over it and yield each item.
	/// </summary>
	public class WaitForAnimatorState : IEnumerable
	{
		private Animator animator;
		private string stateName;
		private int layer;

		public WaitForAnimatorState(Animator animator, string stateName)
			: this(animator, stateName, 0)
		{
		}

		public WaitForAnimatorState(Animator animator, string stateName, int layer)
		{
			this.animator = animator;
			this.stateName = stateName;
			this.layer = layer;
		}

		public IEnumerator GetEnumerator()
		{
			while (animator != null && !animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName))
				yield return null;
		}
	}
}
