namespace SelmeLor.Entities
{
	/// <summary>
	/// The kind of a contact's value.
	/// </summary>
	public enum ContactType
	{
		Email,
		Phone
	}

	/// <summary>
	/// One email address or phone number of a person in the device's contacts.
	/// </summary>
	public class Contact
	{
		public string Name { get; set; }
		public string Value { get; set; }
		public ContactType ContactType { get; set; }
	}
}
