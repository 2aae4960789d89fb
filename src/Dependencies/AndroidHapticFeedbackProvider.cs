/*
 * Plays a haptic vibration on the native Android view behind a Xamarin.Forms view, mapping the
 * app's strength levels to Android feedback constants.
 */
using SelmeLor.Dependencies;
using SelmeLor.Droid.ExtensionMethods;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidHapticFeedbackProvider))]

namespace SelmeLor.Droid.Dependencies
{
    public class AndroidHapticFeedbackProvider : IHapticFeedbackProvider
    {
        public void Perform(View fromElement, HapticFeedbackStrength strength = HapticFeedbackStrength.Default)
        {
            global::Android.Views.View nativeElement = fromElement.GetNativeView();

            // An element with no native view gets no feedback.
            if (nativeElement == null)
            {
                return;
            }

            Android.Views.FeedbackConstants feedbackLevel = Android.Views.FeedbackConstants.KeyboardTap;

            // Low and Default both keep KeyboardTap, and only High switches to the stronger
            // LongPress pattern.
            switch (strength)
            {
                case HapticFeedbackStrength.Low:
                    feedbackLevel = Android.Views.FeedbackConstants.KeyboardTap;
                    break;

                case HapticFeedbackStrength.High:
                    feedbackLevel = Android.Views.FeedbackConstants.LongPress;
                    break;
            }

            // Haptic feedback is enabled first because PerformHapticFeedback does nothing on a
            // view that has it disabled.
            nativeElement.HapticFeedbackEnabled = true;
            nativeElement.PerformHapticFeedback(feedbackLevel);
        }
    }
}
