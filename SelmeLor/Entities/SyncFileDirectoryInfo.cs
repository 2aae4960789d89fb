namespace SelmeLor.Entities
{
	/// <summary>
	/// A folder the user can choose to sync.
	/// </summary>
	public class SyncFileDirectoryInfo
	{
		public string DirectoryPath { get; set; }
		public string Name { get; set; }
		public bool HasChildDirectories { get; set; }
	}
}
