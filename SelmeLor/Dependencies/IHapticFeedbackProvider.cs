using Xamarin.Forms;

namespace SelmeLor.Dependencies
{
	/// <summary>
	/// How strong the haptic feedback is.
	/// </summary>
	public enum HapticFeedbackStrength
	{
		Default,
		Low,
		High
	}

	/// <summary>
	/// Performs haptic feedback on a rendered view.
	/// </summary>
	public interface IHapticFeedbackProvider
	{
		void Perform(View fromElement, HapticFeedbackStrength strength = HapticFeedbackStrength.Default);
	}
}
