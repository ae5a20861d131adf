/*
 * Plays effect clips loaded from the Sounds folder by id and stores the sound and music switches
 * in PlayerPrefs. InitializeManager creates the shared effect source and subscribes to both toggle
 * signals; OnDestroy unsubscribes only if that happened. Looping sounds each get their own
 * AudioSource, reused once stopped.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using UnityEngine;
using Zenject;

namespace com.calnero.sounds
{
    /// <summary>
    /// Plays sound effects by id (the clip at Resources/Sounds/{id}) and keeps the player's sound and
    /// music switches, saved across runs and changed by the toggle signals.
    /// </summary>
    public class SoundManager : BaseManager<SoundManager>
    {
        private const string SoundFolder = "Sounds/";
        private const string SoundOnKey = "SoundOn";
        private const string MusicOnKey = "MusicOn";

        [Inject] private SoundToggleSignal _soundToggleSignal;
        [Inject] private MusicToggleSignal _musicToggleSignal;

        private readonly List<AudioSource> _loopSources = new List<AudioSource>();
        private AudioSource _effectSource;
        /// <summary>
        /// Set only after both signals are subscribed, so OnDestroy never unlistens handlers that
        /// were not added.
        /// </summary>
        private bool _isListening;

        public bool IsSoundOn
        {
            // A missing key reads as 1, so sound and music start on for a new player.
            get { return PlayerPrefs.GetInt(SoundOnKey, 1) == 1; }
        }

        public bool IsMusicOn
        {
            get { return PlayerPrefs.GetInt(MusicOnKey, 1) == 1; }
        }

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override IEnumerator InitializeManager()
        {
            _effectSource = gameObject.AddComponent<AudioSource>();
            _soundToggleSignal.Listen(OnSoundToggle);
            _musicToggleSignal.Listen(OnMusicToggle);
            _isListening = true;
            SetManagerReady();
            yield break;
        }

        /// <summary>
        /// One-shot sounds share one source; each looping sound holds a source until sound is turned
        /// off.
        /// </summary>
        public void PlaySound(string soundId, bool loop)
        {
            // With sound off nothing is loaded or played, and no looping source starts.
            if (!IsSoundOn)
                return;

            AudioClip clip = Resources.Load<AudioClip>(SoundFolder + soundId);
            if (!loop)
            {
                _effectSource.PlayOneShot(clip);
                return;
            }

            // Reuses any looping source that is not playing, such as one stopped by turning sound
            // off, before adding a new one; the list only grows.
            AudioSource source = _loopSources.Find(s => !s.isPlaying);
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                _loopSources.Add(source);
            }

            source.clip = clip;
            source.loop = true;
            source.Play();
        }

        private void OnSoundToggle(bool isOn)
        {
            PlayerPrefs.SetInt(SoundOnKey, isOn ? 1 : 0);
            if (!isOn)
                _loopSources.ForEach(s => s.Stop());
        }

        private void OnMusicToggle(bool isOn)
        {
            // Only the saved switch changes here; nothing in this class plays music.
            PlayerPrefs.SetInt(MusicOnKey, isOn ? 1 : 0);
        }

        private void OnDestroy()
        {
            if (!_isListening)
                return;

            _soundToggleSignal.Unlisten(OnSoundToggle);
            _musicToggleSignal.Unlisten(OnMusicToggle);
        }
    }
}
