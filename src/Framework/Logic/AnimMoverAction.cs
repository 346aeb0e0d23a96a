/*
 * Moves a target along three per-axis curves, offset from where it stood when enabled, until the
 * longest curve ends.
 */
using UnityEngine;

namespace Framework.Logic
{
	[DescriptorAttribute(Name="Anim Mover")]
	[UnityEngine.AddComponentMenu("")]
	[AdvancedInspector]
	public class AnimMoverAction : LogicAction
	{
		[SerializeField]
		[Inspect]
		private LogicReference target;
		
		[SerializeField]
		[Inspect]
		[Descriptor(1, 0, 0)]
		private AnimationCurve xPosition = AnimationCurve.Linear(0, 0, 1, 0);
		
		[SerializeField]
		[Inspect]
		[Descriptor(0, 1, 0)]
		private AnimationCurve yPosition = AnimationCurve.Linear(0, 0, 1, 0);
		
		[SerializeField]
		[Inspect]
		[Descriptor(0, 0, 1)]
		private AnimationCurve zPosition = AnimationCurve.Linear(0, 0, 1, 0);
		
		private float time;
		private float maxTime;
		private Vector3 originPosition;

		public override void Enable ()
		{
			time = 0;
			// maxTime is the largest last-key time of the three curves, e.g. x ending at 2, y at 1
			// and z at 3 gives 3; each curve needs at least one key.
			float maxX = xPosition.keys[xPosition.keys.Length - 1].time;
			float maxY = yPosition.keys[yPosition.keys.Length - 1].time;
			float maxZ = zPosition.keys[zPosition.keys.Length - 1].time;
			
			if (maxX >= maxY && maxX >= maxZ)
				maxTime = maxX;
			else if (maxY >= maxX && maxY >= maxZ)
				maxTime = maxY;
			else
				maxTime = maxZ;
			
			if (target == null)
				return;
			
			GameObject root = target;
			
			// The origin is captured only when the target resolves, so offsets are relative to the
			// position at Enable.
			if (root != null)
				originPosition = root.transform.position;
		}

		public override bool Play ()
		{
			GameObject root = target;
			
			if (root == null)
				return true;
			
			// Time accumulates per frame, and the curve values are offsets added to
			// originPosition, not absolute positions. The action completes once time reaches
			// maxTime, or at once when the target is null.
			time += Time.deltaTime;
			
			root.transform.position = originPosition + new Vector3(xPosition.Evaluate(time), yPosition.Evaluate(time), zPosition.Evaluate(time));
			return time >= maxTime;
		}
	}
}
