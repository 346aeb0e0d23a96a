/*
 * Gives subclasses collider, rigidbody and transform properties that hide the MonoBehaviour
 * members of the same names; they read fields that UpdateCache fills during Awake. A subclass that
 * overrides Awake must call base.Awake or UpdateCache, or the properties stay null. Components
 * added or removed later appear only after UpdateCache runs again.
 */
#region Headers
using UnityEngine;

#endregion Headers


namespace Framework
{
	public abstract class CachedMonoBehaviour : MonoBehaviour
	{
		protected CachedMonoBehaviour() {}
		#region Properties
		#region Component Cache::Properties

		public new Collider             collider
		{
			get { return cachedCollider; }
		}

		public new Rigidbody            rigidbody
		{
			get { return cachedrigidbody; }
		}

		public new Transform            transform
		{
			get { return cachedtransform; }
		}

		private Collider                cachedCollider;
		private Rigidbody               cachedrigidbody;
		private Transform               cachedtransform;
		#endregion
		#endregion
		
		#region Core
		#region Core::Public Methods

		protected virtual void          Awake                           ()
		{
			UpdateCache();
		}

		#endregion
		#endregion


		#region Component Cache::Public Methods

		protected void                  UpdateCache                     ()
		{
			cachedCollider = GetComponent<Collider>();
			cachedrigidbody = GetComponent<Rigidbody>();
			cachedtransform = GetComponent<Transform>();
		}
		#endregion
	}
}
