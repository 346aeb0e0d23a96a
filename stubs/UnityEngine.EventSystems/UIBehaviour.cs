// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity engine): the base of every UI component. Its lifecycle
// methods are protected virtuals that the engine calls as messages (found by name) and that the game's UI subclasses
// override and chain to with base.X().
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour()
		{
		}

		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		/// <summary>Called by Unity's animation system after it wrote animated fields; the stand-in never animates.</summary>
		protected virtual void OnDidApplyAnimationProperties()
		{
		}

		public virtual bool IsActive() => isActiveAndEnabled;
	}
}
