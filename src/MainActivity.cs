using Android.App;
using Android.OS;
using Plugin.CurrentActivity;
using SelmeLor.Droid.Utilities;

namespace SelmeLor.Droid
{
	[Activity(Label = "ILN", Icon = "@drawable/ILN", MainLauncher = true)]
	public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
			CrossCurrentActivity.Current.Init(this, savedInstanceState);
			CreateNotificationChannel();

			// A tapped notification starts the activity with its action argument as an extra.
			if (Intent.Extras != null)
			{
				NotificationHelper.ProcessNotificationData(Intent.Extras);
			}
		}

		/// <summary>
		/// From Android 8 on, notifications are posted only on a channel that exists.
		/// </summary>
		private void CreateNotificationChannel()
		{
			if (Build.VERSION.SdkInt < BuildVersionCodes.O)
			{
				return;
			}

			var channel = new NotificationChannel(DroidGlobals.DEFAULT_NOTIFICATION_CHANNEL_ID, DroidGlobals.DEFAULT_NOTIFICATION_CHANNEL_NAME, NotificationImportance.Default)
			{
				Description = DroidGlobals.DEFAULT_NOTIFICATION_CHANNEL_DESC
			};

			NotificationManager.FromContext(this).CreateNotificationChannel(channel);
		}
	}
}
