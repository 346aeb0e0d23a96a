/*
 * Condition that is true when the target object stays inside the trigger object's collider. Init
 * subscribes to the trigger's EventRouter TriggerStayed event, and the handler sets a flag when
 * the colliding object is the target. Play is false until Enable runs, or when no router was
 * found.
 */
using UnityEngine;

using DebugView;

namespace Framework.Logic
{
	/// <summary>
	/// Trigger condition.
	/// </summary>
	[AdvancedInspector, AddComponentMenu(""), Descriptor(Name = "Trigger Zone")]
	public class TriggerCondition : LogicCondition
	{
		[Inspect] public GameObjectReference target;
		[Inspect] public GameObjectReference trigger;

		private EventRouter sender;

		private bool collided = false, started = false;

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public override void Init()
		{
			GameObject trigger = (GameObject)this.trigger;
			if (trigger)
				sender = trigger.GetComponent<EventRouter>();

			if (sender)
				sender.TriggerStayed += TriggerStayed;
		}

		/// <summary>
		/// The flag is cleared every fixed step, so it stays true only while stay events keep
		/// arriving.
		/// </summary>
		private void FixedUpdate()
		{
			collided = false;
		}

		protected void TriggerStayed(object sender, Collider collider)
		{
			GameObject target = (GameObject)this.target;
			if (target && target == collider.gameObject)
			{
				collided = true;
			}
		}

		public override void Enable()
		{
			started = true;
		}

		/// <summary>
		/// Play this instance.
		/// </summary>
		public override bool Play()
		{
			if (!started || sender == null) return false;
			return collided;
		}

		public override void Disable ()
		{
			started = false;

			base.Disable ();
		}
	}
}
