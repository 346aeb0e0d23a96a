using System;
using System.Linq;
using System.Threading;
using Framework.AssetBundle;
using Framework.Audio;
using Framework.UI;
using Game.Tests.Run;
using Game.Tests.Screens;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.AudioLocalization
{
	/// <summary>
	/// J6 on the booted game's AudioManager (its statics outlive EngineLoop.Reset): the audio items of
	/// Resources/Audio are loaded when the asset-bundle database reports an update, and tags play through
	/// the AudioContainer of the boot prefab, heard by the listener of the boot prefab's main camera.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class AudioTests : IDisposable
	{
		private readonly BootedGame game;

		public AudioTests(BootedGame game)
		{
			this.game = game;
			if (!AudioManager.GetCategory(AudioCategory.MUSIC).AudioItems.All(i => i.AudioCategory != null))
			{
				AssetBundleDatabase.UpdateBundles();
				Assert.True(FramesUntil(() => AudioManager.GetCategory(AudioCategory.MUSIC).AudioItems.All(i => i.AudioCategory != null)));
			}
			game.CloseAll<IView>();
			AudioManager.StopAll();
		}

		public void Dispose()
		{
			AudioManager.StopAll();
			game.Frames(1);
		}

		private bool FramesUntil(Func<bool> done)
		{
			for (int i = 0; i < 300 && !done(); i++)
			{
				game.Frames(1);
				Thread.Sleep(5);
			}
			return done();
		}

		private static AudioItem Item(string name, AudioPickSubItemMode pick, int subItems)
		{
			AudioItem item = ScriptableObject.CreateInstance<AudioItem>();
			item.name = name;
			item.pickMode = pick;
			item.loopMode = AudioLoopMode.LoopSubItem;
			item.subItems = Enumerable.Range(0, subItems).Select(i => new AudioSubItem { clip = new AudioClip { name = name + i } }).ToArray();
			AudioManager.AddToCategory(AudioManager.GetCategory("SFX"), item);
			return AudioManager.GetAudioItem(name);
		}

		private static int Picked(AudioObject played)
		{
			return played == null ? -1 : Array.IndexOf(played.AudioItem.subItems, played.SubItem);
		}

		/// <summary>J6: a tag plays its item on a pooled audio object with the item's settings; Stop fades it out.</summary>
		[Fact]
		public void PlayByTag_PlaysTheItemOnAnAudioObject_AndStopByTagFadesItOut()
		{
			AudioObject swap = AudioManager.Play(AudioTag.SFX_SWAP_HERO);
			AudioSource source = swap.GetComponent<AudioSource>();
			Assert.Equal("sfx_swap_hero", source.clip.name);
			Assert.Equal(0.8f, source.volume, 4);
			Assert.InRange(source.pitch, AudioObject.TransformPitch(-1), AudioObject.TransformPitch(1));
			Assert.Equal("SFX", swap.Category.name);
			game.Frames(2);
			Assert.False(AudioManager.IsPlaying(AudioTag.SFX_SWAP_HERO));

			AudioObject jump1 = AudioManager.Play(AudioTag.SFX_JUMP);
			AudioObject jump2 = AudioManager.Play(AudioTag.SFX_JUMP);
			Assert.NotEqual(jump1.SubItem, jump2.SubItem);

			AudioObject fury = AudioManager.Play(AudioTag.SFX_FURY_LOOP);
			game.Frames(2);
			Assert.True(AudioManager.IsPlaying(AudioTag.SFX_FURY_LOOP));
			Assert.True(AudioManager.Stop(AudioTag.SFX_FURY_LOOP));
			Assert.True(fury.IsFadingOut);
			game.Frames(3);
			Assert.True(fury.IsPlaying);
			Assert.InRange(fury.GetComponent<AudioSource>().volume, 0.01f, 0.99f);
			game.Frames(6);
			Assert.False(fury.IsPlaying);
			Assert.False(AudioManager.IsPlaying(AudioTag.SFX_FURY_LOOP));
		}

		/// <summary>
		/// J6 through the game's own main camera: the chapter screen plays the menu music in front of its listener
		/// (the same music is not restarted), a jump in a run sounds, and the result screen's music (won or lost) replaces it.
		/// </summary>
		[Fact]
		public void TheMainCameraHearsTheMenuMusic_AJumpInARun_AndTheResultMusic()
		{
			ScreenDriver.Reset(game);
			ScreenDriver.Show<ChapterSelectionScreen>(game, ViewLayers.Main);
			AudioObject menu = AudioManager.GetCurrentMusic();
			Assert.Equal("MUSIC_MENU", menu.AudioItem.name);
			Assert.Same(UnityEngine.Camera.main.GetComponent<AudioListener>().transform, menu.transform.parent);
			Assert.True(menu.GetComponent<AudioSource>().loop);
			Assert.Null(AudioManager.Play(AudioTag.MUSIC_MENU, true));
			Assert.True(menu.IsPlaying);
			game.CloseAll<IView>();

			RunDriver.StartRun(game, "Level/Missions/Travel");
			game.Frames(5);
			EngineLoop.PressKey(KeyCode.UpArrow);
			Assert.True(game.FramesUntil(() => AudioManager.IsPlaying(AudioTag.SFX_JUMP), 3), "no jump sound");
			// Unsteered, the heroes may fall before the finish: then the revive prompt is declined and the mission fails.
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<MissionOverScreen>() != null || UIManager.GetInstance<ReviveScreen>() != null, 1200), "the run never ended");
			if (UIManager.GetInstance<ReviveScreen>() != null)
			{
				ScreenDriver.WaitFor<ReviveScreen>(game);
				ScreenDriver.Tap("SkipRevive");
			}
			ScreenDriver.WaitFor<MissionOverScreen>(game);
			ScreenDriver.Tap("Continue");
			// The challenges recap comes first when challenges are running.
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<MissionResultScreen>() != null || UIManager.GetInstance<ChallengesRecapScreen>() != null));
			if (UIManager.GetInstance<ChallengesRecapScreen>() != null)
			{
				ScreenDriver.WaitFor<ChallengesRecapScreen>(game);
				ScreenDriver.Tap("RecapContinue");
			}
			ScreenDriver.WaitFor<MissionResultScreen>(game);
			Assert.StartsWith("MUSIC_RESULT_", AudioManager.GetCurrentMusic().AudioItem.name);
			RunDriver.EndRun(game);
		}

		[Theory]
		[InlineData(AudioPickSubItemMode.Sequence, 3, "0 1 2 0")]
		[InlineData(AudioPickSubItemMode.Disabled, 3, "-1 -1 -1 -1")]
		[InlineData(AudioPickSubItemMode.Disabled, 1, "0 0 0 0")]
		[InlineData(AudioPickSubItemMode.AllSimultaneously, 3, "2 2 2 2")]
		[InlineData(AudioPickSubItemMode.RandomNotSameTwice, 2, "1 0 1 0")]
		public void SubItemPick_FollowsThePickMode(AudioPickSubItemMode mode, int subItems, string expected)
		{
			// Seeded so that the first random pick is 1; after it, never the same twice.
			UnityEngine.Random.InitState(2);
			AudioItem item = Item("Pick" + mode + subItems, mode, subItems);
			string picks = string.Join(" ", Enumerable.Range(0, 4).Select(i => Picked(AudioManager.Play(item))));
			Assert.Equal(expected, picks);
		}

		[Fact]
		public void InstanceCap_FadesOutTheOldest_AndMinTimeBetweenPlayRefusesEarlyPlays()
		{
			AudioItem item = Item("Capped", AudioPickSubItemMode.Random, 1);
			item.maxInstanceCount = 2;
			AudioObject first = AudioManager.Play(item);
			game.Frames(1);
			AudioManager.Play(item);
			game.Frames(1);
			AudioManager.Play(item);
			Assert.True(first.IsFadingOut);
			game.Frames(8);
			Assert.False(first.IsPlaying);
			Assert.Equal(2, AudioManager.GetPlayingAudioObjectsCount(item));

			item.minTimeBetweenPlay = 0.5f;
			game.Frames(20);
			Assert.NotNull(AudioManager.Play(item));
			Assert.Null(AudioManager.Play(item));
			game.Frames(20);
			Assert.NotNull(AudioManager.Play(item));
		}

		[Fact]
		public void Volume_IsSubItemTimesItemTimesCallTimesCategoryTimesMaster()
		{
			AudioItem item = Item("Volumes", AudioPickSubItemMode.Random, 1);
			item.subItems[0].volume = 0.5f;
			item.volume = 0.8f;
			AudioCategory sfx = AudioManager.GetCategory("SFX");
			sfx.volume = 0.5f;
			try
			{
				AudioObject played = AudioManager.Play(item, 0.5f);
				Assert.Equal(0.1f, played.GetComponent<AudioSource>().volume, 4);
				game.Frames(1);
				AudioManager.SetGlobalVolume(0.5f);
				Assert.Equal(0.05f, played.GetComponent<AudioSource>().volume, 4);
			}
			finally
			{
				sfx.volume = 1f;
				AudioManager.SetGlobalVolume(1f);
			}
		}

		[Fact]
		public void PauseAllPausesEverySound_AndStopAllSfxLeavesTheMusicPlaying()
		{
			AudioObject music = AudioManager.Play(AudioTag.MUSIC_BOSS_APPROACH, true);
			AudioObject loop = AudioManager.Play(AudioTag.SFX_LOBO_LOOP);
			game.Frames(1);

			AudioManager.PauseAll(false);
			Assert.True(loop.IsPaused);
			Assert.True(music.IsPaused);
			AudioManager.UnpauseAll(false);
			Assert.False(loop.IsPaused);
			Assert.False(music.IsPaused);

			AudioManager.StopAllSFX();
			Assert.False(loop.IsPlaying);
			Assert.True(music.IsPlaying);
		}

		[Fact]
		public void Playlist_GoesOnToTheNextTrackWhenOneEnds_AndStopsAfterTheLast()
		{
			AudioItem menu = AudioManager.GetAudioItem("MUSIC_MENU");
			AudioItem chapter = AudioManager.GetAudioItem("MUSIC_NEW_CHAPTER");
			AudioItem boss = AudioManager.GetAudioItem("MUSIC_BOSS_APPROACH");
			AudioManager.SetMusicPlaylist(new[] { menu, chapter, boss });

			Assert.Same(menu, AudioManager.PlayMusicPlaylist().AudioItem);
			Assert.True(AudioManager.IsPlaylistPlaying());
			Assert.Same(chapter, AudioManager.PlayNextMusicOnPlaylist().AudioItem);
			Assert.True(FramesUntil(() => AudioManager.GetCurrentMusic() != null && AudioManager.GetCurrentMusic().AudioItem == boss));
			Assert.True(FramesUntil(() => !AudioManager.IsPlaylistPlaying()));
			game.Frames(1);
			Assert.Null(AudioManager.GetCurrentMusic());
			AudioManager.ClearPlaylist();
		}

		/// <summary>A sound whose item is in no category is stopped with the others.</summary>
		[Fact]
		public void StopAllSfx_StopsASoundOfNoCategory()
		{
			AudioItem loose = ScriptableObject.CreateInstance<AudioItem>();
			loose.loopMode = AudioLoopMode.LoopSubItem;
			loose.subItems = new[] { new AudioSubItem { clip = new AudioClip { name = "loose" } } };
			loose.OnLoad();
			AudioObject played = AudioManager.Play(loose);
			AudioManager.StopAllSFX();
			Assert.False(played.IsPlaying);
			Assert.Equal("ITEM: No Item.", new AudioSubItem { subItemType = AudioSubItemType.Item }.ToString());
		}

		/// <summary>With a crossfade time set, new music fades in while the old music fades out.</summary>
		[Fact]
		public void NewMusic_CrossfadesWithTheOldMusic()
		{
			AudioManager.Instance.musicCrossFadeTime = 0.5f;
			try
			{
				AudioObject menu = AudioManager.Play(AudioTag.MUSIC_MENU, true);
				game.Frames(2);
				AudioObject boss = AudioManager.Play(AudioTag.MUSIC_BOSS_APPROACH, true);
				game.Frames(5);
				Assert.True(menu.IsPlaying);
				Assert.InRange(menu.GetComponent<AudioSource>().volume, 0.01f, 0.99f);
				Assert.InRange(boss.GetComponent<AudioSource>().volume, 0.01f, 0.99f);
				game.Frames(15);
				Assert.False(menu.IsPlaying);
				Assert.Same(boss, AudioManager.GetCurrentMusic());
			}
			finally
			{
				AudioManager.Instance.musicCrossFadeTime = 0f;
			}
		}

		/// <summary>Music with an intro goes on to its main track once the intro has played.</summary>
		[Fact]
		public void MusicWithIntro_GoesOnToTheMainTrack()
		{
			AudioItem boss = AudioManager.GetAudioItem("MUSIC_BOSS_APPROACH");
			AudioManager.PlayMusicWithIntro(AudioManager.GetAudioItem("MUSIC_MENU"), boss);
			game.Frames(3);
			Assert.Same(boss, AudioManager.GetCurrentMusic().AudioItem);
		}

		/// <summary>Music the user turned off stays paused when the application gets its focus back.</summary>
		[Fact]
		public void DisabledMusic_StaysPausedWhenTheFocusComesBack()
		{
			AudioObject music = AudioManager.Play(AudioTag.MUSIC_NEW_CHAPTER, true);
			game.Frames(1);
			AudioManager.EnableMusic(false);
			try
			{
				EngineLoop.ApplicationFocus(false);
				EngineLoop.ApplicationFocus(true);
				game.Frames(2);
				Assert.True(music.IsPaused);
			}
			finally
			{
				AudioManager.EnableMusic(true);
			}
		}

		/// <summary>J49: the animator helpers that sound: a state's sound on enter, the menu music when the chapter cinematic ends.</summary>
		[Fact]
		public void StateBehaviours_PlayTheirSoundOnEnter()
		{
			PlaySoundOnAnimatorState onEnter = ScriptableObject.CreateInstance<PlaySoundOnAnimatorState>();
			onEnter.audioToPlayOnEnter = AudioTag.SFX_FURY_LOOP;
			onEnter.OnStateEnter(new GameObject("Fury").AddComponent<Animator>(), default(AnimatorStateInfo), 0);
			game.Frames(1);
			Assert.True(AudioManager.IsPlaying(AudioTag.SFX_FURY_LOOP));

			GameObject root = new GameObject("ChapterCinematic");
			GameObject animated = new GameObject("Animated");
			animated.transform.parent = root.transform;
			ScriptableObject.CreateInstance<ChapterCinematicEnded>().OnStateEnter(animated.AddComponent<Animator>(), default(AnimatorStateInfo), 0);
			game.Frames(1);
			Assert.True(root == null);
			Assert.Equal("MUSIC_MENU", AudioManager.GetCurrentMusic().AudioItem.name);
		}
	}
}
