// Stand-in for Unity's camera, art and sound types: Camera, Sprite, Texture2D (size read from the PNG
// bytes), ParticleSystem, AudioSource and AudioClip. Nothing is drawn or heard; art is a blank placeholder.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;
		public int pixelHeight = 1080;

		/// <summary>
		/// Takes the first Camera found, whatever its tag or enabled state; Unity's main needs the
		/// MainCamera tag.
		/// </summary>
		public static Camera main { get { return Engine.FindComponent<Camera>(); } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = 2f * orthographicSize / pixelHeight;
			Vector3 world = transform.position;
			world.x += (position.x - pixelHeight * aspect / 2f) * unitsPerPixel;
			world.y += (position.y - pixelHeight / 2f) * unitsPerPixel;
			world.z = position.z;
			return world;
		}
	}

	public class Texture2D : Object
	{
		byte[] png;

		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool LoadImage(byte[] data)
		{
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature))
				return false;
			width = ReadBigEndian(data, 16);
			height = ReadBigEndian(data, 20);
			png = data;
			return true;
		}

		public byte[] EncodeToPNG() { return png; }

		static int ReadBigEndian(byte[] data, int at) { return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3]; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture };
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying never goes back to false here; Unity's does when the system stops.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Debug.Log("sound " + clip.name); }
	}
}
