using System.Collections;
using UnityEngine;

namespace Framework.UI
{
	/// <summary>
	/// What UIManager shows: it is found on the root of the view's prefab, given its info by Init,
	/// bound to the instantiated prefab through Visual, and driven through Intro, Load and Outro.
	/// </summary>
	public interface IView
	{
		/// <summary>
		/// The instantiated prefab; UIManager destroys it when the view closes.
		/// </summary>
		GameObject Visual { get; set; }

		/// <summary>
		/// A permanent view keeps its loaded prefab cached after it closes.
		/// </summary>
		bool Permanent { get; }

		void Init(IViewInfo viewInfo);

		IEnumerator Intro();

		IEnumerator Outro();

		IEnumerator Load();
	}
}
