/*
 * Checks the shared utilities: joining wave files, finding files new since a cutoff for sync,
 * listing child folders, and the elapsed-time timer. File tests write into their own temporary
 * folders so runs do not collide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SelmeLor.Utilities;
using Xunit;

namespace SelmeLor.Tests
{
	public class SharedRulesTests
	{
		[Fact]
		public void ConcatenatedWaveHoldsBothFilesSamplesInOrderWithFixedSizes()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			string main = Phone.WriteWave(Path.Combine(folder, "main.wav"), 1, 2, 3);
			string next = Phone.WriteWave(Path.Combine(folder, "next.wav"), -4, 5);

			// The result is written into the first file, which is why the bytes are read back from
			// main.
			AudioUtility.ConcatenateWaveFiles(main, next);

			byte[] wave = File.ReadAllBytes(main);
			// In a RIFF header the size at offset 4 counts everything after its own 8 bytes of id
			// and size field.
			Assert.Equal(wave.Length - 8, BitConverter.ToInt32(wave, 4));
			// Offset 40 holds the data chunk size in a 44-byte header: five 16-bit samples make 10
			// bytes.
			Assert.Equal(10, BitConverter.ToInt32(wave, 40));
			Assert.Equal(new short[] { 1, 2, 3, -4, 5 }, Enumerable.Range(0, 5).Select(i => BitConverter.ToInt16(wave, 44 + 2 * i)));
		}

		[Fact]
		public void NewToSyncAreTheFilesCreatedAtOrAfterTheDateInTheFoldersAndBelow()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			var date = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
			Directory.CreateDirectory(Path.Combine(folder, "Trip", "Day1"));
			string Touch(string name, DateTime created)
			{
				string path = Path.Combine(folder, name);
				File.WriteAllText(path, name);
				File.SetCreationTimeUtc(path, created);
				return path;
			}
			// One second before the cutoff is excluded while exactly at the cutoff is included, so
			// the bound is inclusive.
			Touch("before.jpg", date.AddSeconds(-1));
			string at = Touch("at.jpg", date);
			string below = Touch(Path.Combine("Trip", "Day1", "later.jpg"), date.AddDays(1));

			// The nonexistent folder among the roots is expected to be skipped without throwing.
			var found = FileSystemUtility.GetNewToSync(date, new List<string> { folder, Path.Combine(folder, "missing") }).Select(item => item.FilePath);

			Assert.Equal(new[] { at, below }.OrderBy(path => path), found.OrderBy(path => path));
			// Only direct children are listed: Trip reports a child because of Day1, and Day1
			// reports none.
			var trip = Assert.Single(FileSystemUtility.GetChildDirectories(folder));
			Assert.Equal(("Trip", Path.Combine(folder, "Trip"), true), (trip.Name, trip.DirectoryPath, trip.HasChildDirectories));
			Assert.False(Assert.Single(FileSystemUtility.GetChildDirectories(trip.DirectoryPath)).HasChildDirectories);
		}

		[Fact]
		public void TimerKeepsElapsedTimeAcrossStopsAndReportsZeroAfterReset()
		{
			var reported = new List<TimeSpan>();
			// The callback receives the running total, not the time since the last report.
			var timer = new TimeSpanTimer((sender, elapsed) => reported.Add(elapsed));

			timer.Track();
			Thread.Sleep(300);
			timer.StopTracking();
			TimeSpan first = reported.Last();
			Thread.Sleep(1000);
			timer.Track();
			Thread.Sleep(300);
			timer.StopTracking();

			// The wide range leaves slack for scheduling around each 300 ms sleep.
			Assert.InRange(first.TotalMilliseconds, 250, 900);
			// The second run adds about 300 ms on top of the first, so the one-second pause while
			// stopped is not counted.
			Assert.InRange((reported.Last() - first).TotalMilliseconds, 250, 900);
			Assert.True(reported.Count > 2);
			timer.Reset();
			// Reset goes back to zero and reports it through the same callback.
			Assert.Equal(TimeSpan.Zero, reported.Last());
		}
	}
}
