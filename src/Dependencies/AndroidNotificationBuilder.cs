/*
 * Posts a local Android notification on the default channel that opens MainActivity when tapped.
 * An optional key/value pair is attached to the launching intent as an extra, so the activity can
 * read which action the notification carries.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using SelmeLor.Dependencies;
using SelmeLor.Resources;
using Notification = Android.App.Notification;
using NotificationCompat = Android.Support.V4.App.NotificationCompat;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidNotificationBuilder))]

namespace SelmeLor.Droid.Dependencies
{
	public class AndroidNotificationBuilder : INotificationBuilder
	{
		/// <summary>
		/// A shared instance, created once when the type is first used.
		/// </summary>
		internal static AndroidNotificationBuilder Instance = new AndroidNotificationBuilder();

		public void AddLocalNotification(string message, string title = null, KeyValuePair<string, string>? actionArg = null)
		{
			Context ctx = global::Android.App.Application.Context;
			Intent intent = new Intent(ctx, typeof(MainActivity));
			// ClearTop brings an existing MainActivity forward and closes the activities above it,
			// instead of stacking a new one.
			intent.AddFlags(ActivityFlags.ClearTop);

			if (actionArg != null)
			{
				Bundle bundle = new Bundle();
				bundle.PutString(actionArg.Value.Key, actionArg.Value.Value);
				intent.PutExtras(bundle);	
			}

			// OneShot lets the intent be used once; request code 0 means notifications share the
			// same pending intent slot, and UpdateCurrent puts this notification's extras in it.
			PendingIntent pi = PendingIntent.GetActivity(ctx, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

			NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(ctx, DroidGlobals.DEFAULT_NOTIFICATION_CHANNEL_ID)
			                                                 .SetContentTitle(title ?? ResourceStrings.DefaultNotificationTitle)
			                                                 .SetSmallIcon(Resource.Drawable.ILN)
			                                                 .SetContentText(message)
			                                                 .SetAutoCancel(true)
			                                                 .SetShowWhen(false)
			                                                 .SetContentIntent(pi);

			NotificationManager notificatonManager = NotificationManager.FromContext(ctx);
			// Notification ID 0 is used every time, so a new notification replaces the one already
			// shown.
			notificatonManager.Notify(0, notificationBuilder.Build());
		}
	}
}
