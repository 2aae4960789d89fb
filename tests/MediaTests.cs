/*
 * Drives the app's audio player view, its voice-note recorder with speech transcription, and its
 * thumbnail generator on a freshly booted device. The tests check what the device recorded about
 * media controllers, media players and speech recognizers, and which files were written. The
 * recorder is fetched with DependencyFetchTarget.NewInstance, so each test gets its own instance.
 * Waits on background work go through Phone.Eventually, which polls for up to five seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Speech;
using Android.Widget;
using Plugin.Media.Abstractions;
using SelmeLor.Dependencies;
using SelmeLor.Persistance;
using Xunit;
using DependencyService = Xamarin.Forms.DependencyService;
using DependencyFetchTarget = Xamarin.Forms.DependencyFetchTarget;
using StreamImageSource = Xamarin.Forms.StreamImageSource;

namespace SelmeLor.Tests
{
	public class MediaTests
	{
		[Fact]
		public async Task PlayerShowsOneControllerAtATimePlayingTheFile()
		{
			StandInDevice device = Phone.Start();
			string folder = device.StoragePath;
			var player = DependencyService.Get<IAudioPlayerView>();

			// Phone.WriteWave writes 8000 samples a second, so a.wav lasts one second and b.wav
			// two, which gives the 2000 ms Duration checked below.
			await player.Show(Phone.WriteWave(Path.Combine(folder, "a.wav"), new short[8000]));
			await player.Show(Phone.WriteWave(Path.Combine(folder, "b.wav"), new short[16000]));

			MediaController first = device.MediaControllers[0], second = device.MediaControllers[1];
			// Showing b hides a's controller and releases a's player. The new controller is shown
			// with timeout 0 and anchored to the activity's decor view.
			Assert.Equal((false, true, 0), (first.IsShowing, second.IsShowing, second.Timeout));
			Assert.Same(Phone.Activity.Window.DecorView, second.Anchor);
			Assert.Equal((2000, true), (second.Player.Duration, second.Player.IsPlaying));
			Assert.Equal((true, false), (device.MediaPlayers[0].IsReleased, device.MediaPlayers[1].IsReleased));
			// A missing file surfaces as Java.IO.IOException.
			await Assert.ThrowsAsync<Java.IO.IOException>(() => player.Show(Path.Combine(folder, "missing.wav")));
		}

		[Fact]
		public async Task TwoTakesMakeOneNoteThatPlaysAndCanBeCancelled()
		{
			StandInDevice device = Phone.Start();
			var recorder = DependencyService.Get<IVoiceNoteRecorder>(DependencyFetchTarget.NewInstance);
			// Cancel before any recording must not throw; without RECORD_AUDIO granted,
			// HasPermissions answers false.
			recorder.Cancel();
			Assert.False(await recorder.HasPermissions(false));
			device.GrantedPermissions.Add("android.permission.RECORD_AUDIO");
			Assert.True(await recorder.HasPermissions(true));
			var times = new List<TimeSpan>();
			recorder.RecordTimeChanged += (sender, time) => times.Add(time);
			string music = Path.Combine(device.StoragePath, "Android", "data", "com.britelio.SelmeLor", "files", "Music");
			var note = new VoiceNote();

			for (int take = 1; take <= 2; take++)
			{
				recorder.Start(false);
				Thread.Sleep(400);
				recorder.Stop();
				Phone.Eventually(() =>
				{
					recorder.SaveTo(note);
					// The single file must exceed take × 30000 bytes, so the second take is added
					// to the first: one 0.4 s take at 44100 16-bit samples a second is about 35280
					// bytes.
					return note.FileName != null && Directory.GetFiles(music).Length == 1 && new FileInfo(note.FileName).Length > take * 30000;
				});
			}

			byte[] wave = File.ReadAllBytes(note.FileName);
			Assert.Equal(Directory.GetFiles(music)[0], note.FileName);
			// Offset 4 holds the RIFF size (file length minus 8) and offset 40 holds the data size
			// (length minus the 44-byte header), so the header matches the merged length.
			Assert.Equal((wave.Length - 8, wave.Length - 44), (BitConverter.ToInt32(wave, 4), BitConverter.ToInt32(wave, 40)));
			// Two takes, each between 0.4 s and 1 s, at 88200 bytes a second.
			Assert.InRange(wave.Length, 2 * 0.4 * 88200, 2 * 1.0 * 88200);
			// The last reported time, 750 to 2000 ms, spans both takes, and the times never go
			// down.
			Assert.InRange(times.Last().TotalMilliseconds, 750, 2000);
			Assert.Equal(times.OrderBy(time => time), times);

			Task played = recorder.Play();
			Phone.Eventually(() => played.IsCompleted);
			// A second Play stays pending until Stop completes it; Cancel then deletes the note's
			// file.
			Task stopped = recorder.Play();
			Assert.False(stopped.IsCompleted);
			recorder.Stop();
			Assert.True(stopped.IsCompleted);
			recorder.Cancel();
			Assert.False(File.Exists(note.FileName));
		}

		[Fact]
		public void TranscriptionSendsNewTextAndKeepsListeningUntilStop()
		{
			StandInDevice device = Phone.Start();
			var recorder = DependencyService.Get<IVoiceNoteRecorder>(DependencyFetchTarget.NewInstance);
			var text = new List<string>();
			recorder.TranscribedChanged += (sender, piece) => text.Add(piece);
			void Partial(string result)
			{
				var bundle = new Bundle();
				bundle.PutStringArrayList(SpeechRecognizer.ResultsRecognition, new List<string> { result });
				device.SpeechRecognizers.Last().Listener.OnPartialResults(bundle);
			}

			recorder.Start(true);
			Assert.True(device.SpeechRecognizers.Single().IsListening);
			// Partial results send only new text: "hello there" after "hello" gives " there", and
			// "help", which does not extend it, is sent whole. End of speech sends a space and
			// swaps in a new listening recognizer.
			Partial("hello");
			Partial("hello there");
			Partial("help");
			device.SpeechRecognizers.Last().Listener.OnEndOfSpeech();
			Assert.Equal(new[] { "hello", " there", "help", " " }, text);
			Assert.Equal((true, true), (device.SpeechRecognizers[0].IsDestroyed, device.SpeechRecognizers[1].IsListening));

			// Each of these three errors brings a new recognizer, giving five that are destroyed
			// or listening; after NoMatch, Stop destroys every one.
			foreach (SpeechRecognizerError error in new[] { SpeechRecognizerError.Client, SpeechRecognizerError.SpeechTimeout, SpeechRecognizerError.RecognizerBusy })
			{
				device.SpeechRecognizers.Last().Listener.OnError(error);
			}

			Assert.Equal(5, device.SpeechRecognizers.Count(recognizer => recognizer.IsDestroyed || recognizer.IsListening));
			Assert.True(device.SpeechRecognizers.Last().IsListening);
			device.SpeechRecognizers.Last().Listener.OnError(SpeechRecognizerError.NoMatch);
			recorder.Stop();
			Assert.All(device.SpeechRecognizers, recognizer => Assert.True(recognizer.IsDestroyed));
		}

		[Fact]
		public async Task ThumbnailIsThePhotoItselfOrAPngFrameOfTheVideo()
		{
			StandInDevice device = Phone.Start();
			var generator = DependencyService.Get<IFileImageSourceGenerator>();
			string photo = Path.Combine(device.StoragePath, "photo.JPG"), video = Path.Combine(device.StoragePath, "clip.mp4");
			// The photo's extension is upper case and its bytes come back unchanged; the video
			// gives a PNG, checked by its signature bytes.
			File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 1, 2 });
			File.WriteAllBytes(video, new byte[] { 0, 0, 0, 0x18 });

			var photoThumbnail = (StreamImageSource)generator.GetThumbnail(new MediaFile(photo, () => File.OpenRead(photo)));
			var videoThumbnail = (StreamImageSource)generator.GetThumbnail(new MediaFile(video, () => File.OpenRead(video)));

			var bytes = new MemoryStream();
			(await photoThumbnail.Stream(CancellationToken.None)).CopyTo(bytes);
			Assert.Equal(new byte[] { 0xFF, 0xD8, 1, 2 }, bytes.ToArray());
			bytes.SetLength(0);
			(await videoThumbnail.Stream(CancellationToken.None)).CopyTo(bytes);
			Assert.Equal("\u0089PNG", new string(bytes.ToArray().Take(4).Select(b => (char)b).ToArray()));
		}
	}
}
