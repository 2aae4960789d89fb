using Android.App;
using SelmeLor.Dependencies;
using SelmeLor.Droid.Dependencies;
using Xunit;
using DependencyService = Xamarin.Forms.DependencyService;

namespace SelmeLor.Tests
{
	public class StartTests
	{
		[Fact]
		public void LaunchMakesTheChannelAndRegistersTheAndroidServices()
		{
			StandInDevice device = Phone.Start();

			// Single also fails if startup creates more than one channel.
			NotificationChannel channel = Assert.Single(device.NotificationManager.NotificationChannels);
			Assert.Equal("selmelor_notification_channel", channel.Id);
			Assert.Equal("Default ILN Notifications", channel.Name);
			Assert.StartsWith("The core notifications", channel.Description);
			// Same requires the very activity instance that was started, not merely one of the
			// same type.
			Assert.Same(Phone.Activity, Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);
			Assert.IsType<AndroidAppStoreUpdater>(DependencyService.Get<IAppStoreUpdater>());
			Assert.IsType<AndroidAudioPlayerView>(DependencyService.Get<IAudioPlayerView>());
			Assert.IsType<AndroidBackgroundServiceRunner>(DependencyService.Get<IBackgroundServiceRunner>());
			Assert.IsType<AndroidContactStore>(DependencyService.Get<IContactStore>());
			Assert.IsType<AndroidDeviceManager>(DependencyService.Get<IDeviceManager>());
			Assert.IsType<AndroidFileImageSourceGenerator>(DependencyService.Get<IFileImageSourceGenerator>());
			Assert.IsType<AndroidHapticFeedbackProvider>(DependencyService.Get<IHapticFeedbackProvider>());
			Assert.IsType<AndroidNotificationBuilder>(DependencyService.Get<INotificationBuilder>());
			Assert.IsType<AndroidSyncFileProducer>(DependencyService.Get<ISyncFileProducer>());
			Assert.IsType<AndroidVoiceNoteRecorder>(DependencyService.Get<IVoiceNoteRecorder>());
		}

		[Fact]
		public void OnlyActionArgumentExtrasReachTheApp()
		{
			// Extras go in as key and value pairs; only the action's value is expected to be
			// passed on, while the message id and sender extras are dropped.
			Phone.Start("action_open", "note-7", "google.message_id", "0:123", "from", "server");
			Assert.Equal(new[] { "note-7" }, Phone.HandedOn);

			// Without the action key nothing is passed on, even though other extras are present.
			Phone.Start("from", "server");
			Assert.Empty(Phone.HandedOn);
		}
	}
}
