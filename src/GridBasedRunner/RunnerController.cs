/*
 * Turns control calls into GameInput values for the Runner's InputBuffer, swapping left and right
 * when FlipHorizontal is set and ignoring every call while CanControl is false.
 */
using UnityEngine;

namespace GridBasedRunner
{
	public abstract class RunnerController : MonoBehaviour
	{
		public delegate void InputEventHandler(GameInput inputType);

		public event InputEventHandler OnInputReceived;

		public bool FlipHorizontal;

		public bool CanControl = true;

		public virtual void DashRight()
		{
			if (!CanControl)
			{
				return;
			}

			if (FlipHorizontal)
			{
				DispatchInput(GameInput.Left);
			}
			else
			{
				DispatchInput(GameInput.Right);
			}
		}

		public virtual void DashLeft()
		{
			if (!CanControl)
			{
				return;
			}

			if (FlipHorizontal)
			{
				DispatchInput(GameInput.Right);
			}
			else
			{
				DispatchInput(GameInput.Left);
			}
		}

		public virtual void JumpWithCurve()
		{
			if (!CanControl)
			{
				return;
			}

			DispatchInput(GameInput.Up);
		}

		public virtual void Slide()
		{
			if (!CanControl)
			{
				return;
			}

			DispatchInput(GameInput.Down);
		}

		public virtual void UseAbility()
		{
			if (!CanControl)
			{
				return;
			}

			DispatchInput(GameInput.Tap);
		}

		/// <summary>
		/// Enqueues only while fewer than two inputs are pending, so a third quick input is dropped
		/// from the buffer, yet OnInputReceived still fires for it.
		/// </summary>
		private void DispatchInput(GameInput inputType)
		{
			if (Runner.Instance.InputBuffer.Count < 2)
			{
				Runner.Instance.InputBuffer.Enqueue(inputType);
			}

			if (OnInputReceived != null)
			{
				OnInputReceived(inputType);
			}
		}

		virtual protected void OnDestroy()
		{
		}
	}
}
