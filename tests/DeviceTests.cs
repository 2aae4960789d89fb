/*
 * Tests the app's Android dependencies, which it gets through Xamarin.Forms DependencyService, on
 * a device booted by Phone.Start: opening the store, scheduling the background job, reading
 * contacts, wake locks, haptic feedback and storage sync. Each test starts a fresh device, gets a
 * dependency and drives it. It then checks what the device recorded, such as opened intents,
 * pending jobs, held wake locks or performed feedback. Several tests change device state part way
 * through, such as installed packages, granted permissions, job quota or storage state, to show
 * that the same call's outcome follows that state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.OS;
using SelmeLor.Dependencies;
using SelmeLor.Entities;
using SelmeLor.Services;
using Xunit;
using ContactsContract = Android.Provider.ContactsContract;
using DependencyService = Xamarin.Forms.DependencyService;

namespace SelmeLor.Tests
{
	public class DeviceTests
	{
		/// <summary>
		/// Before the Play Store package is installed, Open falls back to the web listing. Once
		/// com.android.vending is present, Open uses a market: URI tied to that package, with
		/// NewTask set.
		/// </summary>
		[Fact]
		public void StoreOpensInThePlayStoreWhenInstalledElseOnTheWeb()
		{
			StandInDevice device = Phone.Start();
			var updater = DependencyService.Get<IAppStoreUpdater>();

			updater.Open();
			device.InstalledPackages.Add("com.android.vending");
			updater.Open();

			Assert.Equal("https://play.google.com/store/apps/details?id=com.britelio.SelmeLor", device.OpenedIntents[0].Data.ToString());
			Intent store = device.OpenedIntents[1];
			Assert.Equal(("market://details?id=com.britelio.SelmeLor", "com.android.vending", ActivityFlags.NewTask), (store.Data.ToString(), store.Package, store.Flags));
		}

		[Fact]
		public void BackgroundJobIsScheduledRunsTheServicesAndIsCancelled()
		{
			StandInDevice device = Phone.Start();
			var runner = DependencyService.Get<IBackgroundServiceRunner>();
			var ran = new TaskCompletionSource<bool>();
			ServiceManager.Instance.Register(() => Task.FromResult(ran.TrySetResult(true)));

			Assert.True(runner.Initialize());
			runner.Begin();
			JobInfo job = device.JobScheduler.GetPendingJob(1);
			// 3600000 ms is one hour; the job must also be periodic, persisted and allowed on any
			// network.
			Assert.Equal((3600000L, true, NetworkType.Any, true), (job.IntervalMillis, job.IsPeriodic, job.NetworkType, job.IsPersisted));
			Assert.True(device.JobScheduler.RunJob(1));
			Phone.Eventually(() => ran.Task.IsCompleted);
			// Waits until the device records the pair (1, false) for job 1, after the registered
			// service has run.
			Phone.Eventually(() => device.JobScheduler.Finished.Contains(new KeyValuePair<int, bool>(1, false)));
			runner.Stop();
			// Stop cancels job 1, so it is no longer pending.
			Assert.Null(device.JobScheduler.GetPendingJob(1));
		}

		[Fact]
		public void RefusedScheduleIsLoggedAsError()
		{
			StandInDevice device = Phone.Start();
			// A quota of zero makes the scheduler refuse the job, and Begin reports the refusal
			// through Trace.
			device.JobScheduler.Quota = 0;
			var log = new StringWriter();
			var listener = new TextWriterTraceListener(log);
			Trace.Listeners.Add(listener);

			DependencyService.Get<IBackgroundServiceRunner>().Begin();

			// Trace.Listeners is process-wide, so the listener is removed before any assertion can
			// fail and leave it attached for later tests.
			Trace.Listeners.Remove(listener);
			listener.Flush();
			Assert.Contains("Error scheduling job service", log.ToString());
			Assert.Null(device.JobScheduler.GetPendingJob(1));
		}

		[Fact]
		public async Task ContactsUpdatedAtOrAfterTheDateAreRead()
		{
			StandInDevice device = Phone.Start();
			var store = DependencyService.Get<IContactStore>();
			void Add(Android.Net.Uri uri, string name, string value, DateTime updated) => device.ContentResolver.Insert(uri, new ContentValues
			{
				[ContactsContract.Data.InterfaceConsts.DisplayName] = name,
				["data1"] = value,
				[ContactsContract.Data.InterfaceConsts.ContactLastUpdatedTimestamp] = new DateTimeOffset(updated).ToUnixTimeMilliseconds()
			});
			var since = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			Add(ContactsContract.CommonDataKinds.Email.ContentUri, "Ann", "ann@example.org", since);
			Add(ContactsContract.CommonDataKinds.Phone.ContentUri, "Ann", "+15550100", since);
			// Bo's row is one millisecond older than since, so only Ann's two rows, updated
			// exactly at since, are new: the lower bound is inclusive.
			Add(ContactsContract.CommonDataKinds.Email.ContentUri, "Bo", "bo@example.org", since.AddMilliseconds(-1));

			// RequestPermissions answers false until READ_CONTACTS is granted on the device.
			Assert.False(await ((IRequiresPermissionDependency)store).RequestPermissions());
			device.GrantedPermissions.Add("android.permission.READ_CONTACTS");
			Assert.True(await ((IRequiresPermissionDependency)store).RequestPermissions());
			var recent = (await store.GetNew(since)).Select(contact => (contact.Name, contact.Value, contact.ContactType));
			var all = await store.GetNew(new DateTime(1960, 1, 1, 0, 0, 0, DateTimeKind.Utc));

			Assert.Equal(new[] { ("Ann", "ann@example.org", ContactType.Email), ("Ann", "+15550100", ContactType.Phone) }, recent);
			Assert.Equal(3, all.Count());
			// Expects four closed cursors once the two reads are done.
			Assert.Equal(4, device.ContentResolver.Cursors.Count(cursor => cursor.IsClosed));
		}

		[Fact]
		public void KeepAwakeHoldsOneLockOfTheLevelUntilReleased()
		{
			StandInDevice device = Phone.Start();
			var manager = DependencyService.Get<IDeviceManager>();
			IList<PowerManager.WakeLock> held = device.PowerManager.HeldWakeLocks;

			// Releasing when no lock is held must not throw, both here and again at the end.
			manager.ReleaseKeepAwake();
			manager.KeepAwake(DeviceWakeFlags.ScreenBright);
			// Each KeepAwake leaves exactly one held lock, with a level mapped from the flag:
			// ScreenBright to ScreenBright, Dim to ScreenDim, Partial to Partial.
			Assert.Equal(WakeLockFlags.ScreenBright, Assert.Single(held).Flags);
			manager.KeepAwake(DeviceWakeFlags.Dim);
			Assert.Equal(WakeLockFlags.ScreenDim, Assert.Single(held).Flags);
			manager.KeepAwake(DeviceWakeFlags.Partial);
			Assert.Equal(WakeLockFlags.Partial, Assert.Single(held).Flags);
			manager.ReleaseKeepAwake();
			Assert.Empty(held);
			manager.ReleaseKeepAwake();
		}

		[Fact]
		public void HapticFeedbackFollowsTheStrength()
		{
			Phone.Start();
			var label = new Xamarin.Forms.Label();
			Android.Views.View native = Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(label, Phone.Activity).View;
			var provider = DependencyService.Get<IHapticFeedbackProvider>();

			// With no strength given the feedback is KeyboardTap, the same as Low; High gives
			// LongPress.
			provider.Perform(label);
			provider.Perform(label, HapticFeedbackStrength.Low);
			provider.Perform(label, HapticFeedbackStrength.High);

			Assert.True(native.HapticFeedbackEnabled);
			Assert.Equal(new[] { Android.Views.FeedbackConstants.KeyboardTap, Android.Views.FeedbackConstants.KeyboardTap, Android.Views.FeedbackConstants.LongPress }, native.PerformedFeedback);
		}

		[Fact]
		public async Task SyncListsThePublicFoldersAndSyncsOnlyMountedGrantedStorage()
		{
			StandInDevice device = Phone.Start();
			var producer = DependencyService.Get<ISyncFileProducer>();
			string pictures = Path.Combine(device.StoragePath, "Pictures");
			Directory.CreateDirectory(Path.Combine(pictures, "Trip"));
			Directory.CreateDirectory(Path.Combine(device.StoragePath, "Music"));
			File.WriteAllText(Path.Combine(pictures, "Trip", "a.jpg"), "a");

			var roots = producer.GetRootDirectories().Select(root => (root.Name, root.DirectoryPath, root.HasChildDirectories));
			// The roots are exactly the two folders created: Pictures, which has a child folder,
			// then Music, which has none.
			Assert.Equal(new[] { ("Pictures", pictures, true), ("Music", Path.Combine(device.StoragePath, "Music"), false) }, roots);
			// The default folders are listed even though Movies and DCIM were never created.
			Assert.Equal(new[] { "Pictures", "Movies", "DCIM" }.Select(name => Path.Combine(device.StoragePath, name)), producer.GetDefaultDirectoriesToSync());
			Assert.Equal("Trip", Assert.Single(producer.GetChildDirectories(pictures)).Name);
			// a.jpg sits in Pictures/Trip but is found when searching Pictures, so the search goes
			// into child folders.
			Assert.Single(producer.GetNewToSync(DateTime.UtcNow.AddMinutes(-1), new List<string> { pictures }));

			// CanSync needs WRITE_EXTERNAL_STORAGE and writable storage; mounting the storage
			// read-only turns it false again.
			Assert.False(producer.CanSync);
			device.GrantedPermissions.Add("android.permission.WRITE_EXTERNAL_STORAGE");
			Assert.True(producer.CanSync);
			Assert.True(await ((IRequiresPermissionDependency)producer).RequestPermissions());
			device.ExternalStorageState = Android.OS.Environment.MediaMountedReadOnly;
			Assert.False(producer.CanSync);
		}
	}
}
