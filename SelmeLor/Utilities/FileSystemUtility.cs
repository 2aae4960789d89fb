using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelmeLor.Entities;

namespace SelmeLor.Utilities
{
	/// <summary>
	/// Lists the folders and the files to sync.
	/// </summary>
	public static class FileSystemUtility
	{
		/// <summary>
		/// The folders directly inside the folder, each with whether it has folders of its own.
		/// </summary>
		public static IEnumerable<SyncFileDirectoryInfo> GetChildDirectories(string directoryPath)
		{
			return new DirectoryInfo(directoryPath).GetDirectories().Select(child => new SyncFileDirectoryInfo
			{
				DirectoryPath = child.FullName,
				Name = child.Name,
				HasChildDirectories = child.EnumerateDirectories().Any()
			}).ToList();
		}

		/// <summary>
		/// The files in the folders, and in the folders below them, created at or after the date;
		/// folders that do not exist are passed over.
		/// </summary>
		public static IEnumerable<CloudFileSyncJobItem> GetNewToSync(DateTime createdDateUTC, List<string> directoriesToSync)
		{
			return directoriesToSync
				.Where(Directory.Exists)
				.SelectMany(directory => new DirectoryInfo(directory).EnumerateFiles("*", SearchOption.AllDirectories))
				.Where(file => file.CreationTimeUtc >= createdDateUTC)
				.Select(file => new CloudFileSyncJobItem { FilePath = file.FullName })
				.ToList();
		}
	}
}
