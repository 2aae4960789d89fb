// Stand-in for Mono.Android's Android.Speech: recognizers that the host plays the speech service
// through, by calling the listener that the app set.
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Speech
{
	public enum SpeechRecognizerError
	{
		NetworkTimeout = 1,
		Network = 2,
		Audio = 3,
		Server = 4,
		Client = 5,
		SpeechTimeout = 6,
		NoMatch = 7,
		RecognizerBusy = 8,
		InsufficientPermissions = 9
	}

	public interface IRecognitionListener
	{
		void OnBeginningOfSpeech();
		void OnBufferReceived(byte[] buffer);
		void OnEndOfSpeech();
		void OnError(SpeechRecognizerError error);
		void OnEvent(int eventType, Bundle @params);
		void OnPartialResults(Bundle partialResults);
		void OnReadyForSpeech(Bundle @params);
		void OnResults(Bundle results);
		void OnRmsChanged(float rmsdB);
	}

	public static class RecognizerIntent
	{
		public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH";
		public const string ExtraLanguagePreference = "android.speech.extra.LANGUAGE_PREFERENCE";
		public const string ExtraLanguage = "android.speech.extra.LANGUAGE";
		public const string ExtraLanguageModel = "android.speech.extra.LANGUAGE_MODEL";
		public const string LanguageModelFreeForm = "free_form";
		public const string ExtraCallingPackage = "calling_package";
		public const string ExtraPartialResults = "android.speech.extra.PARTIAL_RESULTS";
	}

	public class SpeechRecognizer : Java.Lang.Object
	{
		public const string ResultsRecognition = "results_recognition";

		private SpeechRecognizer()
		{
		}

		public IRecognitionListener Listener { get; private set; }
		public bool IsListening { get; private set; }
		public bool IsDestroyed { get; private set; }

		public static SpeechRecognizer CreateSpeechRecognizer(Context context)
		{
			var recognizer = new SpeechRecognizer();
			StandInDevice.Current.SpeechRecognizers.Add(recognizer);
			return recognizer;
		}

		public void SetRecognitionListener(IRecognitionListener listener)
		{
			Listener = listener;
		}

		public void StartListening(Intent recognizerIntent)
		{
			// Only the flag changes; the intent is ignored, and no listener callback comes from
			// this stub, unlike Android's recognizer.
			IsListening = true;
		}

		public void StopListening()
		{
			IsListening = false;
		}

		public void Destroy()
		{
			IsListening = false;
			IsDestroyed = true;
		}
	}
}
