// Stand-in for Unity's UnityEngine.WebCamTexture (no camera here): never started, so it keeps Unity's 16x16 size before the first frame, and its frame is blank.

namespace UnityEngine
{
	public sealed class WebCamTexture : Texture
	{
		public override int width { get { return 16; } }
		public override int height { get { return 16; } }

		public void Stop() { }

		public Color[] GetPixels()
		{
			Color[] frame = new Color[width * height];
			for (int i = 0; i < frame.Length; i++) frame[i] = Color.black;
			return frame;
		}
	}
}
