// Stand-in for Mono.Android's Android.OS: bundles, the build version and external storage of the
// stand-in device, wake locks, and handler messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;

namespace Android.OS
{
	public sealed class Bundle : Java.Lang.Object
	{
		internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

		public ICollection<string> KeySet()
		{
			return Values.Keys.ToList();
		}

		public void PutString(string key, string value)
		{
			Values[key] = value;
		}

		public string GetString(string key)
		{
			return Values.TryGetValue(key, out object value) ? value as string : null;
		}

		public void PutStringArrayList(string key, IList<string> value)
		{
			Values[key] = value;
		}

		public IList<string> GetStringArrayList(string key)
		{
			return Values.TryGetValue(key, out object value) ? value as IList<string> : null;
		}

		public void PutAll(Bundle bundle)
		{
			foreach (KeyValuePair<string, object> pair in bundle.Values)
			{
				Values[pair.Key] = pair.Value;
			}
		}
	}

	public enum BuildVersionCodes
	{
		Lollipop = 21,
		O = 26,
		P = 28
	}

	public static class Build
	{
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => (BuildVersionCodes)StandInDevice.Current.SdkInt;
		}
	}

	public static class Environment
	{
		public const string MediaMounted = "mounted";
		public const string MediaMountedReadOnly = "mounted_ro";
		public const string DirectoryPictures = "Pictures";
		public const string DirectoryMovies = "Movies";
		public const string DirectoryDcim = "DCIM";
		public const string DirectoryMusic = "Music";
		public const string DirectoryDocuments = "Documents";
		public const string DirectoryDownloads = "Download";
		public const string DirectoryPodcasts = "Podcasts";

		public static string ExternalStorageState => StandInDevice.Current.ExternalStorageState;

		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			return new Java.IO.File(Path.Combine(StandInDevice.Current.StoragePath, type));
		}
	}

	public enum WakeLockFlags
	{
		Partial = 1,
		ScreenDim = 6,
		ScreenBright = 10
	}

	public sealed class PowerManager : Java.Lang.Object
	{
		internal PowerManager()
		{
		}

		/// <summary>The wake locks now held on the device.</summary>
		public IList<WakeLock> HeldWakeLocks { get; } = new List<WakeLock>();

		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
		{
			return new WakeLock(this, levelAndFlags, tag);
		}

		public sealed class WakeLock : Java.Lang.Object
		{
			private readonly PowerManager _manager;

			internal WakeLock(PowerManager manager, WakeLockFlags flags, string tag)
			{
				_manager = manager;
				Flags = flags;
				Tag = tag;
			}

			public WakeLockFlags Flags { get; }
			public string Tag { get; }
			public bool IsHeld => _manager.HeldWakeLocks.Contains(this);

			public void Acquire()
			{
				// Android wake locks are reference-counted by default: two acquires need two
				// releases. Here a second Acquire does nothing, so one Release frees the lock.
				if (!IsHeld)
				{
					_manager.HeldWakeLocks.Add(this);
				}
			}

			public void Release()
			{
				// Android throws a Java RuntimeException here, while this stub throws
				// InvalidOperationException.
				if (!_manager.HeldWakeLocks.Remove(this))
				{
					throw new InvalidOperationException("WakeLock under-locked " + Tag);
				}
			}
		}
	}

	public class Handler : Java.Lang.Object
	{
		private readonly Action<Message> _handleMessage;

		public Handler(Action<Message> handleMessage)
		{
			_handleMessage = handleMessage;
		}

		public Message ObtainMessage()
		{
			return new Message { Target = this };
		}

		internal void Dispatch(Message message)
		{
			_handleMessage(message);
		}
	}

	public sealed class Message : Java.Lang.Object
	{
		private Bundle _data;

		public Handler Target { get; internal set; }
		public Java.Lang.Object Obj { get; set; }
		public Bundle Data => _data ??= new Bundle();

		public void SendToTarget()
		{
			// Android queues the message on the handler's looper. Here it is handled at once, on
			// the caller's thread, before SendToTarget returns.
			Target.Dispatch(this);
		}
	}
}
