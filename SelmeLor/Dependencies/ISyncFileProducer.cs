using System;
using System.Collections.Generic;
using SelmeLor.Entities;

namespace SelmeLor.Dependencies
{
	/// <summary>
	/// Finds the device's folders and the new files in them to sync to the cloud.
	/// </summary>
	public interface ISyncFileProducer
	{
		bool CanSync { get; }
		IEnumerable<SyncFileDirectoryInfo> GetChildDirectories(string directoryPath);
		IEnumerable<string> GetDefaultDirectoriesToSync();
		IEnumerable<CloudFileSyncJobItem> GetNewToSync(DateTime createdDateUTC, List<string> directoriesToSync);
		IEnumerable<SyncFileDirectoryInfo> GetRootDirectories();
	}
}
