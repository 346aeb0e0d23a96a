/*
 * Represents one track segment that can be linked to others through Next and Previous. On Awake it
 * takes the Spline and LoftComponent from its own object. With a spline, its length and end point
 * come from the spline; without one, the segment runs straight along world forward for
 * LengthIfNoSpline.
 */
using Framework.Pathing;
using Framework.ProceduralGeneration;
using Framework.ProceduralGeneration.Modifiers;
using UnityEngine;

namespace GridBasedRunner
{
	public class Module : MonoBehaviour
	{
		public float AbsoluteDistanceAtStart;
		public int SpawnedIndex = 0;

		public Framework.Pathing.Spline Spline;
		public float LengthIfNoSpline;
		public LoftComponent LoftComponent;

		public Pattern Pattern;

		public Module Next;
		public Module Previous;

		public float ModuleLength => Spline != null ? Spline.TotalLength : LengthIfNoSpline;
		public Vector3 EndPosition {
			get {
				if(Spline != null) {
					// The last node's position is added to the module's position, so node
					// positions are treated as plain offsets.
					return transform.position + Spline.Nodes[Spline.Nodes.Count - 1].Position;
				} else {
					return transform.position + Vector3.forward * ModuleLength;
				}
			}
		}

		void Awake() {
			Spline = GetComponent<Framework.Pathing.Spline>();

			LoftComponent = GetComponent<LoftComponent>();
		}
	}
}
