// Stand-in for Unity's Texture and Texture2D (engine stand-in): a real RGBA pixel buffer, rows from the lower left.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		private Color[] m_pixels;
		private bool m_readable = true;

		/// <summary>
		/// textureFormat and mipChain are ignored: pixels are kept as float Color values at mip
		/// level 0 only, so a value that is set reads back unrounded, and any other mip level
		/// throws. In Unity, an ARGB32 texture stores 8 bits per channel and mipChain adds mip
		/// levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			if (width <= 0 || height <= 0) {
				throw new ArgumentException("Texture dimensions must be positive: " + width + "x" + height);
			}
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		internal override Object CloneAsset()
		{
			Texture2D t = new Texture2D(width, height, TextureFormat.ARGB32, false);
			t.name = name;
			t.m_readable = m_readable;
			Array.Copy(m_pixels, t.m_pixels, m_pixels.Length);
			return t;
		}

		private void CheckReadable(int miplevel)
		{
			if (!m_readable) {
				throw new ArgumentException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
			}
			if (miplevel != 0) {
				throw new ArgumentException("Texture '" + name + "': only mip level 0 is kept, not " + miplevel + ".");
			}
		}

		private void CheckBlock(int x, int y, int w, int h, int miplevel)
		{
			CheckReadable(miplevel);
			if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height) {
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + w + ", " + h
					+ ") for a " + width + "x" + height + " texture '" + name + "'.");
			}
		}

		// Coordinates outside the texture repeat (the default wrap mode).
		private int Index(int x, int y)
		{
			CheckReadable(0);
			x %= width;
			y %= height;
			return (y < 0 ? y + height : y) * width + (x < 0 ? x + width : x);
		}

		public Color GetPixel(int x, int y) { return m_pixels[Index(x, y)]; }

		public Color[] GetPixels() { return GetPixels(0); }
		public Color[] GetPixels(int miplevel) { return GetPixels(0, 0, width, height, miplevel); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return GetPixels(x, y, blockWidth, blockHeight, 0); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
		{
			CheckBlock(x, y, blockWidth, blockHeight, miplevel);
			Color[] res = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) {
				Array.Copy(m_pixels, (y + j) * width + x, res, j * blockWidth, blockWidth);
			}
			return res;
		}

		public void SetPixels(Color[] colors) { SetPixels(colors, 0); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(0, 0, width, height, colors, miplevel); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { SetPixels(x, y, blockWidth, blockHeight, colors, 0); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			CheckBlock(x, y, blockWidth, blockHeight, miplevel);
			if (colors == null || colors.Length < blockWidth * blockHeight) {
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int j = 0; j < blockHeight; j++) {
				Array.Copy(colors, j * blockWidth, m_pixels, (y + j) * width + x, blockWidth);
			}
		}

		public Color32[] GetPixels32() { return GetPixels32(0); }
		public Color32[] GetPixels32(int miplevel)
		{
			CheckReadable(miplevel);
			Color32[] res = new Color32[m_pixels.Length];
			for (int i = 0; i < res.Length; i++) {
				res[i] = m_pixels[i];
			}
			return res;
		}

		public void SetPixels32(Color32[] colors) { SetPixels32(colors, 0); }
		public void SetPixels32(Color32[] colors, int miplevel)
		{
			CheckReadable(miplevel);
			if (colors == null || colors.Length < m_pixels.Length) {
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int i = 0; i < m_pixels.Length; i++) {
				m_pixels[i] = colors[i];
			}
		}

		// Nothing is uploaded here; makeNoLongerReadable closes the pixels to scripts, as Unity.
		public void Apply() { Apply(true, false); }
		public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
			if (makeNoLongerReadable) {
				m_readable = false;
			}
		}
	}
}
