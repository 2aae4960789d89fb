using Android.OS;
using SelmeLor.Utilities;

namespace SelmeLor.Droid.Utilities
{
    /// <summary>
    /// The notification helper class
    /// </summary>
    internal static class NotificationHelper
    {
        /// <summary>
        /// Processes the notification data.
        /// </summary>
        /// <param name="intentExtras">The intent extras.</param>
        public static void ProcessNotificationData(Bundle intentExtras)
        {
            // Every extra whose key is an action argument is processed, in key-set order. The
            // foreground message path keeps only the first one.
            foreach (string key in intentExtras.KeySet())
            {
                if (NotificationManager.Instance.IsActionArgument(key))
                {
                    string value = intentExtras.GetString(key);
                    NotificationManager.Instance.ProcessNotificationActionArgument(value);
                }
            }
        }
    }
}
