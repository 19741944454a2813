/*
 * Manages game audio: one looping music track and short one-shot sounds, both loaded through
 * Game.Resource and parented under an "Audio" object that Init creates. The music and sound on/off
 * flags are read from PlayerPrefs in Init and written back whenever they are set. Init must run
 * before any play call, because both play paths parent their objects under m_AudioRoot.
 */
using Framework.Data;
using UnityEngine;

namespace Framework.Audio
{
    public sealed class AudioManager
    {
        Transform m_AudioRoot;

        /// <summary>
        /// The single current music instance; PlayMusic replaces it, and the pitch, mute and
        /// EnableMusic members act on it.
        /// </summary>
        GameObject m_MusicObject;

        bool m_EnableMusic;

        bool m_EnableSound;

        public AudioManager()
        {
        }

        public bool EnableMusic
        {
            get
            {
                return m_EnableMusic;
            }
            set
            {
                m_EnableMusic = value;
                // Stored as 1 or 0 so that Init can read the choice back; the current track is
                // then started or stopped at once.
                PlayerPrefs.SetInt("EnableMusic", m_EnableMusic ? 1 : 0);
                if (m_MusicObject != null && m_EnableMusic)
                {
                    m_MusicObject.GetComponent<AudioSource>().Play();
                }
                else if (m_MusicObject != null && !m_EnableMusic)
                {
                    m_MusicObject.GetComponent<AudioSource>().Stop();
                }
            }
        }

        public bool EnableSound
        {
            get
            {
                return m_EnableSound;
            }
            set
            {
                // Only later PlaySound calls check this flag; one-shots that are already playing
                // keep going.
                m_EnableSound = value;
                PlayerPrefs.SetInt("EnableSound", m_EnableSound ? 1 : 0);
            }
        }

        public bool Init()
        {
            GameObject obj = new GameObject("Audio");
            obj.transform.parent = Game.Instance.gameObject.transform;
            m_AudioRoot = obj.transform;
            // A missing key defaults to 1, so music and sound start enabled on first launch.
            m_EnableMusic = PlayerPrefs.GetInt("EnableMusic", 1) == 1 ? true : false;
            m_EnableSound = PlayerPrefs.GetInt("EnableSound", 1) == 1 ? true : false;
            PrepareListener();
            return true;
        }

        private Vector3 PrepareListener()
        {
            GameObject obj = GameObject.Find("UI Root/Camera");
            // The listener is added only when none exists, so calling Init again does not stack
            // listeners; Init ignores the returned position.
            if (obj != null && obj.GetComponent<AudioListener>() == null)
            {
                obj.AddComponent<AudioListener>();
            }
            return obj != null ? obj.transform.position : Vector3.zero;
        }

        public void PlaySound(BallGameDefine.SoundName soundName)
        {
            PlaySound(soundName.ToString());
        }

        /// <summary>
        /// A volume of 0 or below, including the default -1, keeps the volume the loaded prefab
        /// already has.
        /// </summary>
        public void PlaySound(string soundName, float volome = -1)
        {
            GameObject obj = Game.Resource.LoadSound(soundName);

            if (obj == null)
            {
                return;
            }

            obj.transform.parent = m_AudioRoot;
            AudioSource audio = obj.GetComponent<AudioSource>();
            audio.loop = false;
            if (volome > 0)
            {
                audio.volume = volome;
            }
            audio.playOnAwake = false;

            if (m_EnableSound)
            {
                audio.Play();
            }
            else
            {
                // With sound disabled, the object is still loaded and then removed by the timed
                // Destroy below.
                audio.Stop();
            }

            if (obj != null)
            {
                // Destroys the instance once its clip length has passed, so one-shots do not pile
                // up under the audio root.
                GameObject.Destroy(obj, audio.clip.length);
            }
        }

        public void PlaySoundWithVolume(BallGameDefine.SoundName sound, float volome)
        {
            PlaySound(sound.ToString(), volome);
        }

        public void AdjustMusicPitch(float pitch = 1)
        {
            // Needs PlayMusic to have run first, because m_MusicObject is null until then.
            m_MusicObject.GetComponent<AudioSource>().pitch = pitch;
        }

        public void MusicMute(bool isMute)
        {
            m_MusicObject.GetComponent<AudioSource>().mute = isMute;
        }

        public void PlayMusic(string musicName, float pitch = 1, float volume = 1)
        {
            if (m_MusicObject != null)
            {
                // Removes the previous track right away so that only one music object ever exists.
                GameObject.DestroyImmediate(m_MusicObject);
            }
            m_MusicObject = Game.Resource.LoadSound(musicName);
            m_MusicObject.transform.parent = m_AudioRoot;
            AudioSource audio = m_MusicObject.GetComponent<AudioSource>();
            audio.loop = true;
            audio.playOnAwake = false;
            audio.volume = volume;
            audio.pitch = pitch;

            // The track is loaded even when music is off, so setting EnableMusic to true later can
            // start it.
            if (m_EnableMusic)
            {
                audio.Play();
            }
            else
            {
                audio.Stop();
            }
        }

    }
}
