namespace SelmeLor.Controls
{
	/// <summary>
	/// The address and title of a page that finished loading.
	/// </summary>
	public class WebViewPageInfo
	{
		public string Url { get; set; }
		public string Title { get; set; }
	}
}
