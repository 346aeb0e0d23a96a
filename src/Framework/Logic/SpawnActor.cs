/*
 * Actor that owns one spawned copy of a template object. Enable spawns the copy when spawnOnStart
 * is set and a template exists, and Disable destroys it when unspawnOnEnd is set. Spawn does
 * nothing while an instance is alive, so repeated calls keep a single copy.
 */
using DebugView;
using UnityEngine;

namespace Framework.Logic
{
	/// <summary>
	/// Spawn actor.
	/// </summary>
	[AddComponentMenu("")]
	public class SpawnActor : LogicActor
	{
		private GameObject template;
		protected GameObject instance;

		[Inspect] public bool spawnOnStart = true;
		[Inspect] public bool unspawnOnEnd = true;

		[DontAllowSceneObject]
		[Inspect]
		public GameObject Template 
		{ 
			get
			{
				return template;
			}
			set
			{
				template = value;
			}
		}

		public override GameObject Instance 
		{ 
			get
			{
				return instance;
			}
			set
			{
				instance = value;
			}
		}

		public override void Enable()
		{
			if (spawnOnStart && template)
			{
				Spawn();
			}
		}

		public override void Disable()
		{
			if (unspawnOnEnd && instance)
			{
				Unspawn();
			}
		}

		public virtual void Spawn()
		{
			if (!instance)
				instance = (GameObject)GameObject.Instantiate(template);
		}

		public virtual void Unspawn()
		{
			Destroy(instance);
			instance = null;
		}
	}
}
