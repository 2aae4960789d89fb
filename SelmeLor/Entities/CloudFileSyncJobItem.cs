namespace SelmeLor.Entities
{
	/// <summary>
	/// A file to sync to the cloud.
	/// </summary>
	public class CloudFileSyncJobItem
	{
		public string FilePath { get; set; }
	}
}
