/*
 * Lists external storage directories and the files in them that the app can sync. Root and default
 * directories are Android's public directories resolved to absolute paths, and child directories
 * and new files are delegated to FileSystemUtility. CanSync and RequestPermissions both depend on
 * the storage permission, and CanSync also requires external storage to be mounted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using SelmeLor.Dependencies;
using SelmeLor.Entities;
using SelmeLor.Utilities;
using Plugin.Permissions.Abstractions;
using System.IO;
using SelmeLor.ExtensionsMethods;

using Environment=Android.OS.Environment;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidSyncFileProducer))]

namespace SelmeLor.Droid.Dependencies
{
	public class AndroidSyncFileProducer : ISyncFileProducer, IRequiresPermissionDependency
	{
		public bool CanSync
		{
			// The getter blocks on the asynchronous permission check through WaitForCompletion.
			// Because && short-circuits, that check runs only when storage is mounted.
			get { return Environment.MediaMounted.Equals(Environment.ExternalStorageState)
			                        && PermissionsManager.CheckPermissionsAsync(new[] { Permission.Storage }).WaitForCompletion(10000); }
		}

		public async Task<bool> RequestPermissions()
		{
			return await PermissionsManager.CheckPermissionsAsync(new[] { Permission.Storage });
		}

		public IEnumerable<SyncFileDirectoryInfo> GetChildDirectories(string directoryPath)
		{
			return FileSystemUtility.GetChildDirectories(directoryPath);
		}

		public IEnumerable<string> GetDefaultDirectoriesToSync()
		{
			// The defaults are a subset of the roots: Pictures, Movies and DCIM.
			return GetDirectoryAbsolutePaths(Environment.DirectoryPictures, Environment.DirectoryMovies, Environment.DirectoryDcim);
		}
		
		public IEnumerable<CloudFileSyncJobItem> GetNewToSync(DateTime createdDateUTC, List<string> directoriesToSync)
		{
			return FileSystemUtility.GetNewToSync(createdDateUTC, directoriesToSync);
		}

		public IEnumerable<SyncFileDirectoryInfo> GetRootDirectories()
		{
			IEnumerable<string> directories = GetDirectoryAbsolutePaths(
				Environment.DirectoryPictures,
				Environment.DirectoryMovies,
				Environment.DirectoryDcim,
				Environment.DirectoryMusic,
				Environment.DirectoryDocuments,
				Environment.DirectoryDownloads,
				Environment.DirectoryPodcasts);
			
			foreach (string directory in directories)
			{
				DirectoryInfo info = new DirectoryInfo(directory);

				// Directories that don't exist are skipped, so fewer than seven entries may come
				// back.
				if (info.Exists)
				{
					bool hasChildDirectories = false;

					try
					{
						// A directory that cannot be listed is reported as having no children, so
						// the whole enumeration does not fail.
						hasChildDirectories = info.GetDirectories().Length > 0;
					}
					catch
					{
					}

					yield return new SyncFileDirectoryInfo
					{
						DirectoryPath = directory,
						Name = info.Name,
						HasChildDirectories = hasChildDirectories
					};
				}
			}
		}

		private IEnumerable<string> GetDirectoryAbsolutePaths(params string[] directories)
		{
			foreach (string directory in directories)
			{
				// Paths are resolved lazily, one for each name, in the order given.
				yield return Environment.GetExternalStoragePublicDirectory(directory).AbsolutePath;
			}
		}
	}
}
