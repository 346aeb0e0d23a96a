using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// One choice of a Dropdown: the dropdown shows positionOn on the chosen button and
	/// positionOff on the others.
	/// </summary>
	public class FilterButton : MonoBehaviour
	{
		public GameObject positionOn;
		public GameObject positionOff;
	}
}
