/*
 * Base class for items placed on a runner pattern's grid. Each instance adds itself in Start to a
 * static list, which DestroyAllGpis uses to remove every registered item at once. When parented to
 * a Pattern, Start also records the item in that pattern's GPIs array at its SplineCoordinate
 * indices, and MoveToSplineCoordinates places and re-registers it along the module's spline. Use
 * reports to RunnerGameManager at most once. OnDestroy reports destruction and, if no destroyFX is
 * assigned, spawns the FXManager's shared DestroyGPI effect.
 */
using UnityEngine;
using Framework;
using Framework.Core;
using Framework.FX;
using System.Collections.Generic;

namespace GridBasedRunner
{
	public abstract class RunnerGPI : MonoBehaviour
	{
		[SerializeField]
		private FXDefinition destroyFX;
		[HideInInspector]
		public Pattern pattern;
		private bool markedForDestroy = false;
		protected bool alreadyUsed = false;
		private bool isQuitting = false;
		
		/// <summary>
		/// Shared by all subclasses; entries are added in Start and only removed by Clear, so
		/// destroyed objects remain until then and are skipped by the null check.
		/// </summary>
		private static List<RunnerGPI> AllGpis = new List<RunnerGPI>();
		public static void DestroyAllGpis()
		{
			for(int i=0;i<AllGpis.Count;i++)
			{
				RunnerGPI currentGpi = AllGpis[i];
				if(currentGpi != null)
				{
					Destroy(currentGpi.gameObject);
				}
			}
			AllGpis.Clear();
		}
		// Use this for initialization
		protected virtual void Start ()
		{
			AllGpis.Add(this);
			// Destroy is deferred to the end of the frame, so the rest of Start still runs for an
			// item placed below z 150.
			if(transform.position.z < 150)
				Destroy(gameObject);
			if(transform.parent == null)
				return;
			pattern = transform.parent.GetComponent<Pattern>();
			
			SplineCoordinate splCoord = GetComponent<SplineCoordinate>();
			if(splCoord != null)
				pattern.GPIs[splCoord.Binormal,splCoord.Height,splCoord.Distance] = this;
		}
		
		/// <summary>
		/// Spawns destroyFX before destroying; OnDestroy then sees destroyFX set and skips the
		/// shared fallback effect.
		/// </summary>
		public virtual void Destroy()
		{
			if(destroyFX)
			{
				destroyFX.Spawn(gameObject);
			}
			Destroy(gameObject);
		}
		
		public virtual void EffectAtPercent(float percent)
		{
			
		}

		public virtual void Enter()
		{
		}

		public virtual void Exit()
		{
			
		}

		public virtual void Use()
		{
			// The flag makes GpiUsed fire at most once per instance, even if Use is called again.
			if(alreadyUsed)
				return;
			alreadyUsed = true;
			RunnerGameManager.Instance.GpiUsed(this);
		}
		
		public void MoveToSplineCoordinates(SplineCoordinate splCoord)
		{
			// Without a spline, the item moves straight forward from its current position by
			// Distance grid cells of GridSizeDepth each.
			Vector3 splinePosition = transform.position+Vector3.forward*splCoord.Distance*pattern.GridSizeDepth;
			Quaternion splineRotation = Quaternion.identity;
			Vector3 tangeant = Vector3.forward;
			if(pattern.Module.Spline != null)
			{
				splinePosition = pattern.Module.Spline.GetPosition(splCoord.Distance*pattern.GridSizeDepth);
				splineRotation = pattern.Module.Spline.GetOrientation(splCoord.Distance*pattern.GridSizeDepth);
				tangeant = pattern.Module.Spline.GetTangeant(splCoord.Distance*pattern.GridSizeDepth);
			}
			Matrix4x4 srMatrix = Matrix4x4.TRS(splinePosition,splineRotation,Vector3.one);
			// The first column of the rotation matrix is the spline orientation's local right
			// axis.
			Vector3 currentBinormal = new Vector3(srMatrix.m00,srMatrix.m10,srMatrix.m20);
			
			Vector3 normal = currentBinormal.normalized;
			// These crosses rebuild an orthonormal frame from the tangent and that right axis, so
			// the lane and height offsets stay perpendicular to the path.
			Vector3 binormal = Vector3.Cross(tangeant,currentBinormal).normalized;
			Vector3 tg = tangeant.normalized;
			
			normal = Vector3.Cross(binormal,tg).normalized;
			tg = Vector3.Cross(normal,binormal).normalized;
			
			// Lanes are centred on the spline: with Width 4, Binormal 0 gives -2 lane widths along
			// normal and Binormal 3 gives +1, while Height steps along binormal by GridSizeHeight.
			transform.position = splinePosition+(float)splCoord.Height*binormal*pattern.GridSizeHeight+(float)(splCoord.Binormal-pattern.Width/2)*normal*pattern.GridSizeWidth;
			// Faces along the tangent with binormal as up.
			transform.rotation = Quaternion.LookRotation(tg,binormal);
			
			pattern.GPIs[splCoord.Binormal,splCoord.Height,splCoord.Distance] = this;
		}
		
		private void OnApplicationQuit()
		{
			isQuitting = true;
		}
		
		/// <summary>
		/// Unity's OnDestroy function
		/// </summary>
		private void OnDestroy()
		{
			// Nothing is reported or spawned while the application is quitting, and
			// markedForDestroy limits handling to one pass.
			if(isQuitting)
				return;
			if(markedForDestroy)
				return;
			markedForDestroy = true;
			// The manager is only told once the game reports it is ready.
			if(IXSARIA.GameManager.gameIsReady)
				RunnerGameManager.Instance.GpiDestroyed(this);
			if(destroyFX != null)
				return;
			// The fallback effect is spawned with 4f as its second argument.
			if(Manager<FXManager>.Instance.DestroyGPI != null)
				Manager<FXManager>.Instance.DestroyGPI.Spawn(gameObject,4f);
		}
	}
}
