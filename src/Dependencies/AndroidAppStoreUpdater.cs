using Android.App;
using Android.Content;
using SelmeLor.Dependencies;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidAppStoreUpdater))]

namespace SelmeLor.Droid.Dependencies
{
    /// <summary>
    /// The Android implement for <see cref="IAppStoreUpdater"/>
    /// </summary>
	public class AndroidAppStoreUpdater : IAppStoreUpdater
	{
		/// <inheritdoc />
		public void Open()
		{
			// The package name and StartActivity both come from the application context.
			var context = Application.Context;

			try
			{
				// A market URI pinned to the Play Store package, so no other store app handles it.
				var playStoreIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + context.PackageName));
				playStoreIntent.SetPackage("com.android.vending");
				playStoreIntent.SetFlags(ActivityFlags.NewTask); //to solve issue "AndroidRuntimeException: No Activity Found."
				context.StartActivity(playStoreIntent);
			}
			catch (ActivityNotFoundException)
			{
				//sometimes before the Playstore (packagename "com.android.vending") must be inistalled
				var playStoreIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + context.PackageName));
				// Falls back to the Play Store web page when the Play Store app cannot handle the
				// intent.
				playStoreIntent.SetFlags(ActivityFlags.NewTask);
				context.StartActivity(playStoreIntent);
			}
		}
	}
}
