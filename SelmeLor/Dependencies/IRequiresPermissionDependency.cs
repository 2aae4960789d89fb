using System.Threading.Tasks;

namespace SelmeLor.Dependencies
{
	/// <summary>
	/// A dependency that needs the user's permission first; true when it is granted.
	/// </summary>
	public interface IRequiresPermissionDependency
	{
		Task<bool> RequestPermissions();
	}
}
