// Stand-in for Mono.Android's Android.Webkit: a web view that finishes each page at once (the title of
// a local page is read from its <title>), its clients, settings and cookies. It fetches nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Webkit
{
	public interface IWebResourceRequest
	{
		Android.Net.Uri Url { get; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public WebViewClient()
		{
		}

		public WebViewClient(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
		{
			return false;
		}

		public virtual void OnPageFinished(WebView view, string url)
		{
		}
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
		{
			return false;
		}
	}

	public sealed class WebSettings : Java.Lang.Object
	{
		internal WebSettings()
		{
		}

		public bool JavaScriptEnabled { get; set; }
		public bool AllowContentAccess { get; set; } = true;
		public bool AllowFileAccess { get; set; }
		public bool AllowUniversalAccessFromFileURLs { get; set; }
		public bool AllowFileAccessFromFileURLs { get; set; }
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public int MinimumFontSize { get; set; } = 8;
		public bool UseWideViewPort { get; set; }
		public bool GeolocationEnabled { get; private set; }
		public bool MultipleWindowsSupported { get; private set; }

		public void SetGeolocationEnabled(bool flag)
		{
			GeolocationEnabled = flag;
		}

		public void SetSupportMultipleWindows(bool support)
		{
			MultipleWindowsSupported = support;
		}
	}

	public class WebView : Android.Views.ViewGroup
	{
		private WebViewClient _client;
		private WebChromeClient _chromeClient;
		private string _windowUrl;

		public WebView(Context context) : base(context)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();
		public string Title { get; private set; }
		/// <summary>The link that has the focus on the page (the host sets it).</summary>
		public string FocusedLink { get; set; }

		public void SetWebViewClient(WebViewClient client)
		{
			_client = client;
		}

		public void SetWebChromeClient(WebChromeClient client)
		{
			_chromeClient = client;
		}

		public void LoadUrl(string url)
		{
			string title = url;

			if (url.StartsWith("file://", StringComparison.Ordinal))
			{
				// The file is read whatever AllowFileAccess says, where Android can block file
				// URLs.
				title = TitleOf(File.ReadAllText(new Uri(url).LocalPath)) ?? url;
			}

			Finish(url, title);
		}

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Finish(baseUrl ?? "about:blank", TitleOf(data) ?? baseUrl ?? "about:blank");
		}

		public void RequestFocusNodeHref(Message hrefMsg)
		{
			// Android sends the message to its target with url, title and src keys. This stub only
			// fills url and sends nothing, so the caller reads Data itself.
			hrefMsg.Data.PutString("url", FocusedLink ?? "");
		}

		/// <summary>
		/// The host's part: a script on the page opens a window for the URL; the chrome client is asked
		/// for a new WebView, which then navigates there.
		/// </summary>
		public bool OpenWindow(string url)
		{
			Message message = Handler.ObtainMessage();
			message.Obj = new WebViewTransport();
			_windowUrl = url;
			// The settings are not consulted, where Android asks the chrome client only when
			// multiple windows are supported.
			return (_chromeClient ?? new WebChromeClient()).OnCreateWindow(this, false, true, message);
		}

		internal override void HandleMessage(Message message)
		{
			if (message.Obj is WebViewTransport transport && transport.WebView != null)
			{
				transport.WebView.Navigate(_windowUrl);
			}
		}

		/// <summary>A navigation started by the page, which the client may take over.</summary>
		private void Navigate(string url)
		{
			if (_client == null || !_client.ShouldOverrideUrlLoading(this, new Request(url)))
			{
				LoadUrl(url);
			}
		}

		private void Finish(string url, string title)
		{
			Title = title;
			_client?.OnPageFinished(this, url);
		}

		private static string TitleOf(string html)
		{
			Match match = Regex.Match(html, @"<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			return match.Success ? match.Groups[1].Value.Trim() : null;
		}

		public sealed class WebViewTransport : Java.Lang.Object
		{
			public WebView WebView { get; set; }
		}

		private sealed class Request : Java.Lang.Object, IWebResourceRequest
		{
			public Request(string url)
			{
				Url = Android.Net.Uri.Parse(url);
			}

			public Android.Net.Uri Url { get; }
		}
	}

	public sealed class CookieManager : Java.Lang.Object
	{
		private readonly Dictionary<string, List<string>> _cookies = new Dictionary<string, List<string>>();
		private readonly HashSet<WebView> _thirdPartyAccepted = new HashSet<WebView>();

		internal CookieManager()
		{
		}

		public static CookieManager Instance => StandInDevice.Current.CookieManager;

		public void SetAcceptThirdPartyCookies(WebView webview, bool accept)
		{
			if (accept)
			{
				_thirdPartyAccepted.Add(webview);
			}
			else
			{
				_thirdPartyAccepted.Remove(webview);
			}
		}

		public bool AcceptThirdPartyCookies(WebView webview)
		{
			return _thirdPartyAccepted.Contains(webview);
		}

		public void SetCookie(string url, string value)
		{
			string host = new Uri(url).Host;

			if (!_cookies.TryGetValue(host, out List<string> cookies))
			{
				_cookies[host] = cookies = new List<string>();
			}

			// Each value is appended, so a cookie set twice appears twice in GetCookie; Android
			// replaces a cookie with the same name.
			cookies.Add(value);
		}

		public string GetCookie(string url)
		{
			return _cookies.TryGetValue(new Uri(url).Host, out List<string> cookies) ? string.Join("; ", cookies) : null;
		}

		public void RemoveAllCookie()
		{
			_cookies.Clear();
		}
	}
}
