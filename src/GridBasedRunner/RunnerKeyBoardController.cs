/*
 * Polls the keyboard every frame and maps the right and left arrows to dashes, up to a curved
 * jump, down to slide and Space to the ability; several keys can fire in one frame.
 */
using UnityEngine;

namespace GridBasedRunner
{
	[RequireComponent(typeof(Runner))]
	public class RunnerKeyBoardController : RunnerController
	{
		public void Update()
		{
			Controls();
		}

		private void Controls()
		{
			if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				DashRight();
			}
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				DashLeft();
			}
			if(Input.GetKeyDown(KeyCode.UpArrow))
			{
				JumpWithCurve();
			}
			if(Input.GetKeyDown(KeyCode.DownArrow))
			{
				Slide();
			}
			if(Input.GetKeyDown(KeyCode.Space))
			{
				UseAbility();
			}
		}
	}
}
