/*
 * Holds the ID, name and description of the app's default notification channel; the ID is used
 * when posting notifications.
 */
namespace SelmeLor.Droid
{
	static class DroidGlobals
	{
		public const string DEFAULT_NOTIFICATION_CHANNEL_ID = "selmelor_notification_channel";
		public const string DEFAULT_NOTIFICATION_CHANNEL_NAME = "Default ILN Notifications";
		public const string DEFAULT_NOTIFICATION_CHANNEL_DESC = "The core notifications you can receive from ILN including shares, messages, gives, etc."; 
	}
}
