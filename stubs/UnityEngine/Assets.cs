// Stand-in for Unity's asset and rendering types (headless): textures, sprites, text assets,
// renderers, particle systems and animation clips keep their data; nothing is drawn.
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		// A blank sprite; Resources makes one by name for art that is not there.
		public Sprite()
		{
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset(byte[] bytes)
		{
			m_Bytes = bytes ?? new byte[0];
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes); }
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		// World size of the sprite at 100 pixels per unit, scaled by the transform.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position,
					new Vector3(sprite.rect.width / 100f * scale.x, sprite.rect.height / 100f * scale.y, 0f));
			}
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}
}
