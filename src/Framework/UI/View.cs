using System.Collections;
using UnityEngine;

namespace Framework.UI
{
	/// <summary>
	/// Base of the screens. The root of a view prefab holds the view with a Canvas; UIManager
	/// calls Init with the view info, then runs Intro, and Outro before it destroys the visual.
	/// Subclasses declare their own Awake, so nothing here relies on one.
	/// </summary>
	public class View : MonoBehaviour, IView
	{
		/// <summary>
		/// Plays the view's intro and outro; a view without an animator controller shows and
		/// closes at once.
		/// </summary>
		[SerializeField]
		protected Animator animator;

		[SerializeField]
		private bool permanent = false;

		private GameObject visual;

		public GameObject Visual
		{
			get { return visual; }
			set { visual = value; }
		}

		public bool Permanent
		{
			get { return permanent; }
		}

		public virtual void Init(IViewInfo viewInfo)
		{
		}

		public virtual void Start()
		{
		}

		/// <summary>
		/// Hands on to Destroy, so a view may clean up in either.
		/// </summary>
		public virtual void OnDestroy()
		{
			Destroy();
		}

		public virtual void Destroy()
		{
		}

		/// <summary>
		/// The intro is the state the controller starts in: it ends when that state's clip has
		/// played once or the controller has moved on to another state.
		/// </summary>
		public virtual IEnumerator Intro()
		{
			if (animator == null || animator.runtimeAnimatorController == null)
			{
				yield break;
			}

			AnimatorStateInfo intro = animator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo state = intro;
			while (state.shortNameHash == intro.shortNameHash && state.normalizedTime < 1f)
			{
				yield return null;
				state = animator.GetCurrentAnimatorStateInfo(0);
			}
		}

		/// <summary>
		/// Sets the "Outro" trigger and waits for the "Done" state, or for the end of the clip when
		/// the controller goes nowhere after it.
		/// </summary>
		public virtual IEnumerator Outro()
		{
			if (animator == null || animator.runtimeAnimatorController == null)
			{
				yield break;
			}

			animator.SetTrigger("Outro");
			AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
			while (!state.IsName("Done") && state.normalizedTime < 1f)
			{
				yield return null;
				state = animator.GetCurrentAnimatorStateInfo(0);
			}
		}

		/// <summary>
		/// Run by the loading transitions once the view is shown, before the loading view closes.
		/// </summary>
		public virtual IEnumerator Load()
		{
			yield break;
		}
	}
}
