// Stand-in for Mono.Android's Android.App: the application, activities, services, notifications and
// the stand-in device that every Context of the app shares (one device per process).
using System;
using System.Collections.Generic;
using Android.App.Job;
using Android.Content;
using Android.OS;
using Android.Webkit;

namespace Android.App
{
	/// <summary>
	/// The stand-in phone: what the host boots and reads back. Every Context reaches this one.
	/// </summary>
	public sealed class StandInDevice
	{
		internal static StandInDevice Current;

		internal StandInDevice(string packageName, string storagePath)
		{
			PackageName = packageName;
			StoragePath = System.IO.Path.GetFullPath(storagePath);
		}

		public string PackageName { get; }
		public string StoragePath { get; }
		/// <summary>
		/// Android's own SdkInt is fixed by the device, but here it is a settable value that starts
		/// at Android 9 (P).
		/// </summary>
		public int SdkInt { get; set; } = (int)BuildVersionCodes.P;
		public string ExternalStorageState { get; set; } = Android.OS.Environment.MediaMounted;
		public ISet<string> InstalledPackages { get; } = new HashSet<string>();
		public ISet<string> GrantedPermissions { get; } = new HashSet<string>();
		public IList<Activity> StartedActivities { get; } = new List<Activity>();
		/// <summary>Intents that went to other apps (browser, store).</summary>
		public IList<Intent> OpenedIntents { get; } = new List<Intent>();
		public IList<Android.Speech.SpeechRecognizer> SpeechRecognizers { get; } = new List<Android.Speech.SpeechRecognizer>();
		public IList<Android.Widget.MediaController> MediaControllers { get; } = new List<Android.Widget.MediaController>();
		public IList<Android.Media.MediaPlayer> MediaPlayers { get; } = new List<Android.Media.MediaPlayer>();
		public NotificationManager NotificationManager { get; } = new NotificationManager();
		public JobScheduler JobScheduler { get; } = new JobScheduler();
		public PowerManager PowerManager { get; } = new PowerManager();
		public ContentResolver ContentResolver { get; } = new ContentResolver();
		public CookieManager CookieManager { get; } = new CookieManager();
		internal Dictionary<string, PendingIntent> PendingIntents { get; } = new Dictionary<string, PendingIntent>();
	}

	public class Application : Context
	{
		public static Context Context { get; private set; }

		/// <summary>The host's part: turns a new stand-in device on with the app installed.</summary>
		public static StandInDevice Boot(string packageName, string storagePath)
		{
			StandInDevice.Current = new StandInDevice(packageName, storagePath);
			Context = new Application();
			return StandInDevice.Current;
		}
	}

	public class Activity : Context
	{
		public Intent Intent { get; set; }
		public Window Window { get; }

		public Activity()
		{
			Window = new Window(this);
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		internal void Launch(Intent intent)
		{
			Intent = intent;
			OnCreate(null);
		}
	}

	public sealed class Window
	{
		internal Window(Context context)
		{
			DecorView = new Android.Views.View(context);
		}

		public Android.Views.View DecorView { get; }
	}

	public abstract class Service : Context
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
		public string Permission { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x08000000,
		OneShot = 0x40000000
	}

	/// <summary>
	/// As on Android, asking again with the same request code and an intent that differs only in
	/// extras and flags gives back the live pending intent, with its old extras unless UpdateCurrent
	/// is set; a OneShot one is cancelled by its send.
	/// </summary>
	public sealed class PendingIntent : Java.Lang.Object
	{
		private readonly Context _context;
		private readonly string _key;
		private readonly PendingIntentFlags _flags;

		private PendingIntent(Context context, string key, Intent intent, PendingIntentFlags flags)
		{
			_context = context;
			_key = key;
			Intent = intent;
			_flags = flags;
		}

		public Intent Intent { get; private set; }

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			var key = $"{requestCode} {intent.ActivityType} {intent.Action} {intent.Data} {intent.Package}";
			Dictionary<string, PendingIntent> live = StandInDevice.Current.PendingIntents;

			if (live.TryGetValue(key, out PendingIntent existing))
			{
				if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
				{
					existing.Intent = intent;
				}

				return existing;
			}

			// Android 12 and later throw when such a pending intent is made without FLAG_IMMUTABLE
			// or FLAG_MUTABLE; this stub has neither flag and makes no such check.
			return live[key] = new PendingIntent(context, key, intent, flags);
		}

		/// <summary>What a tap on the notification does: starts the intent.</summary>
		public void Send()
		{
			if (_flags.HasFlag(PendingIntentFlags.OneShot))
			{
				StandInDevice.Current.PendingIntents.Remove(_key);
			}

			_context.Deliver(Intent);
		}
	}

	public enum NotificationImportance
	{
		Default = 3
	}

	public sealed class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel(string id, string name, NotificationImportance importance)
		{
			Id = id;
			Name = name;
			Importance = importance;
		}

