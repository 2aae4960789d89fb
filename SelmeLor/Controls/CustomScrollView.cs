using Xamarin.Forms;

namespace SelmeLor.Controls
{
	/// <summary>
	/// A scroll view whose scrolling can be turned off.
	/// </summary>
	public class CustomScrollView : ScrollView
	{
		public static readonly BindableProperty DisableScrollingProperty =
			BindableProperty.Create(nameof(DisableScrolling), typeof(bool), typeof(CustomScrollView), false);

		public bool DisableScrolling
		{
			get { return (bool)GetValue(DisableScrollingProperty); }
			set { SetValue(DisableScrollingProperty, value); }
		}
	}
}
