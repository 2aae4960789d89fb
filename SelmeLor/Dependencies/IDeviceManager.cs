namespace SelmeLor.Dependencies
{
	/// <summary>
	/// How much of the device stays awake.
	/// </summary>
	public enum DeviceWakeFlags
	{
		ScreenBright,
		Dim,
		Partial
	}

	/// <summary>
	/// Keeps the device awake while the app needs it.
	/// </summary>
	public interface IDeviceManager
	{
		void KeepAwake(DeviceWakeFlags wakeFlags);
		void ReleaseKeepAwake();
	}
}
