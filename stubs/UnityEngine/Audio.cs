// Stand-in for Unity's engine: AudioSource, AudioClip and AudioListener (records what plays; no sound).
namespace UnityEngine
{
	/// <summary>A clip with only a name and a length in seconds (set in a view: {name = "x", length = 1.5}).</summary>
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioListener : Behaviour
	{
	}

	/// <summary>Plays nothing: it keeps whether its clip is playing; a non-looping clip stops after its length of game time.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float pitch = 1;
		public float volume = 1;
		public bool playOnAwake = true;

		bool m_Playing;
		int m_Frames;

		public bool isPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			m_Playing = clip != null;
			m_Frames = 0;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		void Awake()
		{
			if (playOnAwake)
				Play();
		}

		void OnDisable()
		{
			m_Playing = false;
		}

		void Update()
		{
			if (!m_Playing || loop)
				return;
			m_Frames++;
			if (clip == null || m_Frames / 30f >= clip.length - 0.0001f)
				m_Playing = false;
		}
	}
}
