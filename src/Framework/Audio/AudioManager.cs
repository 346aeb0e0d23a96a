/*
 * Plays sound effects and music through AudioObject instances that are either taken from
 * ObjectPoolController's pool or created fresh, and exposes all of it as static calls backed by
 * one scene instance. Most sound-effect calls funnel through the Play overloads into the
 * seven-argument Play, which applies each item's cooldown and instance cap, then PlayAudioItem
 * picks sub-items with ChooseSubItems and PlayAudioSubItem spawns and configures the object. Music
 * goes through PlayMusic, which crossfades against the single track held in currentMusicReference;
 * the playlist functions layer track selection on top using the playlistPlayed history and the
 * isPlaylistPlaying flag. Update refreshes the activeObjects snapshot that every query reads and
 * drops runtime-added items that are not playing. Awake must run before any playlist call because
 * it creates playlistPlayed, and Start hooks bundle reloading, which marks loaded items persistent
 * so pruning keeps them.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Core;
using Framework.AssetBundle;

namespace Framework.Audio
{
    /// <summary>
    /// Singleton component reached through Manager&lt;AudioManager&gt;.Instance. Some static entry
    /// points check Instance for null first (Play with a volume, GetCategory, AudioContainer), but
    /// many others, such as PlayMusic with a position, the playlist calls and
    /// GetCurrentAudioListener, dereference it directly, so those need a manager present in the
    /// scene.
    /// </summary>
    [AdvancedInspector]
    public class AudioManager : Manager<AudioManager>
    {
        /// <summary>
        /// Rebuilt by RetrieveAudioBundle on every asset bundle database update; musicBundles[i]
        /// holds the bundle loaded for musicDescriptors[i].
        /// </summary>
        private static List<AssetBundleDescriptor> musicDescriptors;
        private static UnityEngine.AssetBundle[] musicBundles;

        /// <summary>
        /// Same pairing as the music fields; LoadAudio walks audioBundles to load the AudioItems
        /// they contain.
        /// </summary>
        private static List<AssetBundleDescriptor> audioDescriptors;
        private static UnityEngine.AssetBundle[] audioBundles;

        /// <summary>
        /// Snapshot of every registered AudioObject, replaced at the start of each Update; entries
        /// can be destroyed objects, so every reader tests each entry with Unity's implicit bool
        /// before use. Because it starts empty, queries made before the first Update find nothing
        /// playing, and objects started after this frame's Update only appear in the next snapshot.
        /// </summary>
        private static AudioObject[] activeObjects = new AudioObject[0];

        /*=============================================================
         *  GENERAL SETTINGS
         *=============================================================*/


        [SerializeField]
        private bool audioDisabled = false;

        /// <summary>
        /// Gets or sets a value indicating whether Audio is disabled
        /// </summary>
        /// <value><c>true</c> if disable audio; otherwise, <c>false</c>.</value>
        [Inspect]
        public bool DisableAudio
        {
            get { return audioDisabled; }
            // The setter only records the flag; it does not stop, pause or mute sounds that are
            // already playing.
            set
            {
                if (audioDisabled != value)
                {
                    audioDisabled = value;
                }
            }
        }
        [SerializeField]
        private float volume = 1.0f;

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        /// <value>The volume.</value>
        [Inspect, RangeValue(0, 1)]
        public float Volume
        {
            get { return volume; }
            // The range attribute limits the inspector only; a value set from code is stored
            // unclamped.
            set
            {
                // Only a real change triggers the re-apply loop, so setting the same value every
                // frame costs nothing beyond the comparison.
                if (value != volume)
                {
                    volume = value;

                    // Params updated: apply to all sounds currently playing
                    foreach (AudioObject obj in GetPlayingAudioObjects())
                    {
                        // Only objects whose IsPlaying is true are visited here, because
                        // GetPlayingAudioObjects filters on that property.
                        obj.ApplyVolume();
                    }
                }
            }
        }

        [Help("AudioPrefabValid"), Inspect]
        public GameObject audioObjectPrefab;
        /// <summary>
        /// Help callback named by the Help attribute above. It checks in order that a prefab is
        /// assigned, that it has an AudioObject and that it has an AudioSource, returns the first
        /// error found, and returns null when all three pass. PlayAudioSubItem relies on both
        /// components when it spawns or one-shots from this prefab.
        /// </summary>
        public HelpAttribute AudioPrefabValid()
        {
            if (audioObjectPrefab == null)
            {
                return new HelpAttribute(HelpType.Error, "The AudioManager needs a prefab to play sound in a world.");
            }
            AudioObject audioObjectRef = audioObjectPrefab.GetComponent<AudioObject>();
            if (audioObjectRef == null)
            {
                return new HelpAttribute(HelpType.Error, "The prefab needs an AudioObject.");
            }
            AudioSource audioSourceRef = audioObjectPrefab.GetComponent<AudioSource>();
            if (audioSourceRef == null)
            {
                return new HelpAttribute(HelpType.Error, "The prefab needs an AudioSource.");
            }
            return null;
        }
        protected static AudioContainer audioContainer = null;
        /// <summary>
        /// Lazily caches the AudioContainer found on the manager's own GameObject. It returns null
        /// when there is no manager instance, and if the component is absent the lookup is simply
        /// repeated on the next access. Every tag-based call (Play, Stop, IsPlaying with an
        /// AudioTag) resolves tags through this container.
        /// </summary>
        protected static AudioContainer AudioContainer
        {
            get
            {
                if (Manager<AudioManager>.Instance == null)
                {
                    return null;
                }
                if (audioContainer == null)
                {
                    audioContainer = Manager<AudioManager>.Instance.GetComponent<AudioContainer>();
                }
                return audioContainer;
            }
        }
        /// <summary>
        /// When false, PlayAudioSubItem refuses to create a sound whose computed total volume, or
        /// the global Volume, is zero or below.
        /// </summary>
        [Inspect]
        public bool playWithZeroVolume = false;

        /// <summary>
        /// Decides whether items that are destroyed on scene load are spawned from the object pool,
        /// and whether ValidateAudioObjectPrefab preloads prefabs into that pool.
        /// </summary>
        [Inspect]
        public bool pooledAudioObjects = true;

        /// <summary>
        /// Only items listed in one of these categories pass DoesAudioItemExist, so PlayMusic
        /// refuses any music item that is not registered here. GetAudioItem and GetCategory search
        /// the array in order and return the first match.
        /// </summary>
        [Inspect, CreateDerived]
        public AudioCategory[] AudioCategories = new AudioCategory[0];

        /*=============================================================
        *  MUSIC SETTINGS
        *=============================================================*/
        [SerializeField]
        private bool musicEnabled = true;

        /// <summary>
        /// Gets or sets a value indicating whether Music is enabled
        /// </summary>
        /// <value><c>true</c> if music enabled; otherwise, <c>false</c>.</value>
        [Inspect, Group("Music")]
        public bool MusicEnabled
        {
            get { return musicEnabled; }
            set
            {
                // Returning early on an unchanged value keeps a repeated enable from calling Play
                // on a track that is already running.
                if (musicEnabled == value)
                {
                    return;
                }
                musicEnabled = value;
                // Unity's implicit bool treats both a null reference and a destroyed music object
                // as absent.
                if (!CurrentMusic)
                {
                    return;
                }
                // Re-enabling resumes the track only if it is currently paused, whereas disabling
                // always pauses it.
                if (value)
                {
                    // Unpause
                    if (CurrentMusic.IsPaused)
                    {
                        CurrentMusic.Play();
                    }
                }
                else
                {
                    // Pause
                    CurrentMusic.Pause();
                }
            }
        }

        /// <summary>
        /// Method form of MusicEnabled, so that Inspect attributes can name it as the condition for
        /// showing the music fields.
        /// </summary>
        public bool IsMusicEnabled()
        {
            return MusicEnabled;
        }
        /*=============================================================
         *  MUSIC CROSSFADE SETTINGS
         *=============================================================*/

        [Inspect("IsMusicEnabled"), Group("Music")]
        public bool separatedCrossFade;

        /// <summary>
        /// Single crossfade duration, used for both fade-in and fade-out whenever
        /// separatedCrossFade is false.
        /// </summary>
        [Group("Music"), Inspect("NotSeparatedCrossFade")]
        public float musicCrossFadeTime = 0.0f;

        public bool NotSeparatedCrossFade()
        {
            return !separatedCrossFade && IsMusicEnabled();
        }

        [SerializeField]
        private float musicCrossFadeTime_In = 0.0f;
        [InspectAttribute("SeparatedCrossFade"), Group("Music")]
        public float MusicCrossFadeTime_In
        {
            // Returns the separate fade-in time only when separatedCrossFade is set and the shared
            // time otherwise; for example, with the flag off, musicCrossFadeTime 2 and
            // musicCrossFadeTime_In 0.5, the getter returns 2.
            get
            {
                if (separatedCrossFade)
                {
                    return musicCrossFadeTime_In;
                }
                else
                {
                    return musicCrossFadeTime;
                }
            }
            // The setter always writes the separate field, so a value set while separatedCrossFade
            // is off has no effect until the flag is turned on.
            set
            {
                musicCrossFadeTime_In = value;
            }
        }

        [SerializeField]
        private float musicCrossFadeTime_Out = 0.0f;
        [Group("Music"), Inspect("SeparatedCrossFade")]
        public float MusicCrossFadeTime_Out
        {
            // Mirrors MusicCrossFadeTime_In: the separate fade-out time applies only when
            // separatedCrossFade is set, and the shared musicCrossFadeTime applies otherwise.
            get
            {
                if (separatedCrossFade)
                {
                    return musicCrossFadeTime_Out;
                }
                else
                {
                    return musicCrossFadeTime;
                }
            }
            set
            {
                musicCrossFadeTime_Out = value;
            }
        }

        /// <summary>
        /// Inspector condition that shows the separate fade fields only when they are in use and
        /// music is enabled.
        /// </summary>
        public bool SeparatedCrossFade()
        {
            return separatedCrossFade && IsMusicEnabled();
        }

        /*=============================================================
         *  MUSIC PLAYLIST SETTINGS
         *=============================================================*/

        [Inspect("IsMusicEnabled"), Group("Music")]
        public AudioItem[] musicPlaylist;

        /// <summary>
        /// Holds the one music object the manager tracks; CurrentMusic reads and writes through it,
        /// and each PlayMusic replaces it, so at most one track is treated as current music at a
        /// time.
        /// </summary>
        protected static PoolableReference<AudioObject> currentMusicReference = new PoolableReference<AudioObject>();
        private static AudioObject CurrentMusic
        {
            get { return currentMusicReference.Get(); }
            set { currentMusicReference.Set (value, true); }
        }

        /// <summary>
        /// Read by the in-order and shuffled track selectors to decide between wrapping around and
        /// ending the playlist.
        /// </summary>
        [Group("Music"), Inspect("IsMusicEnabled")]
        public bool loopPlaylist;

        [Group("Music"), Inspect("IsMusicEnabled")]
        public bool shufflePlaylist;

        [Inspect("IsMusicEnabled"), Group("Music")]
        public bool crossfadePlaylist;

        /// <summary>
        /// Delay in seconds passed to the next track when NotifyPlaylistTrackCompleteleyPlayed
        /// advances the playlist.
        /// </summary>
        [Group("Music"), Inspect("IsMusicEnabled")]
        public float delayBetweenPlaylistTracks = 1.0f;

        /// <summary>
        /// History of played playlist indices, oldest first. Next-track selection reads its last
        /// entry, and previous-track selection pops two entries because PlayMusicTrackWithID
        /// appends the returned index again. It is created in Awake, so playlist calls made before
        /// then dereference null.
        /// </summary>
        private static List<int> playlistPlayed = null;
        /// <summary>
        /// Cleared by every PlayMusic call, set by PlayMusicTrackWithID after its own PlayMusic
        /// call, and cleared when the playlist runs out of tracks.
        /// </summary>
        private static bool isPlaylistPlaying = false;
        /// <summary>
        /// Captured from Time.realtimeSinceStartup in Awake and in each Update, so it ignores
        /// Time.timeScale and every cooldown check within one frame compares against the same
        /// value.
        /// </summary>
        private static double systemTime;
        public static double SystemTime { get { return systemTime; } }

        //=============================================================
        //  PLAYBACK FUNCTIONS
        //=============================================================

        /*===========================================
         *  ████ SOUND: EVENTS
         *=============================================================*/

        void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                // On regaining focus the paused track is resumed from where it stopped, unless
                // music is disabled.
                StartCoroutine(RestartMusic());
            }
            else
            {
                // Losing focus pauses only the current music; sound effects keep their state.
                if (CurrentMusic != null)
                {
                    CurrentMusic.Pause();
                }
            }
        }

        /// <summary>
        /// Coroutine with no yield before Play, so it does all its work in the first step when
        /// StartCoroutine runs it. It gives up when there is no current music, music is disabled or
        /// the object has no AudioItem; otherwise it calls Play whether or not the track was
        /// paused.
        /// </summary>
        private System.Collections.IEnumerator RestartMusic()
        {
            if (CurrentMusic == null || !musicEnabled)
            {
                yield break;
            }
            AudioItem music = CurrentMusic.AudioItem;

            if (music == null)
            {
                yield break;
            }

            float time = CurrentMusic.AudioTime;

            CurrentMusic.Play();
        }

        /*===========================================
         *  ████ SOUND: MUSIC WITH OPTIONAL INTRO
         *=============================================================*/
        public static AudioObject PlayMusicWithIntro(AudioItem intro, AudioItem music)
        {
            // The coroutine is hosted on Universe.Instance rather than on this component. The
            // intro starts at once, and its AudioObject is what the call returns.
            Universe.Instance.StartCoroutine(StartMusic(intro, music));
            return PlayMusic(intro);
        }

        private static System.Collections.IEnumerator StartMusic(AudioItem intro, AudioItem music)
        {
            // The wait equals the length of the intro's first sub-item clip, in scaled time,
            // because that is how WaitForSeconds counts; delays or pitch set on the sub-item do
            // not change it. The intro needs at least one sub-item with a clip.
            yield return new WaitForSeconds(intro.subItems[0].clip.length);
            // A null current music includes the case where StopMusic cleared the intro in the
            // meantime, so the main track still starts afterwards.
            if (CurrentMusic == null)
            {
                yield return PlayMusic(music);
            }
            else if (CurrentMusic.AudioItem == intro)
            {
                // Switches only while the intro is still the current track; if other music was
                // started during the intro, that music is left alone.
                yield return PlayMusic(music);
            }
            else
            {
                yield return null;
            }
        }

        //=============================================================*/
        //  PLAYBACK FUNCTIONS
        //=============================================================*/

        /*===========================================
         *  ████ SOUND: PLAY FROM TAG
         *=============================================================*/
        public static AudioObject Play(AudioTag audioTag, bool isMusic = false)
        {
            // Without a manager and its AudioContainer, no tag can be resolved, and the call
            // returns null.
            if (AudioContainer == null)
            {
                return null;
            }
            AudioItemReference audioItemRef = AudioContainer.GetAudioItemRef(audioTag);
            if (audioItemRef != null)
            {
                if (isMusic)
                {
                    // Compares by name, so asking again for a track with the same name leaves the
                    // current music running and returns null rather than the existing object. It
                    // also reads AudioItem on the current music without a null check.
                    if (CurrentMusic == null || CurrentMusic.AudioItem.name != audioItemRef.Object.name)
                    {
                        // PlayMusic stops the old music, over the crossfade-out time, as the new one starts.
                        return PlayMusic(audioItemRef.Object);
                    }
                }
                else
                {
                    // Sound effects go through the AudioItem overload, which places them in front
                    // of the listener.
                    return Play(audioItemRef.Object);
                }
            }
            return null;
        }

        /*===========================================
         *  ████ SOUND: PLAY MUSIC
         *=============================================================*/
        public static AudioObject PlayMusic(AudioItem music)
        {
            // Defaults are volume 1, no delay and start time 0; the three shorter overloads all
            // end in the four-argument form.
            return PlayMusic(music, 1.0f, 0.0f, 0.0f);
        }

        public static AudioObject PlayMusic(AudioItem music, float volume)
        {
            return PlayMusic(music, volume, 0.0f, 0.0f);
        }

        public static AudioObject PlayMusic(AudioItem music, float volume, float delay)
        {
            return PlayMusic(music, volume, delay, 0.0f);
        }

        public static AudioObject PlayMusic(AudioItem music, float volume, float delay, float startTime)
        {
            // Direct music calls mark the playlist as not playing. PlayMusicTrackWithID sets the
            // flag back after calling in.
            isPlaylistPlaying = false;
            
            // Music is placed one unit in front of the listener and parented to the listener's
            // transform, so it moves with the listener. With no listener set and no main camera
            // carrying an AudioListener, nothing plays and the call returns null.
            AudioListener listener = GetCurrentAudioListener();

            if (listener == null)
            {
                return null;
            }
            return PlayMusic(music, listener.transform.position + listener.transform.forward, listener.transform, volume, delay, startTime);
        }

        public static AudioObject PlayMusic(AudioItem music, Vector3 worldPosition, Transform parentObj, float volume, float delay, float startTime)
        {
            // Cleared again here because callers can enter this overload directly, without the
            // four-argument form.
            isPlaylistPlaying = false;
            
            // Only items registered in a category are played.
            if (!Manager<AudioManager>.Instance.DoesAudioItemExist (music))
            {
                return null;
            }
            
            // With music disabled the request is dropped, and any current music keeps playing.
            if (!Manager<AudioManager>.Instance.IsMusicEnabled())
            {
                return null;
            }

            bool isPlaying;

            // isPlaying records whether a track was replaced; it decides below whether the new
            // track fades in.
            if (CurrentMusic != null)
            {
                isPlaying = true;
                // The old track starts its fade-out before the new one is requested. If the new
                // Play returns null (cooldown, zero volume, no clip), CurrentMusic becomes null
                // while the old track is still fading out.
                CurrentMusic.Stop (Manager<AudioManager>.Instance.MusicCrossFadeTime_Out);
            }
            else
            {
                isPlaying = false;
            }

            // playWithoutAudioObject is false here, so a successful play always yields an object
            // that can be tracked as the current music.
            CurrentMusic = Play(music, volume, worldPosition, parentObj, delay, startTime, false);

            // The fade-in applies only when a previous track was replaced, so the first music
            // starts at full volume; for example, with separatedCrossFade off and
            // musicCrossFadeTime 1.5, the old track fades out over 1.5 s while the new one fades
            // in over 1.5 s.
            if (CurrentMusic && isPlaying && Manager<AudioManager>.Instance.MusicCrossFadeTime_In > 0)
            {
                CurrentMusic.FadeIn(Manager<AudioManager>.Instance.MusicCrossFadeTime_In);
            }

            return CurrentMusic;
        }

        public static bool StopMusic()
        {
            return StopMusic(0f);
        }

        /// <summary>
        /// The reference is cleared at once even while a fade-out is still running, so the next
        /// PlayMusic sees no current track and starts without a fade-in.
        /// </summary>
        public static bool StopMusic(float fadeOut)
        {
            if (CurrentMusic != null)
            {
                CurrentMusic.Stop(fadeOut);
                CurrentMusic = null;
                return true;
            }
            return false;
        }

        public static bool PauseMusic()
        {
            if (CurrentMusic != null)
            {
                CurrentMusic.Pause();
                return true;
            }
            return false;
        }

        public static bool IsMusicPaused()
        {
            if (CurrentMusic != null)
            {
                return CurrentMusic.IsPaused;
            }
            return false;
        }

        /// <summary>
        /// Reads the musicEnabled field directly, so unpausing is refused while music is disabled.
        /// </summary>
        public static bool UnpauseMusic()
        {
            if (!Manager<AudioManager>.Instance.musicEnabled)
            {
                return false;
            }
            if (CurrentMusic != null && CurrentMusic.IsPaused)
            {
                CurrentMusic.Play();
                return true;
            }
            return false;
        }


        /*===========================================
         *  ████ SOUND: MUSIC PLAYLIST FUNCTIONS
         *=============================================================*/
        public static int EnqueueMusic(AudioItem music)
        {
            // Grows the array by one copy per call and appends the item; the return value is the
            // new length, which is also the item's 1-based position. For example, a playlist of 3
            // returns 4, with the new item at index 3. Playback is not started.
            int playlistSize = Manager<AudioManager>.Instance.musicPlaylist == null ? 1 : (Manager<AudioManager>.Instance.musicPlaylist.Length + 1);
            AudioItem[] newPlaylist = new AudioItem[playlistSize];
            if (Manager<AudioManager>.Instance.musicPlaylist != null)
            {
                Manager<AudioManager>.Instance.musicPlaylist.CopyTo(newPlaylist, 0);
            }
            newPlaylist[playlistSize - 1] = music;

            Manager<AudioManager>.Instance.musicPlaylist = newPlaylist;

            return playlistSize;
        }

        /// <summary>
        /// Null slots in the playlist come back as null names; a null playlist gives an empty
        /// array.
        /// </summary>
        public static string[] GetMusicPlaylist()
        {
            string[] result = new string[Manager<AudioManager>.Instance.musicPlaylist != null ? Manager<AudioManager>.Instance.musicPlaylist.Length : 0];
            for (int i = 0; i < result.Length; ++i)
            {
                AudioItem item = Manager<AudioManager>.Instance.musicPlaylist[i];
                result[i] = item != null ? item.name : null;
            }
            return result;
        }
        
        /// <summary>
        /// Copies the given array, so later edits to the caller's array do not change the playlist;
        /// a null argument gives an empty array. Both an empty and a null playlist make
        /// GetNextMusicTrack return -1.
        /// </summary>
        public static void SetMusicPlaylist(AudioItem[] playlist)
        {
            AudioItem[] newPlaylist = new AudioItem[playlist != null ? playlist.Length : 0];
            if (newPlaylist.Length > 0)
            {
                System.Array.Copy(playlist, newPlaylist, newPlaylist.Length);
            }
            Manager<AudioManager>.Instance.musicPlaylist = newPlaylist;
        }

        /// <summary>
        /// Clearing the history first means in-order play starts at index 0 and shuffle chooses
        /// from the whole list.
        /// </summary>
        public static AudioObject PlayMusicPlaylist()
        {
            Manager<AudioManager>.Instance.ResetLastPlayedList();
            return Manager<AudioManager>.Instance.PlayNextMusicOnPlaylist(0);
        }

        public static AudioObject PlayNextMusicOnPlaylist()
        {
            // Does nothing and returns null unless the playlist flag is set, so after a direct
            // PlayMusic call the playlist can only be resumed through PlayMusicPlaylist.
            if (IsPlaylistPlaying())
            {
                return Manager<AudioManager>.Instance.PlayNextMusicOnPlaylist(0);
            }
            return null;
        }

        /// <summary>
        /// Plays the previous track on the current playlist.
        /// </summary>
        /// <returns>The audio object.</returns>
        public static AudioObject PlayPreviousMusicOnPlaylist()
        {
            if (IsPlaylistPlaying())
            {
                return Manager<AudioManager>.Instance.PlayPreviousMusicOnPlaylist(0);
            }
            return null;
        }

        public static bool IsPlaylistPlaying()
        {
            return isPlaylistPlaying;
        }

        public static void ClearPlaylist()
        {
            // Sets the field to null rather than to an empty array; GetMusicPlaylist and
            // EnqueueMusic both handle null.
            Manager<AudioManager>.Instance.musicPlaylist = null;
        }


        /*===========================================
         *  ████ SOUND: BASE PLAY FUNCTIONS
         *=============================================================*/
        public static AudioObject Play(AudioItem audioItem)
        {
            return Play(audioItem, 1.0f, 0.0f, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, float volume)
        {
            return Play(audioItem, volume, 0.0f, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, float volume, float delay)
        {
            return Play(audioItem, volume, delay, 0.0f);
        }

        /// <summary>
        /// Returns null when no manager instance or listener exists.
        /// </summary>
        public static AudioObject Play(AudioItem audioItem, float volume, float delay, float startTime)
        {
            if (Manager<AudioManager>.Instance == null)
            {
                return null;
            }

            AudioListener listener = GetCurrentAudioListener();

            if (listener == null)
            {
                return null;
            }
            // Unlike music, the sound is placed one unit in front of the listener but not parented
            // to it, so it stays where it was spawned while the listener moves.
            return Play(audioItem, listener.transform.position + listener.transform.forward, null, volume, delay, startTime);
        }

        public static AudioObject Play(AudioItem audioItem, Transform parentObj, float volume, float delay, float startTime)
        {
            // parentObj is dereferenced for its position, so it must not be null in these
            // overloads; the sound starts at the parent's position and is parented to it.
            return Play(audioItem, parentObj.position, parentObj, volume, delay, startTime);
        }

        public static AudioObject Play(AudioItem audioItem, Transform parentObj)
        {
            return Play(audioItem, parentObj, 1.0f, 0.0f, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, Transform parentObj, float volume)
        {
            return Play(audioItem, parentObj, volume, 0.0f, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, Transform parentObj, float volume, float delay)
        {
            return Play(audioItem, parentObj, volume, delay, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, Vector3 position, float volume, float delay, float startTime)
        {
            // Plays at a fixed world position without a parent.
            return Play(audioItem, position, null, volume, delay, startTime);
        }

        public static AudioObject Play(AudioItem audioItem, Vector3 position)
        {
            return Play(audioItem, position, 1.0f, 0.0f, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, Vector3 position, float volume)
        {
            return Play(audioItem, position, volume, 0.0f, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, Vector3 position, float volume, float delay)
        {
            return Play(audioItem, position, volume, delay, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, Vector3 worldPosition, Transform parentObj, float volume, float delay, float startTime)
        {
            // Forwards to the master overload with playWithoutAudioObject false, so these
            // overloads return the spawned object or null.
            return Play(audioItem, volume, worldPosition, parentObj, delay, startTime, false);
        }
        public static AudioObject Play(AudioItem audioItem, Vector3 worldPosition, Transform parentObj)
        {
            return Play(audioItem, worldPosition, parentObj, 1.0f, 0.0f, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, Vector3 worldPosition, Transform parentObj, float volume)
        {
            return Play(audioItem, worldPosition, parentObj, volume, 0.0f, 0.0f);
        }

        public static AudioObject Play(AudioItem audioItem, Vector3 worldPosition, Transform parentObj, float volume, float delay)
        {
            return Play(audioItem, worldPosition, parentObj, volume, delay, 0.0f);
        }
        /// <summary>
        /// Master entry point for playback. It rejects a null item, applies the cooldown and
        /// instance cap, then delegates to PlayAudioItem on the instance.
        /// </summary>
        public static AudioObject Play(AudioItem audioItem, float volume, Vector3 worldPosition, Transform parentObj, float delay, float startTime, bool playWithoutAudioObject)
        {
            if (audioItem == null)
            {
                return null;
            }
            // A lastPlayedTime of 0 or less means the item was never played and passes. For
            // example, with minTimeBetweenPlay 0.5 and a last play at 10.0, a call at 10.3 is
            // refused (10.3 < 10.5) and a call at 10.6 plays. PlayAudioItem stamps the time before
            // it picks sub-items, so a later failed play still starts the cooldown.
            if (audioItem.lastPlayedTime > 0 && SystemTime < audioItem.lastPlayedTime + audioItem.minTimeBetweenPlay)
            {
                return null;
            }
            // The cap makes room instead of refusing the new sound. When playing instances reach
            // maxInstanceCount, the oldest one not already fading out is given a 0.2 s fade-out,
            // and the new instance is still played. For example, with a cap of 2 and instances
            // started at 1.0 and 3.0, the one from 1.0 is stopped. If every instance is already
            // fading, nothing is stopped.
            if (audioItem.maxInstanceCount > 0)
            {
                AudioObject[] instances = GetPlayingAudioObjects(audioItem);
                if (instances.Length >= audioItem.maxInstanceCount)
                {
                    // Need to stop instance
                    AudioObject instanceToStop = null;
                    for (int i = 0; i < instances.Length; ++i)
                    {
                        if (instances[i].IsFadingOut)
                        {
                            continue;
                        }
                        if (instanceToStop == null || instances[i].StartedPlayingAtTime < instanceToStop.StartedPlayingAtTime)
                        {
                            instanceToStop = instances[i];
                        }
                    }
                    if (instanceToStop != null)
                    {
                        instanceToStop.Stop(0.2f);
                    }
                }
            }
            // Instance is dereferenced without a null check here.
            return Manager<AudioManager>.Instance.PlayAudioItem(audioItem, volume, worldPosition, parentObj, delay, startTime, playWithoutAudioObject, null);
        }


        /*===========================================
         *  ████ SOUND: BASE STOP FUNCTION
         *=============================================================*/
        public static bool Stop(AudioItem item)
        {
            // -1 selects the immediate Stop() in the overload below.
            return Stop(item, -1.0f);
        }

        public static bool Stop(AudioItem audioItem, float fadeOutLength)
        {
            if (audioItem == null)
            {
                return false;
            }

            AudioObject[] instances = GetPlayingAudioObjects(audioItem);
            foreach (AudioObject obj in instances)
            {
                // Any negative length stops immediately through Stop(); zero or more is passed on
                // as a fade length.
                if (fadeOutLength < 0)
                {
                    obj.Stop();
                }
                else
                {
                    obj.Stop(fadeOutLength);
                }
            }
            // Returns true even when no instance was playing; only a null item gives false.
            return true;
        }

        public static bool Stop(AudioTag audioTag, bool immediate = false)
        {
            if (AudioContainer == null)
            {
                return false;
            }

            AudioItemReference audioItemRef = AudioContainer.GetAudioItemRef(audioTag);
            if (audioItemRef != null)
            {
                // Unless an immediate stop is asked for, the fade-out comes from the item's first
                // sub-item, so the item needs at least one sub-item.
                return Stop(audioItemRef.Object, immediate ? -1f : audioItemRef.Object.subItems[0].fadeOut);
            }
            return false;
        }

        public static void StopAll()
        {
            // Stops music and effects immediately.
            StopAll(-1.0f, true);
        }

        public static void StopAllSFX()
        {
            // Passes stopMusic false, so objects in the MUSIC category keep playing.
            StopAll(-1.0f, false);
        }

        public static void StopAll(float fadeOutLength, bool stopMusic)
        {
            if (stopMusic)
            {
                // StopMusic also clears the current music reference.
                StopMusic(fadeOutLength);
            }

            AudioObject[] objs = GetPlayingAudioObjects();
            for (int i = 0; i < objs.Length; ++i)
            {
                // Objects in the MUSIC category are skipped whatever stopMusic is. Unlike
                // Stop(AudioItem, float), the fade length goes straight to Stop(float), including
                // the -1 passed by StopAll().
                if (!objs[i].DoesBelongToCategory(AudioCategory.MUSIC))
                {
                    objs[i].Stop(fadeOutLength);
                }
            }
        }

        public static void PauseAll(bool pauseMusic)
        {
            if (pauseMusic)
            {
                PauseMusic();
            }

            // This loop pauses every playing object and does not filter by category, unlike
            // StopAll.
            AudioObject[] objs = GetPlayingAudioObjects();
            for (int i = 0; i < objs.Length; ++i)
            {
                objs[i].Pause();
            }
        }

        public static void UnpauseAll(bool pauseMusic)
        {
            if (pauseMusic)
            {
                UnpauseMusic();
            }

            AudioObject[] objs = GetPlayingAudioObjects();
            foreach (AudioObject obj in objs)
            {
                if (obj.IsPaused)
                {
                    // While music is disabled, the current music object is left paused even though
                    // it is among the playing objects.
                    if (!Manager<AudioManager>.Instance.MusicEnabled && CurrentMusic == obj)
                    {
                        continue;
                    }
                    obj.Play();
                }
            }
        }

        public static void PauseCategory(string categoryName)
        {
            // Assumes the current music has a category, since Category.name is read once the music
            // is non-null.
            if (CurrentMusic != null && CurrentMusic.Category.name == categoryName)
            {
                PauseMusic();
            }

            // Only objects whose IsPlaying is true are collected, through
            // GetPlayingAudioObjectsInCategory.
            AudioObject[] objs = GetPlayingAudioObjectsInCategory(categoryName);
            for (int i = 0; i < objs.Length; ++i)
            {
                objs[i].Pause();
            }
        }

        public static void UnpauseCategory(string categoryName)
        {
            if (CurrentMusic != null && CurrentMusic.Category.name == categoryName)
            {
                UnpauseMusic();
            }

            AudioObject[] objs = GetPlayingAudioObjectsInCategory(categoryName);
            foreach (AudioObject obj in objs)
            {
                if (obj.IsPaused)
                {
                    obj.Play();
                }
            }
        }

        /*===========================================
         *  ████ SOUND: ACCESSOR FUNCTIONS
         *=============================================================*/
        /// <summary>
        /// IsPlaying a specific item?
        /// </summary>
        public static bool IsPlaying(AudioItem audioItem)
        {
            // Matches by reference and reads the last Update snapshot, so an object started later
            // in the current frame is not seen until the next Update.
            for (int i = 0; i < activeObjects.Length; ++i)
            {
                if (activeObjects[i] && activeObjects[i].IsPlaying && activeObjects[i].AudioItem == audioItem)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsPlaying(AudioTag audioTag)
        {
            if (AudioContainer == null)
            {
                return false;
            }

            AudioItemReference audioItemRef = AudioContainer.GetAudioItemRef(audioTag);
            if (audioItemRef != null)
            {
                for (int i = 0; i < activeObjects.Length; ++i)
                {
                    // Matches by name rather than by reference, so any item with the same name as
                    // the tag's item counts as playing.
                    if (activeObjects[i] && activeObjects[i].IsPlaying && activeObjects[i].AudioItem.name == audioItemRef.Object.name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        public static AudioObject[] GetPlayingAudioObjects(AudioItem audioItem)
        {
            // Counts in a first pass and fills in a second, so the result array has exactly the
            // right size; no match gives a new empty array, never null.
            int count = 0;
            for (int i = 0; i < activeObjects.Length; ++i)
            {
                if (activeObjects[i] && activeObjects[i].IsPlaying && activeObjects[i].AudioItem == audioItem)
                {
                    count++;
                }
            }

            if (count == 0)
            {
                return new AudioObject[0];
            }

            AudioObject[] array = new AudioObject[count];

            int arrayIndex = 0;
            for (int i = 0; i < activeObjects.Length; ++i)
            {
                if (activeObjects[i] && activeObjects[i].IsPlaying && activeObjects[i].AudioItem == audioItem)
                {
                    array[arrayIndex] = activeObjects[i];
                    arrayIndex++;
                }
            }

            return array;
        }

        /// <summary>
        /// Get all the playing AudioObjects in a certain category
        /// </summary>
        public static AudioObject[] GetPlayingAudioObjectsInCategory(string categoryName)
        {
            // Same two-pass scheme; membership is decided by AudioObject.DoesBelongToCategory with
            // the given name.
            int count = 0;
            for (int i = 0; i < activeObjects.Length; ++i)
            {
                if (activeObjects[i] && activeObjects[i].IsPlaying && activeObjects[i].DoesBelongToCategory(categoryName))
                {
                    count++;
                }
            }

            if (count == 0)
            {
                return new AudioObject[0];
            }

            AudioObject[] array = new AudioObject[count];

            int arrayIndex = 0;
            for (int i = 0; i < activeObjects.Length; ++i)
            {
                if (activeObjects[i] && activeObjects[i].IsPlaying && activeObjects[i].DoesBelongToCategory(categoryName))
                {
                    array[arrayIndex] = activeObjects[i];
                    arrayIndex++;
                }
            }

            return array;
        }
        /// <summary>
        /// Get all the playing AudioObjects
        /// </summary>
        public static AudioObject[] GetPlayingAudioObjects()
        {
            // Returns a fresh empty array rather than the shared snapshot, so callers can never
            // modify activeObjects through the result.
            if (activeObjects == null || activeObjects.Length == 0)
            {
                return new AudioObject[0];
            }
            int count = 0;
            for (int i = 0; i < activeObjects.Length; ++i)
            {
                if (activeObjects[i] && activeObjects[i].IsPlaying)
                {
                    count++;
                }
            }
            if (count == 0)
            {
                return new AudioObject[0];
            }

            AudioObject[] array = new AudioObject[count];

            int arrayIndex = 0;
            for (int i = 0; i < activeObjects.Length; ++i)
            {
                if (activeObjects[i] && activeObjects[i].IsPlaying)
                {
                    array[arrayIndex] = activeObjects[i];
                    arrayIndex++;
                }
            }

            return array;
        }

        /// <summary>
        /// Allocates the full array only to read its length.
        /// </summary>
        public static int GetPlayingAudioObjectsCount(AudioItem audioItem)
        {
            return GetPlayingAudioObjects(audioItem).Length;
        }

        public static void EnableMusic(bool b)
        {
            Manager<AudioManager>.Instance.MusicEnabled = b;
        }

        public static AudioListener GetCurrentAudioListener()
        {
            // Drops a cached listener whose GameObject compares equal to null under Unity's
            // overloaded equality, that is, one that has been destroyed.
            if (Manager<AudioManager>.Instance.audioListener != null && Manager<AudioManager>.Instance.audioListener.gameObject == null)
            {
                Manager<AudioManager>.Instance.audioListener = null;
            }
            // Falls back to the main camera's AudioListener. If that camera has none, GetComponent
            // yields null and the lookup is repeated on the next call.
            if (Manager<AudioManager>.Instance.audioListener == null && UnityEngine.Camera.main != null)
            {
                Manager<AudioManager>.Instance.audioListener = UnityEngine.Camera.main.gameObject.GetComponent<AudioListener>();
            }
            return Manager<AudioManager>.Instance.audioListener;
        }


        /// <summary>
        /// Set either explicitly through SetCurrentAudioListener or lazily from the main camera; it
        /// stays in use until it is replaced or destroyed.
        /// </summary>
        protected AudioListener audioListener;

        public static void SetCurrentAudioListener(AudioListener audioListener)
        {
            Manager<AudioManager>.Instance.audioListener = audioListener;
        }

        public static AudioObject GetCurrentMusic()
        {
            return CurrentMusic;
        }

        /// <summary>
        /// Gets an AudioCategory by its name.
        /// </summary>
        /// <param name="name">Name.</param>
        public static AudioCategory GetCategory(string name)
        {
            if (Manager<AudioManager>.Instance == null)
            {
                return null;
            }
            // Linear search by name in array order; the first category with a matching name wins.
            foreach (AudioCategory category in Manager<AudioManager>.Instance.AudioCategories)
            {
                if (category.name == name)
                {
                    return category;
                }
            }
            return null;
        }

        public static void SetGlobalVolume(float volume)
        {
            // Goes through the Volume setter, so playing objects re-apply their volume only when
            // the value actually changes.
            Manager<AudioManager>.Instance.Volume = volume;
        }

        public static float GetGlobalVolume()
        {
            return Manager<AudioManager>.Instance.Volume;
        }

        /*===========================================
         *  ████ SOUND EDITING: MAIN FUNCTIONS
         *=============================================================*/

        /// <summary>
        /// Removes a category from the manager.
        /// </summary>
        /// <param name="categoryName"></param>
        public static void RemoveCategory (string categoryName)
        {
            int i;

            int index = -1;
            // A null category array is treated as empty, and the method returns without change.
            int length = Manager<AudioManager>.Instance.AudioCategories != null ? Manager<AudioManager>.Instance.AudioCategories.Length : 0;
            for (i = 0; i < length; ++i)
            {
                if (Manager<AudioManager>.Instance.AudioCategories[i].name == categoryName)
                {
                    index = i;
                    break;
                }
            }
            if (index == -1)
            {
                return;
            }

            // Builds an array one shorter, copying the entries before and after the removed index;
            // for example, removing B from [A, B, C] copies A to index 0 and C to index 1.
            AudioCategory[] newCategories = new AudioCategory[Manager<AudioManager>.Instance.AudioCategories.Length - 1];
            for (i = 0; i < index; ++i)
            {
                newCategories[i] = Manager<AudioManager>.Instance.AudioCategories[i];
            }
            for (i = index + 1; i < Manager<AudioManager>.Instance.AudioCategories.Length; ++i)
            {
                newCategories[i - 1] = Manager<AudioManager>.Instance.AudioCategories[i];
            }
            Manager<AudioManager>.Instance.AudioCategories = newCategories;

            // Marks categories for re-analysis on the next ValidateCategories call.
            AudioManager.InvalidateCategories();
        }

        /// <summary>
        /// Adds an AudioItem to a category. This AudioItem can be used through AudioManager.
        /// </summary>
        public static void AddToCategory (AudioCategory category, AudioItem audioItem)
        {
            if (category == null)
            {
                return;
            }

            // Appends without checking for duplicates, so the same item can be added twice; the
            // category is then marked for re-analysis.
            category.AudioItems.Add (audioItem);

            AudioManager.InvalidateCategories();
        }

        /// <summary>
        /// Adds an AudioClip to a category. This AudioClip can be used through AudioManager.
        /// </summary>
        public static AudioItem AddToCategory (AudioCategory category, AudioClip audioClip, string audioID)
        {
            // Wraps the clip in a new single-sub-item AudioItem named audioID. The item is not
            // marked persistent, so the pruning in Update removes it from its category as soon as
            // it is seen not playing.
            AudioItem item = new AudioItem();
            item.name = audioID;
            item.subItems = new AudioSubItem[1];
            AudioSubItem subItem = new AudioSubItem();
            subItem.clip = audioClip;
            item.subItems[0] = subItem;

            AddToCategory(category, item);

            return item;
        }

        /// <summary>
        /// Removes an audio item globally from the Audio Manager.
        /// </summary>
        /// <param name="audioID">Audio Item ID.</param>
        public static bool RemoveAudioItem (string audioID)
        {
            AudioItem audioItem = GetAudioItem (audioID);
            // Persistent items (those loaded from Resources or bundles) cannot be removed; the
            // method returns false when the item is unknown, persistent or not found in its own
            // category's list.
            if (audioItem != null && !audioItem.persistent)
            {
                int index = audioItem.AudioCategory.GetIndexOf (audioItem);
                if (index < 0)
                {
                    return false;
                }
                audioItem.AudioCategory.AudioItems.RemoveAt (index);
                return true;
            }
            return false;
        }

        public static AudioItem GetAudioItem (string audioID)
        {
            // Runs the category analysis first if categories were invalidated, then returns the
            // first item with the given name, scanning categories and their items in order.
            Manager<AudioManager>.Instance.ValidateCategories();

            foreach (AudioCategory category in Manager<AudioManager>.Instance.AudioCategories)
            {
                foreach (AudioItem audioItem in category.AudioItems)
                {
                    if (audioItem.name == audioID)
                    {
                        return audioItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Plays a track from musicPlaylist at a given track ID.
        /// </summary>
        /// <returns><see cref="AudioObject"/> or <c>null</c> if track in id position is invalid.</returns>
        /// <param name="nextTrack">Track ID.</param>
        /// <param name="delay">Delay.</param>
        private AudioObject PlayMusicTrackWithID(int nextTrack, float delay, bool addToPlayedList)
        {
            // Check if it's a valid track position
            if (nextTrack < 0)
            {
                return null;
            }

            // The index is recorded before playing, so it stays in the history even if PlayMusic
            // returns null. Only negative indices are rejected; callers must pass an index below
            // the playlist length.
            playlistPlayed.Add(nextTrack);

            // PlayMusic clears isPlaylistPlaying, so the flag is set after the call.
            AudioObject track = PlayMusic(musicPlaylist[nextTrack], 1, delay, 0);

            // The flag is set even when the track did not start.
            isPlaylistPlaying = true;

            if (track != null)
            {
                track.isCurrentPlaylistTrack = true;
                // Looping is turned off so the track can end, which lets
                // NotifyPlaylistTrackCompleteleyPlayed move on to the next one.
                track.GetComponent<AudioSource>().loop = false;
            }

            return track;
        }

        /// <summary>
        /// Plays the next track on tbe current playlist.
        /// </summary>
        public AudioObject PlayNextMusicOnPlaylist(float delay)
        {
            // A -1 result reaches PlayMusicTrackWithID, which returns null without touching the
            // history.
            int nextTrack = GetNextMusicTrack();

            return PlayMusicTrackWithID(nextTrack, delay, true);
        }

        public AudioObject PlayPreviousMusicOnPlaylist(float delay)
        {
            // Previous selection pops entries from the history, and PlayMusicTrackWithID appends
            // the returned index again.
            int prevTrack = GetPreviousMusicTrack();

            return PlayMusicTrackWithID(prevTrack, delay, false);
        }

        private void ResetLastPlayedList()
        {
            playlistPlayed.Clear();
        }

        /// <summary>
        /// Gets the next track depending on the current playlist settings: it doesn't take into account
        /// tracks already played; it's mainly to be used to get a next track to play after the previous one
        /// has finished.
        /// </summary>
        /// <returns>Track index in playlist or <c>-1</c> if none are to be played.</returns>
        protected int GetNextMusicTrack()
        {
            // Check if playlist is null or empty
            if (musicPlaylist == null || musicPlaylist.Length == 0)
            {
                return -1;
            }

            // Check if there's just one track
            if (musicPlaylist.Length == 1)
            {
                // A one-track playlist always yields 0, whatever loopPlaylist is, so on completion
                // the same track starts again.
                return 0;
            }

            // Check if playlist is randomized or in order
            if (shufflePlaylist)
            {
                return GetNextMusicTrackShuffled();
            }
            else
            {
                return GetNextMusicTrackInOrder();
            }
        }

        /// <summary>
        /// Gets the previous track depending on the current played song and playlist settings.
        /// </summary>
        protected int GetPreviousMusicTrack()
        {
            // Check if playlist is null or empty
            if (musicPlaylist == null || musicPlaylist.Length == 0)
            {
                return -1;
            }

            // Check if there's just one track
            if (musicPlaylist.Length == 1)
            {
                return 0;
            }

            // Check if playlist is randomized or in order
            if (shufflePlaylist)
            {
                return GetPreviousMusicTrackShuffled();
            }
            else
            {
                return GetPreviousMusicTrackInOrder();
            }
        }

        private int GetPreviousMusicTrackShuffled()
        {
            // Needs at least two history entries; returns the one before the current track. Both
            // entries are popped because replaying re-adds the index. For example, history [4, 1,
            // 7] returns 1 and leaves [4], which becomes [4, 1] once the track plays.
            if (playlistPlayed.Count >= 2)
            {
                int prevTrackIndex = playlistPlayed[playlistPlayed.Count - 2];
                RemoveLastPlayedOnList();
                RemoveLastPlayedOnList();
                return prevTrackIndex;
            }
            return -1;
        }

        private void RemoveLastPlayedOnList()
        {
            // Throws on an empty history; both callers call it only after checking that at least
            // two entries exist.
            playlistPlayed.RemoveAt(playlistPlayed.Count - 1);
        }

        /// <summary>
        /// Gets the next track in shuffle play mode: not the next song in the playlist array,
        /// but rather one of the songs not played in the play list. If loopPlaylist is marked,
        /// the playlist will immediately start again and thus will not be able to determine
        /// what songs have been previously played, so this function will get one of the last
        /// few songs that has been played.
        /// </summary>
        private int GetNextMusicTrackShuffled()
        {
            HashSet<int> lastSongsPlayed = new HashSet<int>();

            // The threshold is how many of the most recent history entries are excluded from the
            // draw; by default, all of them.
            int lastPlayedThreshold = playlistPlayed.Count;
            if (loopPlaylist)
            {
                // With looping, the exclusion is capped so that at least
                // maxNbValuesToRemoveFromPlaylist tracks stay selectable. That number is a quarter
                // of the playlist, held between 2 and 10. For example, 8 tracks give 2, so at most
                // the last 6 played are excluded. Two or three tracks also give 2, and the cap of
                // 0 or 1 is raised to 1, so only the last track is excluded.
                int maxNbValuesToRemoveFromPlaylist = Mathf.Clamp(musicPlaylist.Length / 4, 2, 10);
                if (lastPlayedThreshold > musicPlaylist.Length - maxNbValuesToRemoveFromPlaylist)
                {
                    lastPlayedThreshold = musicPlaylist.Length - maxNbValuesToRemoveFromPlaylist;
                    if (lastPlayedThreshold < 1)
                    {
                        lastPlayedThreshold = 1;
                    }
                }
            }
            else
            {
                // No loop playlist, so if we loop through all songs already, it must mean the entire playlist was played
                if (lastPlayedThreshold >= musicPlaylist.Length)
                {
                    return -1;
                }
            }

            // Walks the history from the newest entry backwards; an empty history excludes
            // nothing.
            for (int i = 0; i < lastPlayedThreshold; ++i)
            {
                lastSongsPlayed.Add (playlistPlayed [playlistPlayed.Count - 1 - i]);
            }
            
            List<int> availableSongs = new List<int>();
            for (int i = 0; i < musicPlaylist.Length; ++i)
            {
                if (!lastSongsPlayed.Contains (i))
                {
                    availableSongs.Add (i);
                }
            }

            // Random.Range with int bounds excludes the maximum, so each remaining index is
            // equally likely.
            return availableSongs [Random.Range (0, availableSongs.Count)];
        }

        private int GetNextMusicTrackInOrder()
        {
            if (playlistPlayed.Count == 0)
            {
                return 0;
            }

            // Follows on from the last played index rather than from a separate cursor; for
            // example, with 4 tracks and 3 last played, the next index 4 wraps to 0 when looping
            // and ends the playlist with -1 otherwise.
            int nextTrackIndex = playlistPlayed[playlistPlayed.Count - 1] + 1;

            if (nextTrackIndex >= musicPlaylist.Length)
            {
                // Checking if complete playlist was played
                if (loopPlaylist)
                {
                    nextTrackIndex = 0;
                }
                else
                {
                    // No more songs to play
                    return -1;
                }
            }

            return nextTrackIndex;
        }

        private int GetPreviousMusicTrackInOrder()
        {
            // With fewer than two entries, looping jumps to the last track and leaves the history
            // unpopped, so the returned index is appended after the current one.
            if (playlistPlayed.Count < 2)
            {
                if (loopPlaylist)
                {
                    return (musicPlaylist.Length - 1);
                }
                return -1;
            }

            // The previous track is the current index minus one, not the earlier history entry.
            // For example, history [0, 1, 2] gives 1 and leaves [0], which replay turns into [0,
            // 1]. An index of 0 gives -1, which wraps to the last track when looping.
            int prevTrackIndex = playlistPlayed[playlistPlayed.Count - 1] - 1;
            RemoveLastPlayedOnList();
            RemoveLastPlayedOnList();

            // Checking if first track is being played
            if (prevTrackIndex < 0)
            {
                // Checking if complete playlist was played
                if (loopPlaylist)
                {
                    prevTrackIndex = (musicPlaylist.Length - 1);
                }
                else
                {
                    // No more songs to play
                    return -1;
                }
            }

            return prevTrackIndex;
        }




        /// <summary>
        /// Plays an AudioItem.
        /// </summary>
        public AudioObject PlayAudioItem(AudioItem audioItem, float volume, Vector3 worldPosition, Transform parentObj, float delay, float startTime, bool playWithoutAudioObject, AudioObject useExistingAudioObj)
        {
            AudioObject lastPlayed = null;

            // Stamped before sub-items are chosen, so the cooldown in Play starts even when
            // nothing ends up playing.
            audioItem.lastPlayedTime = SystemTime;

            AudioSubItem[] subItems = ChooseSubItems(audioItem, useExistingAudioObj);

            // The Disabled pick mode with several sub-items, or an item with no sub-items, yields
            // nothing to play.
            if (subItems == null || subItems.Length == 0)
            {
                return null;
            }

            foreach (AudioSubItem subItem in subItems)
            {
                if (subItem == null)
                {
                    continue;
                }
                // In the simultaneous pick modes several objects can start, and only the last one
                // that started is returned.
                AudioObject playedAudioObject = PlayAudioSubItem(subItem, volume, worldPosition, parentObj, delay, startTime, playWithoutAudioObject, useExistingAudioObj);
                if (playedAudioObject)
                {
                    lastPlayed = playedAudioObject;

                    // Every object started for this item is tagged with the item's name.
                    lastPlayed.AudioID = audioItem.name;

                    if (audioItem.overrideSourceSettings)
                    {
                        // The source's own distances are saved on the object before being
                        // overwritten with the item's values.
                        playedAudioObject.audioSource_MinDistance_Saved = playedAudioObject.GetComponent<AudioSource>().minDistance;
                        playedAudioObject.audioSource_MaxDistance_Saved = playedAudioObject.GetComponent<AudioSource>().maxDistance;
                        playedAudioObject.GetComponent<AudioSource>().minDistance = audioItem.sourceMinDistance;
                        playedAudioObject.GetComponent<AudioSource>().maxDistance = audioItem.sourceMaxDistance;
                    }
                }
            }
            
            return lastPlayed;
        }

        static void UpdateSystemTime()
        {
            systemTime = Time.realtimeSinceStartup;
        }

        /*===========================================
         *  ████ SOUND: MAIN FUNCTIONS
         *=============================================================*/
        void Awake()
        {
            // Sets the clock first so that cooldown checks made during startup compare against a
            // real time.
            UpdateSystemTime();

            // Keeps the manager alive across scene loads.
            DontDestroyOnLoad(gameObject);

            if (audioObjectPrefab != null)
            {
                ValidateAudioObjectPrefab(audioObjectPrefab);
            }
            // The history is static and is created only when absent, so a later Awake keeps the
            // existing history and flag.
            if (playlistPlayed == null)
            {
                playlistPlayed = new List<int>();
                isPlaylistPlaying = false;
            }
        }

        void Start()
        {
            // Every database update reloads the audio and music bundles and the AudioItems they
            // contain.
            AssetBundleDatabase.OnUpdated += RetrieveAudioBundle;
        }

        void Update()
        {
            UpdateSystemTime();

            // The snapshot is refreshed before pruning, so the IsPlaying checks below see this
            // frame's registered objects.
            activeObjects = RegisteredMonoBehaviour.GetInstances<AudioObject>();

            // Remove items which are not used anymore, if the item's container has enough items
            for (int i = 0; i < AudioCategories.Length; ++i)
            {
                AudioCategory category = AudioCategories[i];
                // Walks backwards so that RemoveAt does not shift items that have not yet been
                // visited. Items loaded by LoadAudio are persistent, so only runtime-added items
                // are removed.
                for (int j = category.AudioItems.Count - 1; j >= 0; j--)
                {
                    if (!IsPlaying(category.AudioItems[j]) && !category.AudioItems[j].persistent)
                    {
                        category.AudioItems.RemoveAt (j);
                    }
                }
            }
        }

        private void RetrieveAudioBundle ()
        {
            // A null descriptor list leaves the previous bundle array in place.
            musicDescriptors = AssetBundleDatabase.GetDescriptorsByType(AssetBundleType.Musics);
            if (musicDescriptors != null)
            {
                musicBundles = new UnityEngine.AssetBundle[musicDescriptors.Count];
                for (int i = 0; i < musicDescriptors.Count; ++i)
                {
                    musicBundles[i] = AssetBundleDatabase.GetBundleByDescriptor(musicDescriptors[i]);
                }
            }
            audioDescriptors = AssetBundleDatabase.GetDescriptorsByType(AssetBundleType.Audios);
            if (audioDescriptors != null)
            {
                audioBundles = new UnityEngine.AssetBundle[audioDescriptors.Count];
                for (int i = 0; i < audioDescriptors.Count; ++i)
                {
                    audioBundles[i] = AssetBundleDatabase.GetBundleByDescriptor(audioDescriptors[i]);
                }
            }

            LoadAudio ();
        }

        private void LoadAudio ()
        {
            Object[] loaded;

            // Items under the Resources "Audio/" folder are loaded first, then those in each audio
            // bundle; all of them are marked persistent.
            loaded = Resources.LoadAll("Audio/", typeof(AudioItem));
            FlagAudioItemsAsPersistent (loaded);

            if (audioBundles != null)
            {
                for (int i = 0, length = audioBundles.Length; i < length; ++i)
                {
                    UnityEngine.AssetBundle bundle = audioBundles [i];
                    loaded = bundle.LoadAllAssets<AudioItem>();
                    FlagAudioItemsAsPersistent (loaded);
                }
            }

            // ValidateCategories analyses categories only when they were never validated or have
            // been invalidated; otherwise this call has no effect.
            ValidateCategories();
        }

        private void FlagAudioItemsAsPersistent (Object[] loaded)
        {
            foreach (AudioItem audioItem in loaded)
            {
                // OnLoad runs on each item before it is marked persistent; persistent items are
                // never pruned by Update or removed by RemoveAudioItem.
                audioItem.OnLoad();
                audioItem.persistent = true;
            }
        }

        private bool DoesAudioItemExist (AudioItem audioItem)
        {
            // Matches by reference across every category; PlayMusic uses this as its gate.
            foreach (AudioCategory category in AudioCategories)
            {
                foreach (AudioItem item in category.AudioItems)
                {
                    if (item == audioItem)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected void ValidateCategories()
        {
            // Analysis runs once and is repeated only after InvalidateCategories.
            if (categoriesValidated)
            {
                return;
            }

            InitializeAudioItems();

            categoriesValidated = true;
        }

        /// <summary>
        /// Static flag set after InitializeAudioItems and cleared by RemoveCategory and
        /// AddToCategory.
        /// </summary>
        private static bool categoriesValidated = false;
        protected static void InvalidateCategories()
        {
            categoriesValidated = false;
        }

        /// <summary>
        /// Each category analyses its items and, if it has its own prefab, the prefab is preloaded
        /// under the same pooling rules as the global one.
        /// </summary>
        public void InitializeAudioItems()
        {
            foreach (AudioCategory category in AudioCategories)
            {
                category.AnalyseAudioItems();

                if (category.audioObjectPrefab)
                {
                    ValidateAudioObjectPrefab(category.audioObjectPrefab);
                }
            }
        }

        protected static AudioSubItem[] ChooseSubItems(AudioItem audioItem, AudioObject useExistingAudioObj)
        {
            return ChooseSubItems(audioItem, audioItem.pickMode, useExistingAudioObj);
        }
        internal static AudioSubItem ChooseSingleSubItem(AudioItem audioItem, AudioPickSubItemMode pickMode, AudioObject useExistingAudioObj)
        {
            // Takes the first element and so assumes a non-null result; the Disabled mode with
            // several sub-items returns null.
            return ChooseSubItems(audioItem, pickMode, useExistingAudioObj)[0];
        }

        protected static AudioSubItem[] ChooseSubItems(AudioItem audioItem, AudioPickSubItemMode pickMode, AudioObject useExistingAudioObj)
        {
            if (audioItem.subItems == null)
            {
                return null;
            }

            int numSubItems = audioItem.subItems.Length;
            if (numSubItems == 0)
            {
                return null;
            }

            // A single sub-item skips the switch, so index 0 is used whatever the pick mode,
            // Disabled included.
            int chosen = 0; // if pick misused, the "cheapest" option to get SOMETHING out is the zero subitem, even if it lead to unwanted same-sound thing...
            AudioSubItem[] rtn;
            int lastChosen;
            // ReferenceEquals bypasses Unity's overloaded null check, so a destroyed but still
            // referenced object is still treated as existing and its own index is used.
            if (!ReferenceEquals(useExistingAudioObj, null))
            {
                lastChosen = useExistingAudioObj.lastChosenSubItemIndex;
            }
            else
            {
                lastChosen = audioItem.lastChosen;
            }

            if (numSubItems > 1)
            {
                // Computing subItem to play
                switch (pickMode)
                {
                    case AudioPickSubItemMode.Disabled:
                        return null;

                    case AudioPickSubItemMode.Sequence:
                        // For example, with 3 sub-items and lastChosen 2 the result is 0; a
                        // lastChosen of -1 also gives 0, so the sequence starts at the first
                        // sub-item.
                        chosen = (lastChosen + 1) % numSubItems;
                        break;

                    case AudioPickSubItemMode.SequenceWithRandomStart:
                        // -1 means no earlier pick, so the first pick is random and later ones
                        // continue in order.
                        if (lastChosen == -1)
                        {
                            chosen = Random.Range(0, numSubItems);
                        }
                        else
                        {
                            chosen = (lastChosen + 1) % numSubItems;
                        }
                        break;

                    case AudioPickSubItemMode.Random:
                        chosen = ChooseRandomSubitem (audioItem, true, lastChosen);
                        break;

                    case AudioPickSubItemMode.RandomNotSameTwice:
                        chosen = ChooseRandomSubitem (audioItem, false, lastChosen);
                        break;

                    // Returns every sub-item without recording a last choice.
                    case AudioPickSubItemMode.AllSimultaneously:
                        rtn = new AudioSubItem[numSubItems];
                        for (int i = 0; i < numSubItems; ++i)
                        {
                            rtn [i] = audioItem.subItems [i];
                        }
                        return rtn;

                    case AudioPickSubItemMode.TwoSimultaneously:
                        rtn = new AudioSubItem[2];
                        // Each call to ChooseSingleSubItem records its pick before the second call
                        // runs, so the second pick excludes the first and the two differ whenever
                        // there are at least two sub-items.
                        rtn [0] = ChooseSingleSubItem (audioItem, AudioPickSubItemMode.RandomNotSameTwice, useExistingAudioObj);
                        rtn [1] = ChooseSingleSubItem (audioItem, AudioPickSubItemMode.RandomNotSameTwice, useExistingAudioObj);
                        return rtn;
                }
            }

            // Stores the pick where it was read from, so the next call continues the sequence or
            // avoids the repeat.
            if (!ReferenceEquals(useExistingAudioObj, null))
            {
                useExistingAudioObj.lastChosenSubItemIndex = chosen;
            }
            else
            {
                audioItem.lastChosen = chosen;
            }
            rtn = new AudioSubItem[1];
            rtn [0] = audioItem.subItems [chosen];
            return rtn;
        }

        private static int ChooseRandomSubitem(AudioItem audioItem, bool allowSameElementTwiceInRow, int lastChosen)
        {
            // Weighted pick from TotalProbability. When a repeat is not allowed, the last
            // sub-item's weight is taken out of the range. For example, weights [1, 2, 1] with
            // lastChosen 1 give a range of 2: p up to 1 picks 0, and above that picks 2.
            float maxProbability = audioItem.TotalProbability;
            if (!allowSameElementTwiceInRow && lastChosen >= 0)
            {
                // Last subitem is selectable, remove its probability from the total one we select in
                maxProbability -= audioItem.subItems[lastChosen].probability;
            }

            float p  = Random.Range(0, maxProbability);
            int i;
            float sum = 0;
            for (i = 0; i < audioItem.subItems.Length; ++i)
            {
                // Negative weights are skipped and never chosen.
                if (audioItem.subItems[i].probability < 0)
                {
                    continue;
                }
                if (!allowSameElementTwiceInRow && i == lastChosen)
                {
                    continue; // Skip the last one if not allowed
                }
                sum += audioItem.subItems[i].probability;
                if (sum >= p)
                {
                    return i;
                }
            }
            // Falls back to index 0 if the running sum never reaches p.
            return 0;
        }

        /*===========================================
         *  ████ SOUND: INTERNAL FUNCTIONS
         *=============================================================*/
        /// <summary>
        /// Internal method to play an AudioSubItem.
        /// </summary>
        public AudioObject PlayAudioSubItem(AudioSubItem subItem, float volume, Vector3 worldPosition, Transform parentObj, float delay, float startTime, bool playWithoutAudioObject, AudioObject useExistingAudioObj)
        {
            AudioItem audioItem = subItem.item;
            switch (subItem.subItemType)
            {
                case AudioSubItemType.Item:
                    // A nested item goes back through the master Play, so its own cooldown and cap
                    // apply, and the volume argument is passed on unchanged.
                    return Play(subItem.audioItem, volume, worldPosition, parentObj, delay, startTime, playWithoutAudioObject);

                case AudioSubItemType.Clip:
                    break;
            }

            if (subItem.clip == null)
            {
                return null;
            }

            AudioCategory category = audioItem.AudioCategory;

            // For example, sub-item 0.8, item 0.5 and call 1.0 give 0.4; a randomVolume of 0.1
            // moves it into 0.3 to 0.5, clamped to 0..1, and a category VolumeTotal of 0.5 then
            // gives 0.2 in total.
            float computedVolume = subItem.volume * audioItem.volume * volume;

            if (subItem.randomVolume != 0f)
            {
                computedVolume += Random.Range(-subItem.randomVolume, subItem.randomVolume);
                computedVolume = Mathf.Clamp01 (computedVolume);
            }

            float totalVolume = category != null ? computedVolume * category.VolumeTotal : computedVolume;

            if (!playWithZeroVolume)
            {
                // Global Volume is checked too, so a muted manager starts no objects at all.
                if (totalVolume <= 0 || Volume <= 0) // If we don't play zero-volume sounds and the sound *is* zero, don't play it! :(
                {
                    return null;
                }
            }

            GameObject go;
            GameObject prefab;
            // A category's own prefab takes precedence over the global prefab.
            if (category != null && category.audioObjectPrefab != null)
            {
                prefab = category.audioObjectPrefab;
            }
            else
            {
                prefab = audioObjectPrefab;
            }

            if (playWithoutAudioObject)
            {
                // Plays through the AudioSource on the prefab itself and returns null, so no
                // object is created, tracked, capped or stoppable through this class.
                prefab.GetComponent<AudioSource>().PlayOneShot (subItem.clip, AudioObject.TransformVolume (totalVolume));
                return null;
            }

            AudioObject audioScript;
            if (useExistingAudioObj == null)
            {
                // Items destroyed on scene load use the pool when pooling is on; other items are
                // always created outside the pool and kept across scene loads.
                if (audioItem.destroyOnLoad)
                {
                    if (pooledAudioObjects)
                    {
                        go = ObjectPoolController.Instantiate(prefab, worldPosition, Quaternion.identity);
                    }
                    else
                    {
                        go = ObjectPoolController.InstantiateWithoutPool(prefab, worldPosition, Quaternion.identity);
                    }
                }
                else
                {
                    go = ObjectPoolController.InstantiateWithoutPool(prefab, worldPosition, Quaternion.identity);
                    DontDestroyOnLoad(go);
                }
                if (parentObj)
                {
                    // Assigning transform.parent keeps the world position given at spawn.
                    go.transform.parent = parentObj;
                }
                audioScript = go.gameObject.GetComponent<AudioObject>();
            }
            else
            {
                // Reuse keeps the existing GameObject and its last chosen sub-item index.
                go = useExistingAudioObj.gameObject;
                audioScript = useExistingAudioObj;
            }

            audioScript.SubItem = subItem;

            // Applying clip-specific settings
            audioScript.stopClipAtTime = subItem.clipStopTime;
            audioScript.startClipAtTime = subItem.clipStartTime;

            if (ReferenceEquals(useExistingAudioObj, null))
            {
                // A fresh object starts from the item's last choice, so per-object sequencing
                // continues where the item left off.
                audioScript.lastChosenSubItemIndex = audioItem.lastChosen;
            }

            if(audioItem.loopMode == AudioLoopMode.LoopSequenceGapless)
            {
                audioScript.CreateGaplessAudioClipTransition(subItem);
            }
            else
            {
                audioScript.GetComponent<AudioSource>().clip = subItem.clip;
            }

            audioScript.GetComponent<AudioSource>().pitch = AudioObject.TransformPitch (subItem.pitchShift);
            audioScript.GetComponent<AudioSource>().panStereo = subItem.pan2D;

            // Applying random clip start position
            if (subItem.randomStartPosition)
            {
                // Replaces the startTime argument; the random offset runs from 0 to ClipLength,
                // and clipStartTime is added to it below.
                startTime = Random.Range(0, audioScript.ClipLength);
            }
            audioScript.GetComponent<AudioSource>().time = startTime + subItem.clipStartTime;

            // Applying category settings
            audioScript.GetComponent<AudioSource>().loop = audioItem.loopMode == AudioLoopMode.LoopSubItem || audioItem.loopMode == AudioLoopMode.LoopSequenceGapless;

            // Saving volume variables
            audioScript.volumeExcludingCategory = computedVolume;
            audioScript.volumeFromScriptCall = volume;

            // Set current category
            audioScript.Category = category;

            // Applying volume to audio source
            audioScript.ApplyVolume();

            // Apply pitch changing
            if (subItem.randomPitch != 0)
            {
                // Multiplies the base pitch already set from pitchShift.
                audioScript.GetComponent<AudioSource>().pitch *= AudioObject.TransformPitch (Random.Range(-subItem.randomPitch, subItem.randomPitch));
            }

            // Compute additional delay for subitem
            if (subItem.randomDelay > 0)
            {
                // The total delay is the call's delay, plus the random extra, plus the sub-item
                // delay, plus the item delay.
                delay += Random.Range(0, subItem.randomDelay);
            }

            // The instance count rises once per started clip. The handler is removed before being
            // added so that a reused object never holds it twice.
            audioScript.AudioItem.NbInstanceAudioItem++;
            audioScript.OnFinishPlaying -= OnFinishedPlaying;
            audioScript.OnFinishPlaying += OnFinishedPlaying;

            // Start playing clip
            audioScript.Play(delay + subItem.delay + audioItem.delay);

            // Enabling clip fade if needed
            if (subItem.fadeIn > 0)
            {
                // The fade-in starts after Play has been issued.
                audioScript.FadeIn(subItem.fadeIn);
            }

            return audioScript;
        }

        private void OnFinishedPlaying (AudioObject audioObject)
        {
            // Unsubscribing first means each start is matched by exactly one decrement.
            audioObject.OnFinishPlaying -= OnFinishedPlaying;
            audioObject.AudioItem.NbInstanceAudioItem--;
            // The clip is unloaded only when the last instance finishes; for example, with two
            // instances, the first finish leaves 1 and the second reaches 0 and unloads.
            if (audioObject.AudioItem.UnloadAfterPlay && audioObject.AudioItem.NbInstanceAudioItem == 0)
            {
                audioObject.UnloadAudioClip ();
            }
        }

        internal void NotifyPlaylistTrackCompleteleyPlayed(AudioObject audioObject)
        {
            // Advances only if the playlist is still active and this object is still the current
            // music, so a track replaced by a direct PlayMusic call does not trigger the next one.
            audioObject.isCurrentPlaylistTrack = false;

            // Check that we're still playing the playlist still
            if (IsPlaylistPlaying() && CurrentMusic == audioObject)
            {
                // Playing next track on the playlist
                if (PlayNextMusicOnPlaylist(delayBetweenPlaylistTracks) == null)
                {
                    // A null result means the playlist has ended or the next track failed to
                    // start, so the playlist is marked as stopped.
                    isPlaylistPlaying = false;
                }
            }
        }

        void ValidateAudioObjectPrefab (GameObject audioPrefab)
        {
            // Preloads only when pooling is on and the prefab carries a PoolableObject; otherwise
            // the prefab is left untouched.
            if (pooledAudioObjects)
            {
                if (audioPrefab.GetComponent<PoolableObject>() != null)
                {
                    ObjectPoolController.Preload(audioPrefab);
                }
            }
        }
    }
}
