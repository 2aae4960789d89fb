// Stand-in for Mono.Android's Android.Content, Android.Content.PM, Android.Database, Android.Net and
// Android.Util's AndroidRuntimeException: contexts that all reach the one stand-in device, intents, and a
// content resolver over rows the host fills.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content.PM;
using Android.Database;
using Android.OS;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";
		public const string JobSchedulerService = "jobscheduler";
		public const string PowerService = "power";

		public string PackageName => StandInDevice.Current.PackageName;
		public ContentResolver ContentResolver => StandInDevice.Current.ContentResolver;

		/// <summary>
		/// Only these three service names are known here. Every other name gives null, including
		/// services that Android does provide.
		/// </summary>
		public Java.Lang.Object GetSystemService(string name)
		{
			StandInDevice device = StandInDevice.Current;

			switch (name)
			{
				case NotificationService:
					return device.NotificationManager;
				case JobSchedulerService:
					return device.JobScheduler;
				case PowerService:
					return device.PowerManager;
				default:
					return null;
			}
		}

		public Java.IO.File GetExternalFilesDir(string type)
		{
			string path = Path.Combine(StandInDevice.Current.StoragePath, "Android", "data", PackageName, "files", type ?? "");
			Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}

		public Permission CheckSelfPermission(string permission)
		{
			return StandInDevice.Current.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
		}

		/// <summary>
		/// As on Android 9 and later, a context that is not an activity needs the new-task flag.
		/// </summary>
		public void StartActivity(Intent intent)
		{
			if (!(this is Activity) && !intent.Flags.HasFlag(ActivityFlags.NewTask))
			{
				throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
			}

			Deliver(intent);
		}

		/// <summary>
		/// An intent for one of the app's activities creates it and runs OnCreate; one pinned to a
		/// package the device lacks throws; any other goes to another app (recorded for the host).
		/// </summary>
		internal void Deliver(Intent intent)
		{
			StandInDevice device = StandInDevice.Current;

			if (intent.ActivityType != null)
			{
				var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
				device.StartedActivities.Add(activity);
				activity.Launch(intent);
				return;
			}

			if (intent.Package != null && !device.InstalledPackages.Contains(intent.Package))
			{
				// An intent with no package is recorded as opened here even when nothing could
				// handle it. On Android, an intent that no installed activity resolves throws
				// ActivityNotFoundException.
				throw new ActivityNotFoundException("No Activity found to handle " + intent.Data);
			}

			device.OpenedIntents.Add(intent);
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTop = 0x04000000,
		NewTask = 0x10000000
	}

	public class ActivityNotFoundException : Android.Util.AndroidRuntimeException
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";

		private Bundle _extras;

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri) : this(action)
		{
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			// The context is ignored here, unlike Android, which takes the component's package
			// from it.
			ActivityType = type;
		}

		internal Type ActivityType { get; }
		public string Action { get; }
		public Android.Net.Uri Data { get; }
		public string Package { get; private set; }
		public ActivityFlags Flags { get; private set; }
		public Bundle Extras => _extras;

		public Intent SetPackage(string packageName)
		{
			Package = packageName;
			return this;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent PutExtras(Bundle extras)
		{
			(_extras ??= new Bundle()).PutAll(extras);
			return this;
		}

		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);

		private Intent Put(string name, object value)
		{
			(_extras ??= new Bundle()).Values[name] = value;
			return this;
		}
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName(Context context, Java.Lang.Class cls)
		{
			// The context is ignored here, unlike Android, which takes the component's package
			// from it.
			Class = cls;
		}

		internal Java.Lang.Class Class { get; }
	}

	/// <summary>A row for the content resolver: column name to value.</summary>
	public sealed class ContentValues : Dictionary<string, object>
	{
	}

	public sealed class ContentResolver : Java.Lang.Object
	{
		private readonly Dictionary<string, List<ContentValues>> _rows = new Dictionary<string, List<ContentValues>>();

		internal ContentResolver()
		{
		}

		public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
		{
			lock (_rows)
			{
				if (!_rows.TryGetValue(uri.ToString(), out List<ContentValues> rows))
				{
					_rows[uri.ToString()] = rows = new List<ContentValues>();
				}

				rows.Add(values);
				return Android.Net.Uri.Parse(uri + "/" + rows.Count);
			}
		}

		/// <summary>Every cursor handed out, for the host to see that each was closed.</summary>
		public IList<ICursor> Cursors { get; } = new List<ICursor>();

		/// <summary>
		/// Selection takes the one form the app uses, "column >= number" (or none); the cursor holds
		/// the projected columns of the matching rows.
		/// </summary>
		public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			// selectionArgs and sortOrder are ignored. Android binds the arguments to "?" in the
			// selection and sorts the rows.
			IEnumerable<ContentValues> rows;

			lock (_rows)
			{
				rows = _rows.TryGetValue(uri.ToString(), out List<ContentValues> all) ? all.ToList() : new List<ContentValues>();
			}

			if (!string.IsNullOrEmpty(selection))
			{
				Match match = Regex.Match(selection, @"^\s*(\w+)\s*>=\s*(-?\d+)\s*$");

				if (!match.Success)
				{
					throw new ArgumentException("Unsupported selection: " + selection);
				}

				string column = match.Groups[1].Value;
				long bound = long.Parse(match.Groups[2].Value);
				rows = rows.Where(row => row.TryGetValue(column, out object value) && Convert.ToInt64(value) >= bound);
			}

			// A null projection throws here, whereas Android returns every column.
			var cursor = new ListCursor(projection, rows.Select(row => projection.Select(column => row.TryGetValue(column, out object value) ? value : null).ToArray()).ToList());
			lock (Cursors)
			{
				Cursors.Add(cursor);
			}

			return cursor;
		}

		private sealed class ListCursor : Java.Lang.Object, ICursor
		{
			private readonly string[] _columns;
			private readonly List<object[]> _rows;
			private int _position = -1;

			public bool IsClosed { get; private set; }

			public ListCursor(string[] columns, List<object[]> rows)
			{
				_columns = columns;
				_rows = rows;
			}

			public bool MoveToFirst()
			{
				_position = 0;
				return _rows.Count > 0;
			}

			public bool MoveToNext()
			{
				_position++;
				return _position < _rows.Count;
			}

			public int GetColumnIndex(string columnName)
			{
				return Array.IndexOf(_columns, columnName);
			}

			public string GetString(int columnIndex)
			{
				return _rows[_position][columnIndex]?.ToString();
			}

			public void Close()
			{
				// Close only sets the flag and the rows stay readable. On Android, reading from a
				// closed cursor throws.
				IsClosed = true;
			}
		}
	}

	public class CursorLoader : Java.Lang.Object
	{
		private readonly Context _context;
		private readonly Android.Net.Uri _uri;
		private readonly string[] _projection;
		private readonly string _selection;
		private readonly string[] _selectionArgs;
		private readonly string _sortOrder;

		public CursorLoader(Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			_context = context;
			_uri = uri;
			_projection = projection;
			_selection = selection;
			_selectionArgs = selectionArgs;
			_sortOrder = sortOrder;
		}

		public Java.Lang.Object LoadInBackground()
		{
			return (Java.Lang.Object)_context.ContentResolver.Query(_uri, _projection, _selection, _selectionArgs, _sortOrder);
		}
	}
}

namespace Android.Content.PM
{
	public enum Permission
	{
		Denied = -1,
		Granted = 0
	}
}

namespace Android.Database
{
	public interface ICursor
	{
		bool MoveToFirst();
		bool MoveToNext();
		int GetColumnIndex(string columnName);
		string GetString(int columnIndex);
		bool IsClosed { get; }
		void Close();
	}
}

namespace Android.Util
{
	public class AndroidRuntimeException : Exception
	{
		public AndroidRuntimeException(string message) : base(message)
		{
		}
	}
}

namespace Android.Net
{
	public sealed class Uri : Java.Lang.Object
	{
		private readonly string _text;

		private Uri(string text)
		{
			_text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return _text;
		}

		public override bool Equals(object obj)
		{
			return obj is Uri other && other._text == _text;
		}

		public override int GetHashCode()
		{
			return _text.GetHashCode();
		}
	}
}
