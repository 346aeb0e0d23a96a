using System.Collections;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Starts a coroutine on whatever object hosts it.
	/// </summary>
	public delegate Coroutine CoroutineRunner(IEnumerator routine);

	/// <summary>
	/// An empty behaviour added to an object only to host its coroutines.
	/// </summary>
	public class CoroutineComponent : MonoBehaviour
	{
	}
}
