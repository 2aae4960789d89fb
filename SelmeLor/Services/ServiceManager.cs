using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SelmeLor.Services
{
	/// <summary>
	/// Holds the app's background services and runs them when the platform's background job fires.
	/// </summary>
	public class ServiceManager
	{
		public static ServiceManager Instance { get; } = new ServiceManager();

		private readonly List<Func<Task>> _services = new List<Func<Task>>();

		public void Register(Func<Task> service)
		{
			lock (_services)
			{
				_services.Add(service);
			}
		}

		/// <summary>
		/// Runs every registered service at once; completes when all have finished.
		/// </summary>
		public Task RunServices()
		{
			lock (_services)
			{
				return Task.WhenAll(_services.Select(service => Task.Run(service)).ToList());
			}
		}
	}
}
