/*
 * Checks how local notifications and Firebase push messages are posted on a freshly booted device,
 * and what tapping them hands back to the app. A tap sends the notification's content intent,
 * which starts MainActivity. Any action argument the intent carries reaches
 * NotificationManager.Instance.ActionArgumentReceived, and Phone collects it in HandedOn. Token
 * refresh is checked through NotificationManager.Instance.Handle.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Firebase.Iid;
using Firebase.Messaging;
using SelmeLor.Dependencies;
using SelmeLor.Droid;
using SelmeLor.Droid.Services;
using Xunit;
using DependencyService = Xamarin.Forms.DependencyService;

namespace SelmeLor.Tests
{
	public class NotificationTests
	{
		[Fact]
		public void LocalNotificationIsPostedAndItsTapHandsTheActionArgumentOn()
		{
			StandInDevice device = Phone.Start();

			DependencyService.Get<INotificationBuilder>().AddLocalNotification("Bo shared a note", "Shared", new KeyValuePair<string, string>("action_open", "note-8"));
			DependencyService.Get<INotificationBuilder>().AddLocalNotification("Ann shared a note", "Shared", new KeyValuePair<string, string>("action_open", "note-9"));

			// Only one notification is still posted after two, so the second replaced the first,
			// and its tap hands on only note-9.
			Notification posted = Assert.Single(device.NotificationManager.Posted.Values);
			Assert.Equal(("selmelor_notification_channel", "Shared", "Ann shared a note"), (posted.ChannelId, posted.Title, posted.Text));
			// Icon ILN, cancelled when tapped, with no timestamp shown.
			Assert.Equal((Resource.Drawable.ILN, true, false), (posted.Icon, posted.AutoCancel, posted.ShowWhen));
			posted.ContentIntent.Send();
			Assert.IsType<MainActivity>(Phone.Activity);
			Assert.Equal(new[] { "note-9" }, Phone.HandedOn);
		}

		[Fact]
		public void WithoutTitleOrActionArgumentTheAppNameIsShownAndTheTapHandsNothingOn()
		{
			StandInDevice device = Phone.Start();

			DependencyService.Get<INotificationBuilder>().AddLocalNotification("Hello");

			Notification posted = device.NotificationManager.Posted[0];
			// With no title given, the title is ILN; the tap starts a second activity but hands
			// nothing on.
			Assert.Equal("ILN", posted.Title);
			posted.ContentIntent.Send();
			Assert.Equal(2, device.StartedActivities.Count);
			Assert.Empty(Phone.HandedOn);
		}

		[Fact]
		public void TokenRefreshReplacesTheHandle()
		{
			Phone.Start();
			var service = new SelmeLorFirebaseInstanceIDService();

			FirebaseInstanceId.Instance.Token = "token-1";
			service.OnTokenRefresh();
			Assert.Equal("token-1", SelmeLor.Utilities.NotificationManager.Instance.Handle);
			FirebaseInstanceId.Instance.Token = "token-2";
			service.OnTokenRefresh();
			Assert.Equal("token-2", SelmeLor.Utilities.NotificationManager.Instance.Handle);
		}

		[Fact]
		public void PushWithNotificationBecomesLocalNotificationWithTheFirstActionArgument()
		{
			StandInDevice device = Phone.Start();
			var service = new SelmeLorFirebaseMessagingService();

			// The "from" entry is not handed on; the value of action_give is.
			service.OnMessageReceived(new RemoteMessage(new RemoteMessage.Notification("Gift", "Bo gave you a note"),
				new Dictionary<string, string> { ["from"] = "server", ["action_give"] = "gift-3" }));

			Notification posted = device.NotificationManager.Posted[0];
			Assert.Equal(("Gift", "Bo gave you a note"), (posted.Title, posted.Text));
			posted.ContentIntent.Send();
			Assert.Equal(new[] { "gift-3" }, Phone.HandedOn);

			// A later push with no action replaces the posted notification, and its tap hands
			// nothing more on.
			service.OnMessageReceived(new RemoteMessage(new RemoteMessage.Notification("Hi", "No action"), new Dictionary<string, string> { ["from"] = "server" }));
			device.NotificationManager.Posted[0].ContentIntent.Send();
			Assert.Equal("Hi", device.NotificationManager.Posted[0].Title);
			Assert.Single(Phone.HandedOn);
		}

		[Fact]
		public void DataOnlyPushPostsNothing()
		{
			StandInDevice device = Phone.Start();

			// A message with no notification part posts nothing, even when its data holds an
			// action argument.
			new SelmeLorFirebaseMessagingService().OnMessageReceived(new RemoteMessage(null, new Dictionary<string, string> { ["action_open"] = "note-1" }));

			Assert.Empty(device.NotificationManager.Posted);
			Assert.Empty(Phone.HandedOn);
		}
	}
}
