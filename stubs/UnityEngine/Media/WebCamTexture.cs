// Stand-in for Unity's UnityEngine.WebCamTexture (no camera here): play/stop state and a blank frame of its size.
using System;

namespace UnityEngine
{
	public struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	public sealed class WebCamTexture : Texture
	{
		// The one stand-in camera; its frames are blank (black, opaque).
		public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Stand-in Camera" } };

		int reqW, reqH;
		bool playing;

		public WebCamTexture() : this("", 640, 480) { }
		public WebCamTexture(int requestedWidth, int requestedHeight) : this("", requestedWidth, requestedHeight) { }
		public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) : this("", requestedWidth, requestedHeight) { }
		public WebCamTexture(string deviceName) : this(deviceName, 640, 480) { }

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
		{
			this.deviceName = string.IsNullOrEmpty(deviceName) ? devices[0].name : deviceName;
			reqW = requestedWidth > 0 ? requestedWidth : 640;
			reqH = requestedHeight > 0 ? requestedHeight : 480;
		}

		public string deviceName { get; set; }
		public int requestedWidth { get { return reqW; } set { reqW = value; } }
		public int requestedHeight { get { return reqH; } set { reqH = value; } }
		public bool isPlaying => playing;
		public bool didUpdateThisFrame => playing;
		public int videoRotationAngle => 0;
		public bool videoVerticallyMirrored => false;

		// As in Unity: 16x16 until the camera has started, then the frame size.
		public override int width { get { return playing ? reqW : 16; } }
		public override int height { get { return playing ? reqH : 16; } }

		public void Play() { playing = true; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }

		public Color[] GetPixels()
		{
			Color[] frame = new Color[width * height];
			for (int i = 0; i < frame.Length; i++) frame[i] = Color.black;
			return frame;
		}

		public Color32[] GetPixels32()
		{
			Color32[] frame = new Color32[width * height];
			for (int i = 0; i < frame.Length; i++) frame[i] = new Color32(0, 0, 0, 255);
			return frame;
		}
	}
}
