using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Webkit;
using Xamarin.Forms.Platform.Android;
using Plugin.CurrentActivity;

namespace SelmeLor.Droid.Renderers
{
    /// <summary>
    /// Call web page
    /// </summary>
    internal class AndroidWebChromeClient : FormsWebChromeClient
    {
        /// <summary>
        /// Handling windows opening for web control
        /// </summary>
        /// <param name="view">View</param>
        /// <param name="isDialog">Is dialog</param>
        /// <param name="isUserGesture">Is user gesture</param>
        /// <param name="resultMsg">The result message</param>
        /// <returns></returns>
        public override bool OnCreateWindow (WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
        {
            // RequestFocusNodeHref puts the focused link's address under "url". It is empty when
            // the window is not opened from a link.
            var newWebViewMessage = view.Handler.ObtainMessage ();
            view.RequestFocusNodeHref (newWebViewMessage);
            var url = newWebViewMessage.Data.GetString ("url");

            if (!string.IsNullOrEmpty (url))
            {
                OpenWebBrowser(url);
                // Returning false tells the WebView that no window was created. The link opens in
                // the external browser instead.
                return false;
            }

            // With no link address, a hidden WebView receives the new window. Its client hands the
            // first navigation to the browser.
            var newWebView = new WebView (CrossCurrentActivity.Current.Activity);
            var webViewTransport = (WebView.WebViewTransport)resultMsg.Obj;
            newWebView.SetWebViewClient (new InternalWebViewClient());
            webViewTransport.WebView = newWebView;

            // Returns the transport carrying the new WebView. This must happen before reporting
            // true.
            resultMsg.SendToTarget ();
            return true;
        }


        /// <summary>
        /// Opens the web browser.
        /// </summary>
        /// <param name="url">The URL.</param>
        public static void OpenWebBrowser (string url)
        {
            var uri = Uri.Parse (url);
            OpenWebBrowser (uri);
        }

        /// <summary>
        /// Opens the web browser.
        /// </summary>
        /// <param name="uri">The URI.</param>
        public static void OpenWebBrowser (Uri uri)
        {
            var intent = new Intent (Intent.ActionView, uri);
            intent.AddFlags (ActivityFlags.NewTask);
            Application.Context.StartActivity (intent);
        }

        /// <summary>
        /// The internal web view client
        /// </summary>
        /// <seealso cref="Android.Webkit.WebViewClient" />
        private class InternalWebViewClient : WebViewClient
        {
            /// <summary>
            /// Shoulds the override URL loading.
            /// </summary>
            /// <param name="view">The view.</param>
            /// <param name="request">The request.</param>
            /// <returns></returns>
            public override bool ShouldOverrideUrlLoading (WebView view, IWebResourceRequest request)
            {
                // Returns true so the hidden WebView never loads a page itself. Every URL goes to
                // the browser.
                OpenWebBrowser(request.Url);
                return true;
            }
        }
    }
}
