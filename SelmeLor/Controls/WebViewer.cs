using Xamarin.Forms;

namespace SelmeLor.Controls
{
	/// <summary>
	/// A web view that tells which page it shows.
	/// </summary>
	public class WebViewer : WebView
	{
		public static readonly BindableProperty CurrentPageInfoProperty =
			BindableProperty.Create(nameof(CurrentPageInfo), typeof(WebViewPageInfo), typeof(WebViewer), null);

		/// <summary>The page that finished loading last; set by the platform's renderer.</summary>
		public WebViewPageInfo CurrentPageInfo
		{
			get { return (WebViewPageInfo)GetValue(CurrentPageInfoProperty); }
			set { SetValue(CurrentPageInfoProperty, value); }
		}
	}
}
