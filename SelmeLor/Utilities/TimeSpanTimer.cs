using System;
using System.Diagnostics;
using System.Threading;

namespace SelmeLor.Utilities
{
	/// <summary>
	/// Reports the time tracked so far to a handler, several times a second while tracking; the time
	/// adds up across StopTracking and Track until Reset.
	/// </summary>
	public class TimeSpanTimer
	{
		private const int ReportIntervalMilliseconds = 200;

		private readonly EventHandler<TimeSpan> _handler;
		private readonly Stopwatch _elapsed = new Stopwatch();
		private Timer _timer;

		public TimeSpanTimer(EventHandler<TimeSpan> handler)
		{
			_handler = handler;
		}

		public void Track()
		{
			_elapsed.Start();
			_timer ??= new Timer(_ => Report(), null, ReportIntervalMilliseconds, ReportIntervalMilliseconds);
		}

		public void StopTracking()
		{
			_elapsed.Stop();
			_timer?.Dispose();
			_timer = null;
			Report();
		}

		/// <summary>Stops tracking and reports zero.</summary>
		public void Reset()
		{
			_timer?.Dispose();
			_timer = null;
			_elapsed.Reset();
			Report();
		}

		private void Report()
		{
			_handler?.Invoke(this, _elapsed.Elapsed);
		}
	}
}
