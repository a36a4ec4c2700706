/*
 * Plays a location's background music from Resources at Music/fx_loc_bkgr_ plus the location name
 * through one AudioSource, and stops and unloads it again. Awake stores this instance for the
 * static accessor, so the last one to wake wins.
 */
using UnityEngine;

public class GameMusic : MonoBehaviour
    {
        public AudioSource source;// background music only
        public string music;
        public AudioClip clip;
        public static GameMusic _instance;

        public static GameMusic Instance
        {
            get { return _instance; }
        }

        private void Awake()
        {
            _instance = this;
        }

        public void PlayMusic(string location)
        {
            // A missing clip returns without stopping whatever is already playing.
            if (Resources.Load("Music/fx_loc_bkgr_" + location) == null)
            {
                return;
            }
            clip = Resources.Load("Music/fx_loc_bkgr_" + location) as AudioClip;
            if (clip == null)
            {
                return;
            }
            source.clip = clip;
            source.volume = ManagerSounds.volumeGlobalBackgrounds;
            source.Play();
        }

        public void StopMusic()
        {
            source.Stop();
            source.clip = null;
            Resources.UnloadAsset(clip);
        }
    
}
