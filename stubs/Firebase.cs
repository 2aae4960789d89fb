// Stand-in for Xamarin.Firebase.Iid and Xamarin.Firebase.Messaging: the host sets the instance
// token and builds the remote messages that it hands to the app's services.
using System.Collections.Generic;
using Android.App;

namespace Firebase.Iid
{
	public abstract class FirebaseInstanceIdService : Service
	{
		public abstract void OnTokenRefresh();
	}

	public sealed class FirebaseInstanceId : Java.Lang.Object
	{
		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

		/// <summary>
		/// The token can be set here, while the real Token property is read-only.
		/// </summary>
		public string Token { get; set; }
	}
}

namespace Firebase.Messaging
{
	public abstract class FirebaseMessagingService : Service
	{
		public abstract void OnMessageReceived(RemoteMessage message);
	}

	public sealed class RemoteMessage : Java.Lang.Object
	{
		private readonly Notification _notification;

		public RemoteMessage(Notification notification, IDictionary<string, string> data)
		{
			_notification = notification;
			Data = data ?? new Dictionary<string, string>();
		}

		public IDictionary<string, string> Data { get; }

		public Notification GetNotification()
		{
			return _notification;
		}

		public sealed class Notification
		{
			public Notification(string title, string body)
			{
				Title = title;
				Body = body;
			}

			public string Title { get; }
			public string Body { get; }
		}
	}
}
