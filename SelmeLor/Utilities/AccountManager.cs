using System;

namespace SelmeLor.Utilities
{
	/// <summary>
	/// Holds the account the user is signed in with.
	/// </summary>
	public class AccountManager
	{
		public static AccountManager Instance { get; } = new AccountManager();

		private string _activeAccount;

		/// <summary>Raised when another account becomes the active one.</summary>
		public event EventHandler ActiveAccountChanged;

		public string ActiveAccount
		{
			get { return _activeAccount; }
			set
			{
				if (_activeAccount == value)
				{
					return;
				}

				_activeAccount = value;
				ActiveAccountChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
