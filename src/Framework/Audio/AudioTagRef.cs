/*
 * Component that attaches a single AudioTag to a GameObject.
 */
using UnityEngine;

namespace Framework.Audio
{
	public class AudioTagRef : MonoBehaviour
	{
		public AudioTag audioTag;
	}
}
