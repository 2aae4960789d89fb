// Stand-in for Mono.Android's Android.Media and Android.Graphics: a media player that plays a WAV
// file for as long as its header says, frames taken from a video as a blank bitmap, and PNG encoding.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using Android.App;

namespace Android.Media
{
	public class MediaPlayer : Java.Lang.Object
	{
		private string _path;
		private int _position;
		private DateTime _startedAt;
		private Timer _timer;

		public MediaPlayer()
		{
			StandInDevice.Current.MediaPlayers.Add(this);
		}

		public event EventHandler Completion;

		public int Duration { get; private set; }
		public bool IsPlaying => _timer != null;
		public bool IsReleased { get; private set; }
		public int CurrentPosition => IsPlaying ? Math.Min(Duration, _position + (int)(DateTime.UtcNow - _startedAt).TotalMilliseconds) : _position;

		public void SetDataSource(string path)
		{
			if (!File.Exists(path))
			{
				throw new Java.IO.IOException(path + ": open failed: ENOENT (No such file or directory)");
			}

			_path = path;
		}

		public void Prepare()
		{
			Duration = Wave.DurationMilliseconds(_path);
		}

		public void Start()
		{
			if (IsPlaying)
			{
				return;
			}

			_startedAt = DateTime.UtcNow;
			// The completion timer fires on a thread-pool thread, so Completion is raised there,
			// not on the thread that made the player as on Android.
			_timer = new Timer(_ => Complete(), null, Math.Max(0, Duration - _position), Timeout.Infinite);
		}

		public void Pause()
		{
			_position = CurrentPosition;
			_timer?.Dispose();
			_timer = null;
		}

		public void Stop()
		{
			// Unlike Android, stop here only pauses: the position is kept, and Start resumes
			// without a new Prepare, where Android needs one.
			Pause();
		}

		public void SeekTo(int msec)
		{
			bool playing = IsPlaying;
			Pause();
			// The seek takes effect at once, and no seek-complete event follows, unlike Android's
			// asynchronous seekTo.
			_position = msec;

			if (playing)
			{
				Start();
			}
		}

		public void Release()
		{
			Pause();
			IsReleased = true;
		}

		private void Complete()
		{
			Pause();
			_position = Duration;
			Completion?.Invoke(this, EventArgs.Empty);
		}
	}

	public class MediaMetadataRetriever : Java.Lang.Object
	{
		private string _path;

		public void SetDataSource(string path)
		{
			if (!File.Exists(path))
			{
				throw new Java.Lang.IllegalArgumentException("Cannot open " + path);
			}

			_path = path;
		}

		/// <summary>The stand-in cannot decode video: every frame is a blank, opaque 320x240 bitmap.</summary>
		public Android.Graphics.Bitmap FrameAtTime => GetFrameAtTime(0);

		public Android.Graphics.Bitmap GetFrameAtTime(long timeUs)
		{
			return _path == null ? null : new Android.Graphics.Bitmap(320, 240, unchecked((int)0xFF000000));
		}

		public void Release()
		{
			_path = null;
		}
	}

	/// <summary>Reads and writes the RIFF/WAVE files that the stand-in players and recorder use.</summary>
	internal static class Wave
	{
		public static int DurationMilliseconds(string path)
		{
			using var reader = new BinaryReader(File.OpenRead(path));

			if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
			{
				throw new Java.IO.IOException("Not a WAVE file: " + path);
			}

			reader.ReadBytes(8);
			int byteRate = 0;

			while (reader.BaseStream.Position < reader.BaseStream.Length)
			{
				string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
				int size = reader.ReadInt32();

				if (id == "fmt ")
				{
					reader.ReadBytes(8);
					byteRate = reader.ReadInt32();
					reader.ReadBytes(size - 12);
				}
				else if (id == "data")
				{
					return (int)(size * 1000L / byteRate);
				}
				else
				{
					reader.ReadBytes(size);
				}
			}

			throw new Java.IO.IOException("No data in " + path);
		}

		/// <summary>Writes a mono 16-bit PCM file of the given samples.</summary>
		public static void Write(string path, int sampleRate, short[] samples)
		{
			using var writer = new BinaryWriter(File.Create(path));
			writer.Write(Encoding.ASCII.GetBytes("RIFF"));
			writer.Write(36 + samples.Length * 2);
			writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			writer.Write(16);
			writer.Write((short)1);
			writer.Write((short)1);
			writer.Write(sampleRate);
			writer.Write(sampleRate * 2);
			writer.Write((short)2);
			writer.Write((short)16);
			writer.Write(Encoding.ASCII.GetBytes("data"));
			writer.Write(samples.Length * 2);

			foreach (short sample in samples)
			{
				writer.Write(sample);
			}
		}
	}
}

namespace Android.Graphics
{
	public sealed class Bitmap : Java.Lang.Object
	{
		private readonly int[] _pixels;

		internal Bitmap(int width, int height, int color)
		{
			Width = width;
			Height = height;
			_pixels = new int[width * height];
			Array.Fill(_pixels, color);
		}

		public int Width { get; }
		public int Height { get; }

		public enum CompressFormat
		{
			Jpeg,
			Png,
			Webp
		}

		/// <summary>Writes the bitmap as an 8-bit RGBA PNG; PNG is lossless, so quality is ignored.</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			// Android also encodes JPEG and WEBP, but this stub throws for any format but PNG.
			if (format != CompressFormat.Png)
			{
				throw new NotSupportedException("The stand-in encodes PNG only.");
			}

			var pixels = new MemoryStream();

			using (var deflate = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				for (int y = 0; y < Height; y++)
				{
					deflate.WriteByte(0);

					for (int x = 0; x < Width; x++)
					{
						int argb = _pixels[y * Width + x];
						deflate.Write(new[] { (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24) });
					}
				}
			}

			stream.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
			var header = new MemoryStream();
			WriteBigEndian(header, Width);
			WriteBigEndian(header, Height);
			header.Write(new byte[] { 8, 6, 0, 0, 0 });
			WriteChunk(stream, "IHDR", header.ToArray());
			WriteChunk(stream, "IDAT", pixels.ToArray());
			WriteChunk(stream, "IEND", Array.Empty<byte>());
			return true;
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] typeAndData = Encoding.ASCII.GetBytes(type);
			Array.Resize(ref typeAndData, 4 + data.Length);
			data.CopyTo(typeAndData, 4);
			WriteBigEndian(stream, data.Length);
			stream.Write(typeAndData);

			uint crc = 0xFFFFFFFF;

			foreach (byte b in typeAndData)
			{
				crc ^= b;

				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}

			WriteBigEndian(stream, (int)~crc);
		}

		private static void WriteBigEndian(Stream stream, int value)
		{
			stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
		}
	}
}
