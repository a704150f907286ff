// Stand-in for Unity's sound (AudioClip, AudioSource, AudioListener), asset bundles and WWW. Nothing is heard:
// a clip is its name and length, playing one prints it, and a bundle is a zip of WAV files named by asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	/// <summary>isPlaying follows the clip's length in frame time.</summary>
	public class AudioSource : Behaviour
	{
		float startedAt;
		bool playing;
		public AudioClip clip;
		public bool loop;
		public float reverbZoneMix = 1;
		public bool isPlaying => playing && clip != null && (loop || Time.time < startedAt + clip.length);

		public void Play()
		{
			if (clip == null)
				return;
			playing = true;
			startedAt = Time.time;
			Console.WriteLine("sound: " + clip.name);
		}

		public void Stop() => playing = false;
	}

	public class AudioListener : Behaviour { }

	public class AssetBundle : Object
	{
		Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Reads a zip whose entries are PCM WAV files; each becomes a clip named after its file.</summary>
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			using ZipArchive zip = new ZipArchive(new MemoryStream(binary));
			foreach (ZipArchiveEntry entry in zip.Entries)
			{
				using MemoryStream wav = new MemoryStream();
				entry.Open().CopyTo(wav);
				byte[] b = wav.ToArray();
				int channels = BitConverter.ToInt16(b, 22), frequency = BitConverter.ToInt32(b, 24), bits = BitConverter.ToInt16(b, 34);
				int samples = BitConverter.ToInt32(b, 40) / (channels * bits / 8);
				string name = Path.GetFileNameWithoutExtension(entry.Name);
				bundle.assets[name] = AudioClip.Create(name, samples, channels, frequency, false);
			}
			Console.WriteLine("sound bundle loaded: " + bundle.assets.Count + " clips");
			return bundle;
		}

		public Object LoadAsset(string name) => assets.GetValueOrDefault(name);

		/// <summary>Clips already loaded stay alive.</summary>
		public void Unload(bool unloadAllLoadedObjects) => assets.Clear();
	}

	/// <summary>Reads a file path or file:// URL at once, so it is done as soon as it is made.</summary>
	public class WWW : IDisposable
	{
		string url;
		public byte[] bytes;
		public string error;
		public bool isDone => true;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
			}
			catch (IOException e)
			{
				error = e.Message;
			}
		}

		public void LoadImageIntoTexture(Texture2D texture)
		{
			texture.loadPNG(bytes);
			Console.WriteLine("image loaded: " + url);
		}

		/// <summary>The bytes were read whole, so there is no download to release.</summary>
		public void Dispose() { }
	}
}
