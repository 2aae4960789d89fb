/*
 * Builds a thumbnail ImageSource for a picked media file. Images go through MediaManager, and
 * anything else is treated as video, with a frame taken from it.
 */
using System.IO;
using Android.Graphics;
using Android.Media;
using SelmeLor.Dependencies;
using SelmeLor.UI;
using Xamarin.Forms;
using MediaFile = Plugin.Media.Abstractions.MediaFile;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidFileImageSourceGenerator))]

namespace SelmeLor.Droid.Dependencies
{
	public class AndroidFileImageSourceGenerator : IFileImageSourceGenerator
	{
		public ImageSource GetThumbnail(MediaFile file)
		{
			if (MediaManager.IsImage(file.Path))
			{
				return GeneratePhotoThumbnailImage(file);
			}
			else
			{
				return GenerateVideoThumbImage(file.Path);
			}
		}

		private ImageSource GeneratePhotoThumbnailImage(MediaFile file)
		{
			return MediaManager.GetPhotoImageSource(file);
		}

		private ImageSource GenerateVideoThumbImage(string filePath)
		{
			MediaMetadataRetriever metadataRetriever = new MediaMetadataRetriever();

			try
			{
				metadataRetriever.SetDataSource(filePath);

				// FrameAtTime returns a frame of the retriever's own choosing. If that is null,
				// the frame near 1 microsecond is tried.
				Bitmap imageBitmap = metadataRetriever.FrameAtTime ?? metadataRetriever.GetFrameAtTime(1);

				if (imageBitmap != null)
				{
					MemoryStream stream = new MemoryStream();
					// PNG is lossless, so the quality argument of 0 is ignored.
					imageBitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
					byte[] bitmapData = stream.ToArray();
					// The bytes are copied into an array so that each call of the factory gets a
					// fresh stream.
					return ImageSource.FromStream(() => new MemoryStream(bitmapData));
				}
			}
			finally
			{
				metadataRetriever.Release();
			}

			return null;
		}
	}
}
