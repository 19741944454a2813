// Stand-in for Unity's engine: Renderer, SpriteRenderer, Sprite, Texture, Texture2D, ParticleSystem and Gizmos (nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		/// <summary>A sprite of the texture, named after it.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.name = texture == null ? "" : texture.name;
			return sprite;
		}
	}

	public class Texture : Object
	{
		[SerializeField]
		int m_Width;
		[SerializeField]
		int m_Height;

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}

		internal void SetSize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			SetSize(width, height);
		}

		/// <summary>A blank picture: the bytes of a JPEG's start and end markers only.</summary>
		public byte[] EncodeToJPG()
		{
			return new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 };
		}
	}

	/// <summary>Keeps its settings and whether it plays.</summary>
	public class ParticleSystem : Component
	{
		public float startDelay;
		public float startLifetime = 5;
		public float emissionRate = 10;
		public bool enableEmission = true;
		public bool loop = true;
		public float duration = 5;
		public bool playOnAwake = true;

		public bool isPlaying
		{
			get;
			private set;
		}

		void Awake()
		{
			if (playOnAwake)
				isPlaying = true;
		}

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Clear()
		{
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
