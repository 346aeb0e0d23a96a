using System;
using System.Linq;
using System.Threading;
using Framework.AssetBundle;
using Framework.Audio;
using Framework.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.AudioLocalization
{
	/// <summary>
	/// J6 on the booted game's AudioManager (its statics outlive EngineLoop.Reset): the audio items of
	/// Resources/Audio are loaded when the asset-bundle database reports an update, and tags play through
	/// the AudioContainer of the boot prefab. A listener object stands for the scene camera's.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class AudioTests : IDisposable
	{
		private readonly BootedGame game;
		private readonly GameObject listener;

		public AudioTests(BootedGame game)
		{
			this.game = game;
			listener = new GameObject("AudioTestListener");
			AudioManager.SetCurrentAudioListener(listener.AddComponent<AudioListener>());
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
			UnityEngine.Object.Destroy(listener);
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

		/// <summary>J6: music by tag plays in front of the listener and loops; the same music is not restarted, another replaces it.</summary>
		[Fact]
		public void MusicByTag_FollowsTheListener_AndOnlyAnotherMusicReplacesIt()
		{
			AudioObject menu = AudioManager.Play(AudioTag.MUSIC_MENU, true);
			Assert.Same(menu, AudioManager.GetCurrentMusic());
			Assert.Same(listener.transform, menu.transform.parent);
			Assert.True(menu.GetComponent<AudioSource>().loop);
			game.Frames(3);
			Assert.Null(AudioManager.Play(AudioTag.MUSIC_MENU, true));
			Assert.Same(menu, AudioManager.GetCurrentMusic());
			Assert.True(menu.IsPlaying);

			AudioObject win = AudioManager.Play(AudioTag.MUSIC_RESULT_WIN, true);
			Assert.Same(win, AudioManager.GetCurrentMusic());
			game.Frames(2);
			Assert.True(AudioManager.IsPlaying(AudioTag.MUSIC_RESULT_WIN));
			Assert.False(AudioManager.IsPlaying(AudioTag.MUSIC_MENU));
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
