/*
 * Exposes a content-warning bypass flag whose getter returns false regardless of the serialized
 * field value.
 */
using UnityEngine;
using Framework;

namespace IXSARIA
{
	public class DebugManager : Manager<DebugManager>
	{
		[SerializeField]private bool bypassUnavailableContentWarning;

		public bool BypassUnavailableContentWarning
		{
        	get
        	{
				return false; 
        	}
		}
	}
}
