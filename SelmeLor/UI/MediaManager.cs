using System;
using System.IO;
using System.Linq;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace SelmeLor.UI
{
	/// <summary>
	/// Helpers for the photos and videos that the user picks or takes.
	/// </summary>
	public static class MediaManager
	{
		private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".heic" };

		/// <summary>
		/// True when the file's extension is that of an image; anything else is taken for a video.
		/// </summary>
		public static bool IsImage(string path)
		{
			return ImageExtensions.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// An image of the photo's own bytes, read afresh each time the image loads.
		/// </summary>
		public static ImageSource GetPhotoImageSource(MediaFile file)
		{
			return ImageSource.FromStream(file.GetStream);
		}
	}
}
