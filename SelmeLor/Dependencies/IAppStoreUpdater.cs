namespace SelmeLor.Dependencies
{
	/// <summary>
	/// Opens the app's page in the platform's app store, so the user can update the app.
	/// </summary>
	public interface IAppStoreUpdater
	{
		void Open();
	}
}
