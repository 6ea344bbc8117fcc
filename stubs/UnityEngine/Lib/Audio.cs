// Stand-in for Unity's AudioClip, AudioSource and AudioListener (engine stand-in): silent, but a source plays for its clip's length in game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip(float length) { this.length = length; }

		public float length { get; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_clip;
		[SerializeField] private float m_volume = 1f;
		[SerializeField] private float m_pitch = 1f;
		[SerializeField] private bool m_mute;
		[SerializeField] private bool m_loop;
		[SerializeField] private bool m_playOnAwake = true;
		[SerializeField] private float m_spatialBlend;

		private bool m_playing;
		private bool m_paused;
		private float m_startTime;	// Time.time at which position 0 would have been played
		private float m_pausedAt;

		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_pitch; } set { m_pitch = value; } }
		public bool mute { get { return m_mute; } set { m_mute = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public float spatialBlend { get { return m_spatialBlend; } set { m_spatialBlend = Mathf.Clamp01(value); } }

		// A new clip stops what was playing.
		public AudioClip clip
		{
			get { return m_clip; }
			set
			{
				if (!ReferenceEquals(m_clip, value)) {
					Stop();
				}
				m_clip = value;
			}
		}

		// False while paused, once a clip that does not loop has run out, and while disabled or inactive.
		public bool isPlaying
		{
			get
			{
				if (m_playing && (!enabled || !gameObject.activeInHierarchy)) {
					Stop();
				}
				return m_playing && !m_paused && (m_loop || Time.time - m_startTime < m_clip.length);
			}
		}

		// Resumes after Pause; otherwise starts the clip from the beginning.
		public void Play()
		{
			if (m_clip == null) {
				return;
			}
			if (m_playing && m_paused) {
				UnPause();
				return;
			}
			m_playing = true;
			m_paused = false;
			m_startTime = Time.time;
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
		}

		public void Pause()
		{
			if (m_playing && !m_paused) {
				m_pausedAt = Time.time - m_startTime;
				m_paused = true;
			}
		}

		public void UnPause()
		{
			if (m_playing && m_paused) {
				m_startTime = Time.time - m_pausedAt;
				m_paused = false;
			}
		}

		// Called by the engine when the source is enabled or disabled (Unity's playOnAwake).
		private void OnEnable()
		{
			if (m_playOnAwake) {
				Play();
			}
		}

		private void OnDisable() { Stop(); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
