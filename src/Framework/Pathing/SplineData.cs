/*
 * Abstract base for spline components; Draw is a no-op unless a subclass overrides it.
 */
using Framework.Core;
using UnityEngine;

namespace Framework.Pathing
{
	[AdvancedInspector]
	public abstract class SplineData : ComponentMonoBehaviour
	{
		public virtual void Draw( Spline.Node node )
		{
		}
	}
}
