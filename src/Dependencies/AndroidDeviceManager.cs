/*
 * Keeps the device awake by holding one Android wake lock, chosen from the app's wake flag values,
 * until that lock is released.
 */
using System;
using Android.Content;
using Android.OS;
using SelmeLor.Dependencies;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidDeviceManager))]

namespace SelmeLor.Droid.Dependencies
{
	public class AndroidDeviceManager : IDeviceManager
	{
		/// <summary>
		/// A single static lock; calling KeepAwake again releases the earlier lock before taking
		/// the new one.
		/// </summary>
		private static PowerManager.WakeLock WAKE_LOCK;
		
		public void KeepAwake(DeviceWakeFlags wakeFlags)
		{
			WakeLockFlags flag = WakeLockFlags.ScreenBright;

			// ScreenBright and Dim keep the screen on at full or low brightness, and Partial keeps
			// only the CPU running. Any other value throws before the current lock is touched.
			switch (wakeFlags)
			{
				case DeviceWakeFlags.ScreenBright:
					flag = WakeLockFlags.ScreenBright;
					break;

				case DeviceWakeFlags.Dim:
					flag = WakeLockFlags.ScreenDim;
					break;

				case DeviceWakeFlags.Partial:
					flag = WakeLockFlags.Partial;
					break;

				default:
					throw new ArgumentOutOfRangeException(nameof(wakeFlags));
			}

			Context ctx = global::Android.App.Application.Context;

			var mgr = (PowerManager)ctx.GetSystemService(Context.PowerService);
			ReleaseKeepAwake();
			WAKE_LOCK = mgr.NewWakeLock(flag, "WakeLockTag");
			WAKE_LOCK.Acquire();
		}

		public void ReleaseKeepAwake()
		{
			// Does nothing when no lock is held.
			WAKE_LOCK?.Release();
			WAKE_LOCK = null;
		}
	}
}
