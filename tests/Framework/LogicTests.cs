/*
 * Exercises the logic components built into Framework prefabs: a trigger-zone switch, a click
 * switch, a switch with no condition, an enable action, a clicked condition and a play-scene
 * action. Each test spawns its prefab from Resources, runs frames through EngineTest and asserts
 * on the objects the actions touched. The condition tests check the edges: actions play when a
 * condition turns true, not again while it stays true.
 */
using System;
using Framework;
using Framework.Logic;
using Framework.Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rig
{
	public class LogicTests : EngineTest
	{
		private static GameObject Spawn(string prefab)
		{
			return (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Framework/" + prefab));
		}

		/// <summary>
		/// Gives an object the saved id a GameObjectReference resolves through, as the editor does.
		/// </summary>
		private static void Identify(GameObject go)
		{
			// Each object gets a fresh Guid in its Metadata under ObjectID.TAG. Both the player
			// and the zone are identified before ObjectID.Refresh, since the references resolve
			// only through those ids.
			var id = ScriptableObject.CreateInstance<ObjectID>();
			id.ID = Guid.NewGuid();
			Metadata.GetComponent(go).Data[ObjectID.TAG] = id;
		}

		[Fact]
		public void TriggerZoneSwitchOpensTheDoorOnEntryAndClosesItOnExit()
		{
			GameObject room = Spawn("DoorSwitch");
			GameObject door = room.transform.Find("Door").gameObject;
			GameObject zone = room.transform.Find("Zone").gameObject;
			var zoneBox = zone.AddComponent<BoxCollider>();
			zoneBox.isTrigger = true;
			// The zone is a 4-unit trigger box. The test puts the player at x = 20 to be outside
			// it and at x = 1 to be inside it.
			zoneBox.size = new Vector3(4, 4, 4);
			var player = new GameObject("Player");
			player.AddComponent<BoxCollider>();
			player.transform.position = new Vector3(20, 0, 0);
			Identify(player);
			Identify(zone);
			ObjectID.Refresh();
			var condition = room.GetComponent<TriggerCondition>();
			condition.target = player;
			condition.trigger = zone;

			// The player starts outside, so after five frames the door must still be shut.
			Frames(5);
			Assert.False(door.activeSelf);

			player.transform.position = new Vector3(1, 0, 0);
			Frames(3);
			Assert.True(door.activeSelf);

			// Only the edge plays the actions: a door closed while the player stays is left shut.
			door.SetActive(false);
			Frames(3);
			Assert.False(door.activeSelf);

			// Reopened by hand so that closing it on leaving the zone shows the exit edge played
			// its actions.
			door.SetActive(true);
			player.transform.position = new Vector3(20, 0, 0);
			Frames(3);
			Assert.False(door.activeSelf);
		}

		[Fact]
		public void ClickedSwitchOpensTheDoorWhenItsButtonIsClicked()
		{
			GameObject door = Spawn("ClickSwitch").transform.Find("Door").gameObject;
			Frames(2);
			Assert.False(door.activeSelf);

			// Click is expected to find the object named Button and report success; the door opens
			// only after later frames run.
			Assert.True(EngineLoop.Click("Button"));
			Frames(2);
			Assert.True(door.activeSelf);
		}

		[Fact]
		public void SwitchWithoutConditionPlaysEachActionOnItsFirstUpdate()
		{
			GameObject root = Spawn("ActionsSwitch");
			Transform crate = root.transform.Find("Crate");
			Transform shelf = root.transform.Find("Shelf");
			GameObject camera = root.transform.Find("Camera").gameObject;

			// One frame must be enough for every action: reparenting the crate to the shelf and
			// placing it at (5, 1, 0), disabling the lamp's EventRouter, starting the puppet's
			// Wave state and making the child camera the main one at (0, 0, -7).
			Frames(1);

			Assert.Same(shelf, crate.parent);
			Assert.Equal(new Vector3(5, 1, 0), crate.position);
			Assert.False(root.transform.Find("Lamp").GetComponent<EventRouter>().enabled);
			Assert.True(root.transform.Find("Puppet").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Wave"));
			Assert.Same(camera, UnityEngine.Camera.main.gameObject);
			Assert.Equal(new Vector3(0, 0, -7), camera.transform.position);

			// Later updates with the same (absent) condition play nothing again.
			crate.parent = null;
			Frames(2);
			Assert.Null(crate.parent);
		}

		[Fact]
		public void EnableActionSkipsAMissingTargetAndSetsTheNextOnes()
		{
			GameObject root = Spawn("EnableSwitch");

			// The prefab's enable action has a missing target before the lamp; the lamp must still
			// be disabled after one frame.
			Frames(1);

			Assert.False(root.transform.Find("Lamp").GetComponent<EventRouter>().enabled);
		}

		[Fact]
		public void ClickedConditionWithoutARouterStaysFalse()
		{
			// A bare GameObject without a router: Enable, Play and Disable must run without error,
			// and Play must report false.
			ClickedCondition condition = new GameObject("Switch").AddComponent<ClickedCondition>();

			condition.Enable();
			Assert.False(condition.Play());
			condition.Disable();
		}

		/// <summary>Play Scene, enabled again after its scene resolved (as a stage clip re-enables its action), starts the scene again.</summary>
		[Fact]
		public void PlaySceneActionStartsItsSceneOnEachRun()
		{
			GameObject director = Spawn("PlaySceneDirector");
			var action = director.GetComponent<PlaySceneAction>();
			Stage scene = director.GetComponentInChildren<Stage>();
			// The scene is checked before the action first runs.
			scene.CheckIntegrity();

			action.Enable();
			// Play returns false because the action does not finish at once; two frames later the
			// scene has resolved.
			Assert.False(action.Play());
			Frames(2);
			Assert.Equal(SceneState.Resolved, scene.State);

			// A second Enable must restart the scene: its State is Play straight away, with no
			// frame run.
			action.Enable();
			Assert.False(action.Play());
			Assert.Equal(SceneState.Play, scene.State);
		}
	}
}
