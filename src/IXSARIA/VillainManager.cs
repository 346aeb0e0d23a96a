/*
 * Holds a serialized map from villain type to VillainData and returns the entry for a given type,
 * or null when that type has no entry.
 */
using Framework;
using IXSARIA;
using UnityEngine;

namespace IXSARIA
{
	[System.Serializable]
	public class VillainDataDictionary : Framework.Core.UDictionary<EVillain, VillainData>
	{
	}

	public class VillainManager : Manager<VillainManager>
	{
		[SerializeField]
		VillainDataDictionary villainsData;
		
		public VillainDataDictionary VillainsData
		{
			get { return villainsData; }
		}
		
		public VillainData GetVillainDataFromType( EVillain villain )
		{
			VillainData result = null;
			if ( villainsData.TryGetValue( villain, out result ) )
			{
				return result;
			}

			return null;
		}
	}
}
