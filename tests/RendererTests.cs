using System;
using System.IO;
using Android.App;
using Android.Views;
using Android.Webkit;
using SelmeLor.Controls;
using SelmeLor.Droid.Renderers;
using SelmeLor.Utilities;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SelmeLor.Tests
{
	public class RendererTests : IDisposable
	{
		/// <summary>
		/// Set only by RenderWebViewer, so it stays null in the scroll view test; the
		/// null-conditional in Dispose relies on that.
		/// </summary>
		private WebViewRender _rendered;

		/// <summary>
		/// Returns the device, element and renderer together so callers deconstruct only what they
		/// use; the IsType assert fails the test if the platform maps WebViewer to any other
		/// renderer.
		/// </summary>
		private (StandInDevice Device, WebViewer Element, WebViewRender Renderer) RenderWebViewer(string url)
		{
			StandInDevice device = Phone.Start();
			var element = new WebViewer { Source = url };
			_rendered = Assert.IsType<WebViewRender>(Platform.CreateRendererWithContext(element, Phone.Activity));
			return (device, element, _rendered);
		}

		/// <summary>The page goes away: its renderer lets the element go.</summary>
		public void Dispose()
		{
			_rendered?.SetElement(null);
		}

		[Fact]
		public void WebViewerGetsTheControlSettings()
		{
			(_, _, WebViewRender renderer) = RenderWebViewer("https://example.org/");

			WebSettings settings = renderer.Control.Settings;
			// Content and file access are expected on, while universal and file-scheme access from
			// file URLs are expected off; comparing tuples reports the whole set on any mismatch.
			Assert.Equal((true, true, true, false, false), (settings.JavaScriptEnabled, settings.AllowContentAccess, settings.AllowFileAccess, settings.AllowUniversalAccessFromFileURLs, settings.AllowFileAccessFromFileURLs));
			Assert.Equal((true, true, true, 0), (settings.JavaScriptCanOpenWindowsAutomatically, settings.GeolocationEnabled, settings.MultipleWindowsSupported, settings.MinimumFontSize));
			// Third-party cookies are set per WebView on the cookie manager, not through
			// WebSettings, hence the separate check.
			Assert.True(CookieManager.Instance.AcceptThirdPartyCookies(renderer.Control));
		}

		[Fact]
		public void FinishedPageSetsANewPageInfo()
		{
			// A real local page with a title lets the first page info carry a title read from the
			// loaded document.
			string page = Path.Combine(Directory.CreateTempSubdirectory().FullName, "help.html");
			File.WriteAllText(page, "<html><head><title>ILN help</title></head></html>");
			(_, WebViewer element, WebViewRender renderer) = RenderWebViewer("file://" + page);

			// Kept before the next load so the test can show a load puts in a new page info object
			// rather than changing this one.
			WebViewPageInfo first = element.CurrentPageInfo;
			renderer.Control.LoadUrl("https://example.org/next");

			Assert.Equal(("file://" + page, "ILN help"), (first.Url, first.Title));
			Assert.Equal("https://example.org/next", element.CurrentPageInfo.Url);
			Assert.NotSame(first, element.CurrentPageInfo);
		}

		[Fact]
		public void NewWindowsOpenInTheBrowser()
		{
			(StandInDevice device, _, WebViewRender renderer) = RenderWebViewer("https://example.org/");

			// OpenWindow is expected to return false with a focused link and true without one, yet
			// both URLs must reach the device as intents, in call order.
			renderer.Control.FocusedLink = "https://example.org/link";
			Assert.False(renderer.Control.OpenWindow("https://example.org/link"));
			renderer.Control.FocusedLink = null;
			Assert.True(renderer.Control.OpenWindow("https://example.org/popup"));

			Assert.Equal(new[] { "https://example.org/link", "https://example.org/popup" }, new[] { device.OpenedIntents[0].Data.ToString(), device.OpenedIntents[1].Data.ToString() });
			Assert.Equal(2, device.OpenedIntents.Count);
		}

		[Fact]
		public void ChangingTheActiveAccountRemovesCookiesWhileRendered()
		{
			(_, _, WebViewRender renderer) = RenderWebViewer("https://example.org/");
			CookieManager.Instance.SetCookie("https://example.org/", "session=1");

			// While the renderer holds its element, an account change empties the cookie store;
			// once SetElement(null) detaches it, the same change leaves the new cookie, so the
			// renderer stops reacting.
			AccountManager.Instance.ActiveAccount = "ann@example.org";
			Assert.Null(CookieManager.Instance.GetCookie("https://example.org/"));

			renderer.SetElement(null);
			CookieManager.Instance.SetCookie("https://example.org/", "session=2");
			AccountManager.Instance.ActiveAccount = "bo@example.org";
			Assert.Equal("session=2", CookieManager.Instance.GetCookie("https://example.org/"));
		}

		[Fact]
		public void DisabledScrollViewNeitherInterceptsNorHandlesTouches()
		{
			Phone.Start();
			var element = new CustomScrollView();
			var renderer = Assert.IsType<CustomScrollViewRenderer>(Platform.CreateRendererWithContext(element, Phone.Activity));
			// A move event at x 5, y 50, enough to look like a drag to both touch handlers.
			MotionEvent drag = MotionEvent.Obtain(0, 10, MotionEventActions.Move, 5, 50, 0);

			// Scrolling is on by default, so both handlers claim the event; after DisableScrolling
			// both return false.
			Assert.Equal((true, true), (renderer.OnInterceptTouchEvent(drag), renderer.OnTouchEvent(drag)));
			element.DisableScrolling = true;
			Assert.Equal((false, false), (renderer.OnInterceptTouchEvent(drag), renderer.OnTouchEvent(drag)));
		}
	}
}
