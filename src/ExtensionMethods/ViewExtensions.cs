using Android.Views;

namespace SelmeLor.Droid.ExtensionMethods
{
	/// <summary>
	/// The View Extensions
	/// </summary>
	public static class ViewExtensions
	{
		/// <summary>
		/// Gets the Android native view.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <returns></returns>
		public static View GetNativeView(this Xamarin.Forms.View view)
		{
			// Needs a renderer to already exist for the view. Returns the native Android view
			// behind it.
			return Xamarin.Forms.Platform.Android.VisualElementExtensions.GetRenderer(view).View;
		}
	}
}
