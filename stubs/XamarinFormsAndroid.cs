// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init puts a
// plain IPlatformServices into Device.PlatformServices and registers through Xamarin.Forms' own
// Registrar; renderers are created for an element (its registered one, else a plain one), and the
// web view and scroll view renderers that the app derives from do their part of the work.
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Support.V4.Widget;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}

	public static class Forms
	{
		public static void Init(AContext activity, global::Android.OS.Bundle bundle)
		{
			Device.PlatformServices = new AndroidPlatformServices(activity);
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
		}

		private sealed class AndroidPlatformServices : IPlatformServices
		{
			private readonly AContext _context;

			public AndroidPlatformServices(AContext context)
			{
				_context = context;
			}

			/// <summary>
			/// Always false here, and BeginInvokeOnMainThread below runs the action at once on the
			/// calling thread. On Android, Xamarin.Forms posts the action to the main looper, so
			/// code that relies on that deferral runs inline in this stub.
			/// </summary>
			public bool IsInvokeRequired => false;
			public string RuntimePlatform => Device.Android;
			public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

			public void BeginInvokeOnMainThread(Action action) => action();
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			public string GetHash(string input) => GetMD5Hash(input);
			public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
			public Color GetNamedColor(string name) => Color.Default;

			public void OpenUriAction(Uri uri)
			{
				_context.StartActivity(new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));
			}

			/// <summary>
			/// Callbacks run on a thread-pool timer thread, not on the main looper as in
			/// Xamarin.Forms. The timer stops only once the callback returns false.
			/// </summary>
			public void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				Timer timer = null;
				timer = new Timer(_ =>
				{
					if (!callback())
					{
						timer.Dispose();
					}
				}, null, interval, interval);
			}

			// No screen, network, storage or animation behind the stand-in.
			public Ticker CreateTicker() => throw new NotSupportedException();
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
			public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
			public void QuitApplication() => throw new NotSupportedException();
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public interface IVisualElementRenderer : IRegisterable
	{
		VisualElement Element { get; }
		global::Android.Views.View View { get; }
		void SetElement(VisualElement element);
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public static class Platform
	{
		public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

		/// <summary>The element's registered renderer, else a plain one, bound to the element.</summary>
		public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context)
		{
			IVisualElementRenderer renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
			renderer.SetElement(element);
			SetRenderer(element, renderer);
			return renderer;
		}

		public static IVisualElementRenderer GetRenderer(BindableObject bindable)
		{
			return (IVisualElementRenderer)bindable.GetValue(RendererProperty);
		}

		public static void SetRenderer(BindableObject bindable, IVisualElementRenderer value)
		{
			bindable.SetValue(RendererProperty, value);
		}
	}

	public static class VisualElementExtensions
	{
		public static IVisualElementRenderer GetRenderer(this VisualElement self)
		{
			return Platform.GetRenderer(self);
		}
	}

	public class FormsAppCompatActivity : global::Android.App.Activity
	{
	}

	public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer(AContext context) : base(context)
		{
		}

		public TElement Element { get; private set; }
		VisualElement IVisualElementRenderer.Element => Element;
		public global::Android.Views.View View => this;

		public void SetElement(TElement element)
		{
			TElement oldElement = Element;
			Element = element;
			OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
		}

		void IVisualElementRenderer.SetElement(VisualElement element)
		{
			SetElement((TElement)element);
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}
	}

	public class DefaultRenderer : VisualElementRenderer<VisualElement>
	{
		public DefaultRenderer(AContext context) : base(context)
		{
		}
	}

	public class WebViewRenderer : VisualElementRenderer<WebView>, IWebViewDelegate
	{
		public WebViewRenderer(AContext context) : base(context)
		{
		}

		public AWebView Control { get; private set; }

		/// <summary>The first element gets the Android WebView and its clients; each element's Source is loaded.</summary>
		protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement == null)
			{
				return;
			}

			if (Control == null)
			{
				Control = new AWebView(Context);
				Control.SetWebViewClient(GetWebViewClient());
				Control.SetWebChromeClient(GetFormsWebChromeClient());
			}

			e.NewElement.Source?.Load(this);
		}

		protected virtual global::Android.Webkit.WebViewClient GetWebViewClient()
		{
			return new FormsWebViewClient(this);
		}

		protected virtual FormsWebChromeClient GetFormsWebChromeClient()
		{
			return new FormsWebChromeClient();
		}

		public void LoadHtml(string html, string baseUrl)
		{
			Control.LoadDataWithBaseURL(baseUrl, html, "text/html", "UTF-8", null);
		}

		public void LoadUrl(string url)
		{
			Control.LoadUrl(url);
		}
	}

	public class FormsWebViewClient : global::Android.Webkit.WebViewClient
	{
		private readonly WebViewRenderer _renderer;

		public FormsWebViewClient(WebViewRenderer renderer)
		{
			_renderer = renderer;
		}

		public FormsWebViewClient(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>Tells the element that it has navigated to the page.</summary>
		public override void OnPageFinished(AWebView view, string url)
		{
			WebView element = _renderer?.Element;
			((IWebViewController)element)?.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, element.Source, url, WebNavigationResult.Success));
		}
	}

	public class FormsWebChromeClient : global::Android.Webkit.WebChromeClient
	{
	}

	public class ScrollViewRenderer : NestedScrollView, IVisualElementRenderer
	{
		public ScrollViewRenderer()
		{
		}

		public ScrollViewRenderer(AContext context) : base(context)
		{
		}

		public VisualElement Element { get; private set; }
		public global::Android.Views.View View => this;

		/// <summary>
		/// Only stores the element: unlike the Xamarin.Forms renderer, it raises no element-changed
		/// event and creates no renderer for the scroll view's content.
		/// </summary>
		public void SetElement(VisualElement element)
		{
			Element = element;
		}
	}
}
