/*
 * Reads contacts from the Android contacts provider that were updated on or after a given date.
 * GetNew runs two queries in parallel, one over email data rows and one over phone data rows, and
 * joins the results. Each row becomes a Contact holding the display name, the email address or
 * number, and its type. RequestPermissions asks for the contacts permission that these queries
 * rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Provider;
using SelmeLor.Dependencies;
using SelmeLor.Entities;
using SelmeLor.Utilities;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using ContactsContract=Android.Provider.ContactsContract;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidContactStore))]

namespace SelmeLor.Droid.Dependencies
{
	public class AndroidContactStore : IContactStore, IRequiresPermissionDependency
	{
		public async Task<bool> RequestPermissions()
		{
			return await PermissionsManager.CheckPermissionsAsync(new[] { Permission.Contacts });
		}

		public async Task<IEnumerable<Contact>> GetNew(DateTime createdDate)
		{
			//email contacts
			var getEmailContactsTask = Task.Run(() => GetContactsInternal(createdDate, ContactsContract.CommonDataKinds.Email.ContentUri, ContactsContract.CommonDataKinds.Email.Address, ContactType.Email).ToList());
			// ToList inside Task.Run forces the lazy cursor read to happen on the worker thread,
			// not later when the caller enumerates.
			var getPhoneContactsTask = Task.Run(() => GetContactsInternal(createdDate, ContactsContract.CommonDataKinds.Phone.ContentUri, ContactsContract.CommonDataKinds.Phone.Number, ContactType.Phone).ToList());

			await Task.WhenAll(getEmailContactsTask, getPhoneContactsTask);

			// Email contacts come first, then phone contacts, and a person with both appears once
			// for each row.
			return getEmailContactsTask.Result.Concat(getPhoneContactsTask.Result);
		}

		private IEnumerable<Contact> GetContactsInternal(DateTime fromDate, global::Android.Net.Uri contentUri, string valueColumn, ContactType contactType)
		{
			string[] projection =
			{
				ContactsContract.Data.InterfaceConsts.DisplayName,
				valueColumn
			};
			
			// A DateTime of Unspecified kind is treated as local time here.
			long unixMilliseconds = new DateTimeOffset(fromDate).ToUnixTimeMilliseconds();
			
			// Dates before 1970 give a negative value; for example, 1969-12-31T00:00Z gives
			// -86400000. That value is clamped to 0, so every contact matches.
			if (unixMilliseconds < 0)
			{
				unixMilliseconds = 0;
			}
			
			// The bound is a plain number, so the selection is built as text with no selection
			// arguments.
			string selection = string.Format("{0} >= {1}", ContactsContract.Data.InterfaceConsts.ContactLastUpdatedTimestamp, unixMilliseconds);
			var loader = new CursorLoader(global::Android.App.Application.Context, contentUri, projection, selection, null, null);
			ICursor contactsCursor = (ICursor)loader.LoadInBackground();

			// An empty cursor yields no contacts. The query runs when the result is enumerated, and
			// the cursor is closed when the enumeration ends.
			try
			{
				if (contactsCursor.MoveToFirst())
				{
					do
					{
						yield return new Contact()
						{
							Name = contactsCursor.GetString(contactsCursor.GetColumnIndex(ContactsContract.Data.InterfaceConsts.DisplayName)),
							Value = contactsCursor.GetString(contactsCursor.GetColumnIndex(valueColumn)),
							ContactType = contactType
						};
					}
					while (contactsCursor.MoveToNext());
				}
			}
			finally
			{
				contactsCursor.Close();
			}
		}
	}
}
