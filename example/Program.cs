// The host's part: boots the stand-in device, launches MainActivity as Android does (with the
// key=value arguments as the extras of a tapped notification), and prints what the app did.
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using SelmeLor.Dependencies;
using SelmeLor.Droid;
using DependencyService = Xamarin.Forms.DependencyService;

StandInDevice device = Application.Boot("com.britelio.SelmeLor", Directory.CreateTempSubdirectory("selmelor-device").FullName);
SelmeLor.Utilities.NotificationManager.Instance.ActionArgumentReceived += (sender, value) => Console.WriteLine("action argument handed on: " + value);

var intent = new Intent(Application.Context, typeof(MainActivity));
intent.AddFlags(ActivityFlags.NewTask);

foreach (string argument in args)
{
	string[] pair = argument.Split('=', 2);
	intent.PutExtra(pair[0], pair.Length > 1 ? pair[1] : "");
}

Application.Context.StartActivity(intent);

foreach (NotificationChannel channel in device.NotificationManager.NotificationChannels)
{
	Console.WriteLine($"notification channel: {channel.Id} \"{channel.Name}\"");
}

Print<IAppStoreUpdater>();
Print<IAudioPlayerView>();
Print<IBackgroundServiceRunner>();
Print<IContactStore>();
Print<IDeviceManager>();
Print<IFileImageSourceGenerator>();
Print<IHapticFeedbackProvider>();
Print<INotificationBuilder>();
Print<ISyncFileProducer>();
Print<IVoiceNoteRecorder>();

static void Print<T>() where T : class
{
	Console.WriteLine($"{typeof(T).Name}: {DependencyService.Get<T>()?.GetType().FullName ?? "none"}");
}
