/*
 * Plays one-shot sounds by taking a pooled audio-source object from TrashMan, loading the clip
 * into it and starting it. Match sounds rise through a list as a combo while matches keep arriving
 * quickly. Other code reaches the manager through the static Instance, which Awake sets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
	public class Match3SoundManager: MonoBehaviour {
		public static Match3SoundManager Instance;

		public GameObject audioSourcePrefab;
		public List<AudioClip> matchSounds;
		public AudioClip mergeSound;
		public AudioClip shuffleSound;

		private int matchComboCounter;
		private float lastMatchTime;
		public float matchComboCooldown = 2f;

		private void Awake() {
			Instance = this;
		}

		public void Play(AudioClip audioClip) {
			GameObject source = TrashMan.spawn(audioSourcePrefab, default(Vector3), default(Quaternion));
			// The pooled source is stopped before its clip is replaced, so a reused object starts
			// the new clip from the beginning.
			source.GetComponent<AudioSource>().Stop();
			source.GetComponent<AudioSource>().clip = audioClip;
			source.GetComponent<AudioSource>().Play();
			source.GetComponent<Match3SoundDestroyer>().Init();
		}

		public void PlayMatchSound() {
			float now = Time.realtimeSinceStartup;
			// Real time is used, so timeScale has no effect. With a cooldown of 2, matches at 10s,
			// 11s and 12.5s give indices 0, 1 and 2. A match at 15s is 2.5s after the last one, so
			// the index resets to 0. The clamp repeats the last clip for longer combos.
			if (now - lastMatchTime > matchComboCooldown) {
				matchComboCounter = 0;
			} else {
				matchComboCounter++;
			}
			lastMatchTime = now;
			Play(matchSounds[Mathf.Clamp(matchComboCounter, 0, matchSounds.Count - 1)]);
		}

		public void PlayMergeSound() {
			Play(mergeSound);
		}

		public void PlayShuffleSound() {
			Play(shuffleSound);
		}
	}
}
