namespace SelmeLor.Resources
{
	/// <summary>
	/// The app's texts.
	/// </summary>
	public static class ResourceStrings
	{
		/// <summary>The title of a notification that brings none of its own: the app's name.</summary>
		public static string DefaultNotificationTitle => "ILN";
	}
}
