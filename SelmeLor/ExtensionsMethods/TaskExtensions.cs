using System.Threading.Tasks;

namespace SelmeLor.ExtensionsMethods
{
	public static class TaskExtensions
	{
		/// <summary>
		/// Blocks until the task completes, up to the given time; false when it does not complete
		/// in time or completes with false.
		/// </summary>
		public static bool WaitForCompletion(this Task<bool> task, int milliseconds)
		{
			return task.Wait(milliseconds) && task.Result;
		}
	}
}
