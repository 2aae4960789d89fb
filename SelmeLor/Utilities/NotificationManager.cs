using System;

namespace SelmeLor.Utilities
{
	/// <summary>
	/// The app's side of push and local notifications: the current push handle, and the action
	/// arguments that a notification carries back to the app when it is tapped.
	/// </summary>
	public class NotificationManager
	{
		/// <summary>
		/// A notification's data key is an action argument when it starts with this prefix, e.g.
		/// "action_open"; other keys (the push service's own among them) are not.
		/// </summary>
		public const string ActionArgumentPrefix = "action_";

		public static NotificationManager Instance { get; } = new NotificationManager();

		/// <summary>The current push handle (the push service's token for this device).</summary>
		public string Handle { get; private set; }

		/// <summary>Raised with the value of each action argument that reaches the app.</summary>
		public event EventHandler<string> ActionArgumentReceived;

		/// <summary>Keeps the new handle; it replaces the one before.</summary>
		public void RegisterHandle(string handle)
		{
			Handle = handle;
		}

		public bool IsActionArgument(string key)
		{
			return key != null && key.StartsWith(ActionArgumentPrefix, StringComparison.Ordinal);
		}

		/// <summary>Hands the value on to the app.</summary>
		public void ProcessNotificationActionArgument(string value)
		{
			ActionArgumentReceived?.Invoke(this, value);
		}
	}
}
