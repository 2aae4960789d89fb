// Stand-in for Mono.Android's Android.Provider.ContactsContract: the column names and content URIs
// that the app queries; the rows come from the stand-in device's content resolver.
namespace Android.Provider
{
	public static class ContactsContract
	{
		public static class Data
		{
			public static class InterfaceConsts
			{
				public const string DisplayName = "display_name";
				public const string ContactLastUpdatedTimestamp = "contact_last_updated_timestamp";
			}
		}

		public static class CommonDataKinds
		{
			public static class Email
			{
				public const string Address = "data1";
				public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/data/emails");
			}

			public static class Phone
			{
				public const string Number = "data1";
				public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
			}
		}
	}
}
