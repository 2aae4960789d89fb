namespace SelmeLor.Dependencies
{
	/// <summary>
	/// Runs the app's background services periodically while the app is not in front.
	/// </summary>
	public interface IBackgroundServiceRunner
	{
		bool Initialize();
		void Begin();
		void Stop();
	}
}
