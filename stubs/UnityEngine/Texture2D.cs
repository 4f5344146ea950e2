// Stands in for the Unity engine: UnityEngine.Texture2D, a texture whose pixels are kept in memory (row 0 at the bottom).
// Nothing is drawn, so pixels read from the screen come out black.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color32[] mPixels;
		TextureFormat mFormat;

		internal Texture2D() : this(0, 0, TextureFormat.RGBA32, false)
		{
		}

		/// <summary>
		/// The mipmap argument is ignored and only one level of pixels is kept, unlike Unity, which
		/// builds a chain of smaller levels when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			mWidth = width;
			mHeight = height;
			mFormat = format;
			mPixels = new Color32[width * height];
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) {
				x = ((x % mWidth) + mWidth) % mWidth;
				y = ((y % mHeight) + mHeight) % mHeight;
			} else {
				x = Mathf.Clamp(x, 0, mWidth - 1);
				y = Mathf.Clamp(y, 0, mHeight - 1);
			}
			return y * mWidth + x;
		}

		// A format without alpha keeps it opaque.
		Color32 Store(Color32 c)
		{
			if (mFormat == TextureFormat.RGB24) {
				c.a = 255;
			}
			return c;
		}

		public Color GetPixel(int x, int y)
		{
			return mWidth == 0 || mHeight == 0 ? Color.clear : (Color)mPixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < mWidth && y < mHeight) {
				mPixels[y * mWidth + x] = Store(color);
			}
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] colors = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) {
				for (int i = 0; i < blockWidth; i++) {
					colors[j * blockWidth + i] = mPixels[(y + j) * mWidth + x + i];
				}
			}
			return colors;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != mPixels.Length) {
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int i = 0; i < colors.Length; i++) {
				mPixels[i] = Store(colors[i]);
			}
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) {
				for (int i = 0; i < blockWidth; i++) {
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
				}
			}
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])mPixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length != mPixels.Length) {
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int i = 0; i < colors.Length; i++) {
				mPixels[i] = Store(colors[i]);
			}
		}

		// Uploads to the graphics card in Unity; the pixels here are already where they are read.
		public void Apply()
		{
		}

		// Reads a block of the screen (nothing is drawn: black) to destX, destY.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = Mathf.Min((int)source.width, mWidth - destX);
			int h = Mathf.Min((int)source.height, mHeight - destY);
			for (int j = 0; j < h; j++) {
				for (int i = 0; i < w; i++) {
					mPixels[(destY + j) * mWidth + destX + i] = Store(new Color32(0, 0, 0, 255));
				}
			}
		}

		// Takes the size from a PNG's header; the pixels are not decoded and stay blank.
		public bool LoadImage(byte[] data)
		{
			// Only data that starts with the PNG signature is accepted, so JPG data gives false
			// here, while Unity's LoadImage reads JPG as well as PNG.
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) {
				return false;
			}
			mWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			mHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			mPixels = new Color32[mWidth * mHeight];
			return true;
		}

		// A PNG of 8-bit RGBA rows, top row first.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[(mWidth * 4 + 1) * mHeight];
			int p = 0;
			for (int y = mHeight - 1; y >= 0; y--) {
				raw[p++] = 0;
				for (int x = 0; x < mWidth; x++) {
					Color32 c = mPixels[y * mWidth + x];
					raw[p++] = c.r; raw[p++] = c.g; raw[p++] = c.b; raw[p++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) {
				zs.Write(raw, 0, raw.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, mWidth);
			PutInt(ihdr, 4, mHeight);
			ihdr[8] = 8;
			ihdr[9] = 6;
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) {
				head[4 + i] = (byte)type[i];
			}
			uint crc = 0xffffffff;
			for (int i = 4; i < 8; i++) {
				crc = Crc(crc, head[i]);
			}
			foreach (byte b in data) {
				crc = Crc(crc, b);
			}
			byte[] tail = new byte[4];
			PutInt(tail, 0, (int)~crc);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) {
				crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}
}
