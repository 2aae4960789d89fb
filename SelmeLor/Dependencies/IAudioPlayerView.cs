using System.Threading.Tasks;

namespace SelmeLor.Dependencies
{
	/// <summary>
	/// Shows the platform's audio player for a file.
	/// </summary>
	public interface IAudioPlayerView
	{
		Task Show(string audioFileName);
	}
}
