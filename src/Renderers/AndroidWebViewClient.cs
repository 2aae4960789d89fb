using System;
using Android.Graphics;
using Android.Runtime;
using Android.Webkit;
using SelmeLor.Controls;
using Xamarin.Forms.Platform.Android;

namespace SelmeLor.Droid.Renderers
{
    /// <summary>
    /// The Android web view client
    /// </summary>
    internal class AndroidWebViewClient : FormsWebViewClient
    {
        /// <summary>
        /// The web view rendered
        /// </summary>
        private readonly WebViewRender _webViewRenderer;

        /// <summary>
        /// Initializes a new instance of the <see cref="AndroidWebViewClient"/> class.
        /// </summary>
        /// <param name="javaRef">The java reference.</param>
        /// <param name="transfer">The transfer.</param>
        public AndroidWebViewClient (IntPtr javaRef, JniHandleOwnership transfer)
            : base (javaRef, transfer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AndroidWebViewClient"/> class.
        /// </summary>
        /// <param name="webViewRenderer">The web view renderer.</param>
        public AndroidWebViewClient(WebViewRender webViewRenderer) : base(webViewRenderer)
        {
            // Kept so that OnPageFinished can reach the Forms element. The JNI constructor leaves
            // it null, which is why that method uses ?.
            _webViewRenderer = webViewRenderer;
        }

        /// <summary>
        /// Called when finish render page.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="url">The URI.</param>
        public override void OnPageFinished (WebView view, string url)
        {
            // Base runs first so Forms finishes its own navigation handling before page info is
            // published.
            base.OnPageFinished (view, url);
            WebViewer webViewer = _webViewRenderer?.Element as WebViewer;

            // Elements that are not a WebViewer get no page info.
            if (webViewer == null)
                return;

            // Replaced with a new object each time rather than changed in place.
            webViewer.CurrentPageInfo = new WebViewPageInfo { Url = url, Title = view.Title };
        }
    }
}