		public string Id { get; }
		public string Name { get; }
		public NotificationImportance Importance { get; }
		public string Description { get; set; }
	}

	public sealed class Notification : Java.Lang.Object
	{
		public string ChannelId { get; internal set; }
		public string Title { get; internal set; }
		public string Text { get; internal set; }
		public int Icon { get; internal set; }
		public bool AutoCancel { get; internal set; }
		public bool ShowWhen { get; internal set; }
		public PendingIntent ContentIntent { get; internal set; }
	}

	public sealed class NotificationManager : Java.Lang.Object
	{
		private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

		internal NotificationManager()
		{
		}

		/// <summary>Posted notifications by id (the host reads them).</summary>
		public IDictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

		public static NotificationManager FromContext(Context context)
		{
			return (NotificationManager)context.GetSystemService(Context.NotificationService);
		}

		public void CreateNotificationChannel(NotificationChannel channel)
		{
			// The whole channel is replaced here. On Android, recreating an existing channel only
			// updates its name and description and keeps the rest.
			_channels[channel.Id] = channel;
		}

		public IList<NotificationChannel> NotificationChannels => new List<NotificationChannel>(_channels.Values);

		/// <summary>From Android 8 on, a notification for a channel that does not exist is dropped.</summary>
		public void Notify(int id, Notification notification)
		{
			if (StandInDevice.Current.SdkInt >= (int)BuildVersionCodes.O && !_channels.ContainsKey(notification.ChannelId))
			{
				return;
			}

			Posted[id] = notification;
		}
	}
}

namespace Android.App.Job
{
	public enum NetworkType
	{
		None = 0,
		Any = 1
	}

	public sealed class JobParameters : Java.Lang.Object
	{
		internal JobParameters(int jobId)
		{
			JobId = jobId;
		}

		public int JobId { get; }
	}

	public abstract class JobService : Service
	{
		public abstract bool OnStartJob(JobParameters @params);
		public abstract bool OnStopJob(JobParameters @params);

		public void JobFinished(JobParameters @params, bool wantsReschedule)
		{
			StandInDevice.Current.JobScheduler.Finished.Add(new KeyValuePair<int, bool>(@params.JobId, wantsReschedule));
		}
	}

	public sealed class JobInfo : Java.Lang.Object
	{
		public int Id { get; private set; }
		public ComponentName Service { get; private set; }
		public long IntervalMillis { get; private set; }
		public bool IsPeriodic { get; private set; }
		public NetworkType NetworkType { get; private set; }
		public bool IsPersisted { get; private set; }

		public sealed class Builder : Java.Lang.Object
		{
			private readonly JobInfo _info;

			public Builder(int jobId, ComponentName jobService)
			{
				_info = new JobInfo { Id = jobId, Service = jobService };
			}

			public Builder SetPeriodic(long intervalMillis)
			{
				// Android raises a periodic interval below 15 minutes to 15 minutes. This stub
				// keeps the interval exactly as given.
				_info.IntervalMillis = intervalMillis;
				_info.IsPeriodic = true;
				return this;
			}

			public Builder SetRequiredNetworkType(NetworkType networkType)
			{
				_info.NetworkType = networkType;
				return this;
			}

			public Builder SetPersisted(bool isPersisted)
			{
				// Android rejects a persisted job at Schedule unless the app holds
				// RECEIVE_BOOT_COMPLETED; this stub accepts it without that check.
				_info.IsPersisted = isPersisted;
				return this;
			}

			public JobInfo Build()
			{
				return _info;
			}
		}
	}

	public sealed class JobScheduler : Java.Lang.Object
	{
		public const int ResultFailure = 0;
		public const int ResultSuccess = 1;

		private readonly Dictionary<int, JobInfo> _jobs = new Dictionary<int, JobInfo>();

		internal JobScheduler()
		{
		}

		/// <summary>How many jobs the system lets this app keep scheduled (the host may lower it).</summary>
		public int Quota { get; set; } = 100;

		/// <summary>JobFinished calls, as job id and whether a reschedule was asked for.</summary>
		public IList<KeyValuePair<int, bool>> Finished { get; } = new List<KeyValuePair<int, bool>>();

		public int Schedule(JobInfo job)
		{
			if (!_jobs.ContainsKey(job.Id) && _jobs.Count >= Quota)
			{
				// Going over the quota returns ResultFailure here, whereas Android throws an
				// IllegalStateException once an app passes 100 distinct jobs.
				return ResultFailure;
			}

			_jobs[job.Id] = job;
			return ResultSuccess;
		}

		public void Cancel(int jobId)
		{
			_jobs.Remove(jobId);
		}

		public JobInfo GetPendingJob(int jobId)
		{
			return _jobs.TryGetValue(jobId, out JobInfo job) ? job : null;
		}

		/// <summary>The host's part: the system runs a scheduled job in a new instance of its service.</summary>
		public bool RunJob(int jobId)
		{
			var service = (JobService)System.Activator.CreateInstance(_jobs[jobId].Service.Class.Type);
			return service.OnStartJob(new JobParameters(jobId));
		}
	}
}
