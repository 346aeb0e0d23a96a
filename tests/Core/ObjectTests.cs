using System;
using System.Linq;
using Framework;
using Framework.Core;
using Framework.Pooling;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
	public class ObjectTests : EngineTest
	{
		/// <summary>
		/// A prefab from the tests' Resources runs its game components: the Universe wakes (Awake) and
		/// loads the profile (Start), the spawner spawns (Start), the spawned SelfDestruct counts down
		/// (Update), a TimeManager transition runs as a coroutine on the Universe, and the Universe's
		/// object outlives a scene load.
		/// </summary>
		[Fact]
		public void PrefabComponentsRunTheirLifecycle()
		{
			GameObject root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Core/Lifecycle"));
			Assert.Same(root.GetComponent<Universe>(), Universe.Instance);

			Frames(1);
			GameObject spawned = EngineLoop.SceneObjects.Single(o => o.name.StartsWith("Spawned"));
			Assert.Same(root.transform, spawned.transform.parent);
			Assert.NotNull(Preference.ActiveProfile);

			TimeManager.SetTarget(0.5f, 0.3f);
			Frames(15);
			Assert.True(spawned == null);
			Assert.Equal(0.5f, Time.timeScale);

			UnityEngine.SceneManagement.SceneManager.LoadScene("EmptyScene");
			Assert.False(root == null);
		}

		/// <summary>J18: an object's ID kept in its Metadata finds the object again; the lookup adds no Metadata to other objects.</summary>
		[Fact]
		public void ObjectIdsFindTheirObjects()
		{
			GameObject tagged = new GameObject("tagged");
			GameObject plain = new GameObject("plain");
			ObjectID id = ScriptableObject.CreateInstance<ObjectID>();
			id.ID = Guid.NewGuid();
			Metadata.GetComponent(tagged).Data[ObjectID.TAG] = id;

			ObjectID.Refresh();

			Assert.Same(tagged, ObjectID.GetObject(id.ID));
			Assert.Equal(id.ID, ObjectID.GetID(tagged));
			Assert.Null(ObjectID.GetObject(Guid.NewGuid()));
			Assert.Null(plain.GetComponent<Metadata>());
		}

		/// <summary>J18: a poolable SelfDestruct object goes back to its pool and is reused by the next spawn.</summary>
		[Fact]
		public void PooledSelfDestructObjectsAreReused()
		{
			GameObject prefab = new GameObject("pooled");
			prefab.AddComponent<PoolableObject>();
			prefab.AddComponent<SelfDestruct>().delay = 0.1f;
			prefab.SetActive(false);

			GameObject first = Pool.Instantiate(prefab, Vector3.one, Quaternion.identity);
			Assert.True(first.activeSelf);
			Frames(5);
			Assert.False(first.activeSelf);
			Assert.False(first == null);

			GameObject second = Pool.Instantiate(prefab, Vector3.zero, Quaternion.identity);
			Assert.Same(first, second);
			Assert.True(second.activeSelf);
		}
	}
}
