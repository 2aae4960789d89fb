using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace SelmeLor.Utilities
{
	/// <summary>
	/// Checks the permissions that the app's features need and asks the user for the missing ones.
	/// </summary>
	public static class PermissionsManager
	{
		/// <summary>
		/// True when every permission is granted, after asking for those that were not.
		/// </summary>
		public static async Task<bool> CheckPermissionsAsync(Permission[] permissions)
		{
			var missing = new List<Permission>();

			foreach (Permission permission in permissions)
			{
				if (await CrossPermissions.Current.CheckPermissionStatusAsync(permission) != PermissionStatus.Granted)
				{
					missing.Add(permission);
				}
			}

			if (missing.Count == 0)
			{
				return true;
			}

			Dictionary<Permission, PermissionStatus> results = await CrossPermissions.Current.RequestPermissionsAsync(missing.ToArray());
			return missing.All(permission => results.TryGetValue(permission, out PermissionStatus status) && status == PermissionStatus.Granted);
		}

		/// <summary>
		/// Recording needs the microphone; transcribing needs speech recognition too.
		/// </summary>
		public static Task<bool> CheckRecordVoicePermissionAsync(bool transcribe)
		{
			return CheckPermissionsAsync(transcribe ? new[] { Permission.Microphone, Permission.Speech } : new[] { Permission.Microphone });
		}
	}
}
