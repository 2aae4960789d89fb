using System;
using System.IO;
using System.Text;

namespace SelmeLor.Utilities
{
	/// <summary>
	/// Works on the PCM WAV files that the voice note recorder writes.
	/// </summary>
	public static class AudioUtility
	{
		/// <summary>
		/// Appends the samples of the next file to the main file and fixes the main file's RIFF and
		/// data sizes. Both files must have the same format.
		/// </summary>
		public static void ConcatenateWaveFiles(string mainFileName, string nextFileName)
		{
			byte[] next = File.ReadAllBytes(nextFileName);
			(int nextDataOffset, int nextDataSize) = FindDataChunk(next);

			using var main = new FileStream(mainFileName, FileMode.Open, FileAccess.ReadWrite);
			var header = new byte[main.Length];
			main.ReadExactly(header);
			(int mainDataOffset, int mainDataSize) = FindDataChunk(header);

			// The samples go right after the main file's data; anything behind it is cut off.
			main.SetLength(mainDataOffset + mainDataSize);
			main.Seek(0, SeekOrigin.End);
			main.Write(next, nextDataOffset, nextDataSize);

			using var writer = new BinaryWriter(main);
			main.Seek(4, SeekOrigin.Begin);
			writer.Write((int)main.Length - 8);
			main.Seek(mainDataOffset - 4, SeekOrigin.Begin);
			writer.Write(mainDataSize + nextDataSize);
		}

		/// <summary>
		/// The offset of the samples in a RIFF/WAVE file and their size in bytes.
		/// </summary>
		private static (int Offset, int Size) FindDataChunk(byte[] wave)
		{
			if (wave.Length < 12 || Encoding.ASCII.GetString(wave, 0, 4) != "RIFF" || Encoding.ASCII.GetString(wave, 8, 4) != "WAVE")
			{
				throw new InvalidDataException("Not a WAVE file.");
			}

			for (int offset = 12; offset + 8 <= wave.Length;)
			{
				int size = BitConverter.ToInt32(wave, offset + 4);

				if (Encoding.ASCII.GetString(wave, offset, 4) == "data")
				{
					return (offset + 8, Math.Min(size, wave.Length - offset - 8));
				}

				offset += 8 + size + (size & 1);
			}

			throw new InvalidDataException("The WAVE file has no data chunk.");
		}
	}
}
