using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace SelmeLor.Dependencies
{
	/// <summary>
	/// Makes the thumbnail of a photo or video file.
	/// </summary>
	public interface IFileImageSourceGenerator
	{
		ImageSource GetThumbnail(MediaFile file);
	}
}
