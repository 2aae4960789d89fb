using System;
using System.Diagnostics;

namespace SelmeLor.Logging
{
	/// <summary>
	/// Writes the app's log through System.Diagnostics.Trace, so any trace listener receives it.
	/// </summary>
	public static class LogManager
	{
		public static void LogAsError(string message, Exception exception)
		{
			Trace.TraceError(exception == null ? message : message + Environment.NewLine + exception);
		}
	}
}
