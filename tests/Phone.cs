using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using SelmeLor.Droid;
using Xunit;

// One stand-in device per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelmeLor.Tests
{
	/// <summary>
	/// Boots a new stand-in device and launches MainActivity on it, as the host does.
	/// </summary>
	internal static class Phone
	{
		/// <summary>The values the app handed on through NotificationManager since the last Start.</summary>
		public static readonly List<string> HandedOn = new List<string>();

		static Phone()
		{
			SelmeLor.Utilities.NotificationManager.Instance.ActionArgumentReceived += (sender, value) => HandedOn.Add(value);
		}

		public static StandInDevice Device { get; private set; }
		public static Activity Activity => Device.StartedActivities.Last();

		public static StandInDevice Start(params string[] extras)
		{
			Device = Application.Boot("com.britelio.SelmeLor", Directory.CreateTempSubdirectory("selmelor-test").FullName);
			HandedOn.Clear();
			var intent = new Intent(Application.Context, typeof(MainActivity));
			intent.AddFlags(ActivityFlags.NewTask);

			for (int i = 0; i < extras.Length; i += 2)
			{
				intent.PutExtra(extras[i], extras[i + 1]);
			}

			Application.Context.StartActivity(intent);
			return Device;
		}

		public static void Eventually(Func<bool> condition)
		{
			var watch = System.Diagnostics.Stopwatch.StartNew();

			while (!condition())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "condition not met in 5 s");
				Thread.Sleep(20);
			}
		}

		/// <summary>A mono 16-bit PCM WAV file at 8000 samples a second.</summary>
		public static string WriteWave(string path, params short[] samples)
		{
			using var writer = new BinaryWriter(File.Create(path));
			writer.Write("RIFF"u8);
			writer.Write(36 + samples.Length * 2);
			writer.Write("WAVEfmt "u8);
			writer.Write(16);
			writer.Write((short)1);
			writer.Write((short)1);
			writer.Write(8000);
			writer.Write(16000);
			writer.Write((short)2);
			writer.Write((short)16);
			writer.Write("data"u8);
			writer.Write(samples.Length * 2);
			samples.ToList().ForEach(writer.Write);
			return path;
		}
	}
}
