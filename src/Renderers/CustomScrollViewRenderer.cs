using global::Android.Content;
using Xamarin.Forms.Platform.Android;
using global::Android.Views;
using SelmeLor.Controls;

[assembly: Xamarin.Forms.ExportRenderer(typeof(SelmeLor.Controls.CustomScrollView), typeof(SelmeLor.Droid.Renderers.CustomScrollViewRenderer))]

namespace SelmeLor.Droid.Renderers
{
    /// <summary>
    /// A renderer that allow scroll view, which dynamically enable and disable its capability of scrolling as needed.
    /// </summary>
    /// <remarks>Please refer to: https://stackoverflow.com/a/34539127 </remarks>
    public class CustomScrollViewRenderer : ScrollViewRenderer
    {
        public CustomScrollViewRenderer()
        {

        }

        public CustomScrollViewRenderer(Context context) : base(context)
        {

        }

        /// <summary>
        /// While DisableScrolling is set, touches are not intercepted, so child views still get
        /// them. The element must be a CustomScrollView.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev) //When Scrolling
        {
            if ((Element as CustomScrollView).DisableScrolling)
                return false;
            else
                return base.OnInterceptTouchEvent(ev);
        }

        /// <summary>
        /// Returning false also leaves the scroll view's own touches unhandled, so it cannot
        /// scroll.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent ev) //When Touching
        {
            if ((Element as CustomScrollView).DisableScrolling)
                return false;
            else
                return base.OnTouchEvent(ev);
        }
    }
}
