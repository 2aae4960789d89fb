// Stand-in for the Plugin.Permissions, Plugin.CurrentActivity, Plugin.Media and Plugin.AudioRecorder
// packages: permissions answered from the stand-in device's grants, the current activity, media files,
// and a recorder of the stand-in microphone (silence) with a player, both on WAV files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Media;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
	public enum Permission
	{
		Unknown,
		Contacts,
		Microphone,
		Speech,
		Storage
	}

	public enum PermissionStatus
	{
		Denied,
		Granted
	}

	public interface IPermissions
	{
		Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
		Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
	}
}

namespace Plugin.Permissions
{
	public static class CrossPermissions
	{
		public static IPermissions Current { get; } = new AndroidPermissions();

		/// <summary>
		/// Each permission is the Android one behind it (speech recognition needs the microphone); a
		/// request is answered as the device's grants stand.
		/// </summary>
		private sealed class AndroidPermissions : IPermissions
		{
			public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
			{
				string manifestPermission = permission switch
				{
					Permission.Contacts => "android.permission.READ_CONTACTS",
					Permission.Microphone or Permission.Speech => "android.permission.RECORD_AUDIO",
					Permission.Storage => "android.permission.WRITE_EXTERNAL_STORAGE",
					_ => null
				};
				bool granted = manifestPermission != null && Android.App.Application.Context.CheckSelfPermission(manifestPermission) == Android.Content.PM.Permission.Granted;
				return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
			}

			public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
			{
				var results = new Dictionary<Permission, PermissionStatus>();

				foreach (Permission permission in permissions.Distinct())
				{
					results[permission] = await CheckPermissionStatusAsync(permission);
				}

				return results;
			}
		}
	}
}

namespace Plugin.CurrentActivity
{
	public sealed class CrossCurrentActivity
	{
		public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

		public Android.App.Activity Activity { get; set; }

		/// <summary>
		/// Only stores the activity it is given. Plugin.CurrentActivity's Init also registers
		/// activity lifecycle callbacks, so that Activity follows whichever activity comes to the
		/// front; this stub never updates it.
		/// </summary>
		public void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
		{
			Activity = activity;
		}
	}
}

namespace Plugin.Media.Abstractions
{
	public class MediaFile
	{
		private readonly Func<Stream> _streamGetter;

		public MediaFile(string path, Func<Stream> streamGetter)
		{
			Path = path;
			_streamGetter = streamGetter;
		}

		public string Path { get; }

		public Stream GetStream()
		{
			return _streamGetter();
		}
	}
}

namespace Plugin.AudioRecorder
{
	public class AudioRecorderService
	{
		private const int SampleRate = 44100;

		private DateTime _startedAt;
		private TaskCompletionSource<string> _recorded;

		/// <summary>
		/// This stub reads neither flag, so a recording ends only when StopRecording is called. The
		/// plugin's own recorder can stop by itself after silence or a timeout.
		/// </summary>
		public bool StopRecordingAfterTimeout { get; set; } = true;
		public bool StopRecordingOnSilence { get; set; } = true;
		public string FilePath { get; set; }
		public bool IsRecording { get; private set; }

		public Task<Task<string>> StartRecording()
		{
			_startedAt = DateTime.UtcNow;
			_recorded = new TaskCompletionSource<string>();
			IsRecording = true;
			return Task.FromResult(_recorded.Task);
		}

		/// <summary>Writes what the stand-in microphone heard (silence) since the start as 16-bit PCM.</summary>
		public Task StopRecording(bool continueProcessing = true)
		{
			if (IsRecording)
			{
				IsRecording = false;
				Wave.Write(FilePath, SampleRate, new short[(int)((DateTime.UtcNow - _startedAt).TotalSeconds * SampleRate)]);
				_recorded.SetResult(FilePath);
			}

			return Task.CompletedTask;
		}
	}

	public class AudioPlayer
	{
		private MediaPlayer _player;

		public event EventHandler FinishedPlaying;

		public void Play(string pathToAudioFile)
		{
			_player?.Release();
			_player = new MediaPlayer();
			_player.Completion += (sender, e) => FinishedPlaying?.Invoke(this, EventArgs.Empty);
			_player.SetDataSource(pathToAudioFile);
			_player.Prepare();
			_player.Start();
		}

		public void Pause()
		{
			_player?.Pause();
		}
	}
}
