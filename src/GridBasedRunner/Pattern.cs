/*
 * Holds a grid of RunnerGPI items indexed by lateral column, height and distance step. In edit
 * mode it places each child carrying a SplineCoordinate onto the module's spline every frame and
 * records that child's RunnerGPI in the matching grid cell. Volume queries look at a cell and the
 * cell one step behind it.
 */
using UnityEngine;

namespace GridBasedRunner
{
	[ExecuteInEditMode]
	public class Pattern : MonoBehaviour
	{
		public Module Module;
		public Module ModuleOverride;
		public float Difficulty = 1;
		public float GridSizeWidth = 1;
		public float GridSizeDepth = 1;
		public float GridSizeHeight = 1;

		public int Width = 3;
		public int Height = 4;

		[HideInInspector]
		public RunnerGPI[,,] GPIs = new RunnerGPI[3, 4, 100];
		/// <summary>
		/// The segment length is counted in depth steps, and ModuleOverride takes precedence over
		/// Module. For example, 10.4 units with GridSizeDepth 1 rounds to 10.
		/// </summary>
		public int Length => ModuleOverride != null ? Mathf.RoundToInt(ModuleOverride.ModuleLength / GridSizeDepth) : Mathf.RoundToInt(Module.ModuleLength / GridSizeDepth);

		public RunnerGPI GetGpiAtCoord(int X, int Y, int Z)
		{
			return GPIs[X, Y, Z];
		}

		public RunnerGPI GetGpiAtCoord(IntVector3 coord)
		{
			// A coordinate at or beyond the upper bound of any dimension returns null instead of
			// throwing.
			if (coord.X >= GPIs.GetLength(0) || coord.Y >= GPIs.GetLength(1) || coord.Z >= GPIs.GetLength(2))
				return null;

			return GPIs[coord.X, coord.Y, coord.Z];
		}

		public bool isVolumeAtCoord(IntVector3 coord)
		{
			var gpi = GetGpiAtCoord(coord);

			if (gpi is Obstacle && (gpi as Obstacle).IsVolume)
				return true;

			// A volume obstacle also covers the next distance step. The Z >= 1 guard keeps the
			// backward lookup from reaching index -1.
			var offset = new IntVector3(0, 0, -1);
			if (coord.Z >= 1)
			{
				var previousGpi = GetGpiAtCoord(coord + offset);
				if (previousGpi is Obstacle && (previousGpi as Obstacle).IsVolume)
					return true;
			}

			return false;
		}

		void Update()
		{
			// This runs only outside play mode, so children snap to the spline while the scene is
			// being edited.
			if (!Application.isPlaying)
				MoveToSplineCoordinates();
		}

		public void MoveToSplineCoordinates()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i);
				var splineCoordinate = child.GetComponent<SplineCoordinate>();

				if (splineCoordinate == null)
					continue;
				if (Module == null)
					continue;

				// Without a spline, distance maps straight along world forward. For example,
				// Distance 5 with GridSizeDepth 2 lands 10 units ahead.
				var position = transform.position + Vector3.forward * splineCoordinate.Distance * GridSizeDepth;
				if (Module.Spline != null)
				{
					position = Module.Spline.GetPosition(splineCoordinate.Distance * GridSizeDepth);
				}
				var rotation = Quaternion.identity;
				if (Module.Spline != null)
				{
					rotation = Module.Spline.GetOrientation(splineCoordinate.Distance * GridSizeDepth);
				}
				var tangeant = Vector3.forward;
				if (Module.Spline != null)
				{
					tangeant = Module.Spline.GetTangeant(splineCoordinate.Distance * GridSizeDepth);
				}
				var worldMat = Matrix4x4.TRS(position, rotation, Vector3.one);

				// This is the first matrix column, the orientation's right axis. The cross
				// products below build an orthonormal frame with the tangent as forward.
				var normal = new Vector3(worldMat.m00, worldMat.m10, worldMat.m20);
				var binormal = normal.normalized;
				var newNormal = Vector3.Cross(tangeant, normal).normalized;
				var newTangeant = tangeant.normalized;
				binormal = Vector3.Cross(newNormal, newTangeant).normalized;
				newTangeant = Vector3.Cross(binormal, newNormal).normalized;

				// Width / 2 uses integer division, which centres the columns. With Width 3,
				// Binormal 0, 1 and 2 give offsets of -1, 0 and 1 times GridSizeWidth.
				child.transform.position = position + splineCoordinate.Height * newNormal * GridSizeHeight + (splineCoordinate.Binormal - Width / 2) * binormal * GridSizeWidth;
				child.transform.rotation = Quaternion.LookRotation(newTangeant, newNormal);

				var gpi = child.GetComponent<RunnerGPI>();
				if (gpi != null)
				{
					GPIs[splineCoordinate.Binormal, splineCoordinate.Height, splineCoordinate.Distance] = gpi;
				}
			}
		}

		public void AddGpi(IntVector3 coord, RunnerGPI runnerGpi)
		{
			GPIs[coord.X, coord.Y, coord.Z] = runnerGpi;
		}

		public void RemoveGpi(IntVector3 coord)
		{
			// Coordinates outside the grid on any side are ignored rather than throwing.
			if (coord.X < 0)
				return;
			if (coord.Y < 0)
				return;
			if (coord.Z < 0)
				return;
			if (coord.X >= GPIs.GetLength(0))
				return;
			if (coord.Y >= GPIs.GetLength(1))
				return;
			if (coord.Z >= GPIs.GetLength(2))
				return;

			GPIs[coord.X, coord.Y, coord.Z] = null;
		}
	}
}
