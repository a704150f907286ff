// Stand-in for Unity's camera, raycasts, textures and renderers. Nothing is drawn: a texture is its pixels,
// and the camera is orthographic and looks along +z.
using System;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		/// <summary>
		/// Returns the first camera found, whatever its tag; Unity's Camera.main is the first
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = 2 * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = ScreenToWorldPoint(position) };
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public static class Physics
	{
		/// <summary>Hits the enabled box under the ray's origin that stands nearest the camera.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = default;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled).OrderBy(b => b.transform.position.z))
			{
				Vector3 c = box.transform.position, half = Vector3.Scale(box.size, box.transform.lossyScale) / 2;
				// Checks only whether the ray's origin lies inside the box's unrotated x-y extent;
				// Unity casts along the ray's direction and honours rotation and the collider's
				// centre.
				if (Math.Abs(ray.origin.x - c.x) <= half.x && Math.Abs(ray.origin.y - c.y) <= half.y)
				{
					hit.collider = box;
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>Pixels are stored row by row from the bottom-left, as the engine's are.</summary>
	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors, 0);

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
		}

		/// <summary>
		/// Does nothing here; Unity's Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			PngBuilder png = PngBuilder.Create(width, height, true);
			for (int i = 0; i < pixels.Length; i++)
			{
				Color c = pixels[i];
				png.SetPixel(new Pixel(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a), false), i % width, height - 1 - i / width);
			}
			return png.Save();
		}

		internal void loadPNG(byte[] data)
		{
			Png png = Png.Open(data);
			width = png.Width;
			height = png.Height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
			{
				Pixel p = png.GetPixel(i % width, height - 1 - i / width);
				pixels[i] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
			}
		}

		static byte toByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture) => new Sprite { texture = texture };
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
	}

	public class MeshRenderer : Behaviour { }
}
