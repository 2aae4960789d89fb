using System.Collections.Generic;

namespace SelmeLor.Dependencies
{
	/// <summary>
	/// Posts local notifications; the action argument comes back to the app when one is tapped.
	/// </summary>
	public interface INotificationBuilder
	{
		void AddLocalNotification(string message, string title = null, KeyValuePair<string, string>? actionArg = null);
	}
}
