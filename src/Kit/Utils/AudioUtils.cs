/*
 * Static helpers that give a GameObject an AudioSource, reusing an existing one, and set its clip
 * from a Resources path; PlayOne also plays it once without looping.
 */
using UnityEngine;

namespace Kit.Utils {
    public class AudioUtils {
        public static AudioSource AddAudioSource(GameObject gameObject, string path) {
            var audio = gameObject.GetComponent<AudioSource>();
            if (audio == null) {
                audio = gameObject.AddComponent<AudioSource>();
            }
            AudioClip clip = Resources.Load<AudioClip>(path);
            audio.clip = clip;
            return audio;
        }

        public static void PlayOne(GameObject gameObject, string path) {
            var audio = AddAudioSource(gameObject, path);
            audio.loop = false;
            audio.Play();
        }
    }
}
