using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelmeLor.Entities;

namespace SelmeLor.Dependencies
{
	/// <summary>
	/// Reads the device's contacts.
	/// </summary>
	public interface IContactStore
	{
		/// <summary>
		/// The email and phone entries of the contacts updated at or after the date.
		/// </summary>
		Task<IEnumerable<Contact>> GetNew(DateTime createdDate);
	}
}
