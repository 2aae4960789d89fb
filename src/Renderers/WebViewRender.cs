using Android.Webkit;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Android.OS;
using SelmeLor.Utilities;

using Xamarin.Forms;

[assembly: Xamarin.Forms.ExportRenderer(typeof(SelmeLor.Controls.WebViewer), typeof(SelmeLor.Droid.Renderers.WebViewRender))]

namespace SelmeLor.Droid.Renderers
{
    /// <summary>
    /// The rendered of web viewer
    /// </summary>
    /// <seealso cref="Android.Content.Context" />
    public class WebViewRender : WebViewRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewRender"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public WebViewRender (Context context)
            : base (context)
        {
        }

        /// <summary>
        /// A new element gets the control's settings; the cookies follow the active account while
        /// the renderer has an element.
        /// </summary>
        protected override void OnElementChanged (ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged (e);

            if (e.OldElement != null)
            {
                AccountManager.Instance.ActiveAccountChanged -= WebViewRender_ActiveAccountChanged;
            }

            if (e.NewElement != null)
            {
                SetupControlSettings ();
                AccountManager.Instance.ActiveAccountChanged += WebViewRender_ActiveAccountChanged;
            }
        }

        /// <summary>
        /// Set up control settings.
        /// </summary>
        private void SetupControlSettings ()
        {
            //javascript is required for YouTube video
            Control.Settings.JavaScriptEnabled = true;
            //Needs to be set to load local content - https://stackoverflow.com/a/21330429
            Control.Settings.AllowContentAccess = true;
            // File access is allowed, but pages from file URLs may not read other files or other
            // origins.
            Control.Settings.AllowFileAccess = true;
            Control.Settings.AllowUniversalAccessFromFileURLs = false;
            Control.Settings.AllowFileAccessFromFileURLs = false;
            // Script-opened and multiple windows go through AndroidWebChromeClient.OnCreateWindow,
            // which sends links to the external browser.
            Control.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            Control.Settings.SetGeolocationEnabled (true);
            Control.Settings.SetSupportMultipleWindows (true);
            Control.Settings.MinimumFontSize = 0; //Called to ensure Android's minimum font size overrides and defaults set in CSS

            // Applies only below Lollipop (API level 21).
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                Control.Settings.UseWideViewPort = true;
            }

            // Third-party cookies are accepted for this control only.
            CookieManager.Instance.SetAcceptThirdPartyCookies(Control, true);
        }

        /// <summary>
        /// Render subscriber
        /// </summary>
        private void WebViewRender_ActiveAccountChanged(object sender, System.EventArgs e)
        {
            // Clears cookies for every WebView in the app, not just this one.
            CookieManager.Instance.RemoveAllCookie();
        }

        /// <summary>
        /// Supplies the client that reports the URL and title of each finished page to the element.
        /// </summary>
        protected override WebViewClient GetWebViewClient()
        {
            return new AndroidWebViewClient(this);
        }

        protected override FormsWebChromeClient GetFormsWebChromeClient()
        {
            // Supplies the client that routes new windows and their links to the external browser.
            return new AndroidWebChromeClient();
        }
    }
}
