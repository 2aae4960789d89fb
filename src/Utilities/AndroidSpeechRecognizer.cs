/*
 * Runs continuous Android speech dictation and passes the recognized text to one callback in small
 * pieces. StartRecognizing keeps a listener in static state, and RestartSpeechRecognizer builds a
 * new platform recognizer bound to that listener. After each end of speech or retryable error, the
 * listener calls the restart method again, so dictation loops until StopRecognizing. The listener
 * tracks how much of the current utterance's partial text it has already passed on.
 * StopRecognizing marks the listener stopped before tearing the recognizer down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Java.Util;
using SpeechRecognizer = Android.Speech.SpeechRecognizer;

namespace SelmeLor.Droid.Utilities
{
    /// <summary>
    /// The wrapper for android speech recognizer
    /// </summary>
    internal static class AndroidSpeechRecognizer
    {
        /// <summary>
        /// Turns the recognizer's growing partial results into only the newly added text and
        /// decides when to restart; its callbacks share state under _syncLock.
        /// </summary>
        private class SpeechRecognizerListener : Java.Lang.Object, IRecognitionListener
        {
            private Action<string> _cbFunc;
            private Action _restartFunc;

            /// <summary>
            /// Once set, end-of-speech and error callbacks return without restarting the
            /// recognizer.
            /// </summary>
            private bool _stop;
            /// <summary>
            /// Length of the current utterance's partial text already passed to _cbFunc; zero means
            /// nothing has been sent for this utterance.
            /// </summary>
            private int _currentIndex;
            private object _syncLock = new object();

            public SpeechRecognizerListener(Action<string> cbFunc, Action restartFunc)
            {
                _cbFunc = cbFunc;
                _restartFunc = restartFunc;
            }

            public void Stop()
            {
                _stop = true;
            }

            #region IRecognitionListener Implement

            public void OnEndOfSpeech()
            {
                lock (_syncLock)
                {
                    if (_stop)
                        return;

                    // Adds one space between this utterance and the next one's text, but only if
                    // this utterance produced any text.
                    if (_currentIndex > 0)
                        _cbFunc(" ");

                    _currentIndex = 0;
                    // Runs RestartSpeechRecognizer, which destroys the recognizer that raised this
                    // callback and starts a new one.
                    _restartFunc();
                }
            }

            public void OnError([GeneratedEnum] SpeechRecognizerError error)
            {
                switch (error)
                {
                    // Only these errors restart listening. Any other error ends dictation; the
                    // recording goes on.
                    case SpeechRecognizerError.Client:
                    case SpeechRecognizerError.SpeechTimeout:
                    case SpeechRecognizerError.RecognizerBusy:
                        lock (_syncLock)
                        {
                            if (_stop)
                                return;

                            _currentIndex = 0;
                            _restartFunc();
                        }
                        break;
                    default:
                        break;
                }
            }

            public void OnPartialResults(Bundle partialResults)
            {
                lock (_syncLock)
                {
                    IList<string> results = partialResults.GetStringArrayList(SpeechRecognizer.ResultsRecognition);

                    if (results != null && results.Count > 0)
                    {
                        string text = results.First();

                        // If the recognizer revises its guess to a shorter text, the whole text is
                        // sent again and Substring is kept in range; e.g. after "hello world"
                        // (11), a partial "hello" resets the index to 0 and sends "hello".
                        if (_currentIndex > text.Length)
                            _currentIndex = 0;

                        // Example: after "hello" (index 5), the partial "hello there" sends "
                        // there" and sets the index to 11.
                        string additionalText = text.Substring(_currentIndex);
                        _currentIndex = text.Length;

                        _cbFunc(additionalText);
                    }
                }
            }

            #region Not implement functions

            public void OnResults (Bundle results)
            {
                
            }

            public void OnBeginningOfSpeech ()
            {
                
            }

            public void OnBufferReceived (byte[] buffer)
            {
                
            }

            public void OnEvent (int eventType, Bundle @params)
            {
                
            }

            public void OnReadyForSpeech (Bundle @params)
            {
                
            }

            public void OnRmsChanged (float rmsdB)
            {
                
            }

            #endregion

            #endregion
        }

        private static SpeechRecognizer _speechRecognizer;
        private static SpeechRecognizerListener _listener;

        public static void StartRecognizing(Action<string> cbFunc)
        {
            // The restart delegate lets the listener rebuild the recognizer itself, and the
            // rebuilt recognizer reads this static listener.
            _listener = new SpeechRecognizerListener(cbFunc, RestartSpeechRecognizer);

            RestartSpeechRecognizer();
        }

        public static bool IsRecognizing()
        {
            // Still true after an error that ends dictation, until StopRecognizing clears the
            // listener.
            return _listener != null;
        }

        public static void StopRecognizing()
        {
            // Stop comes first, so any callback raised by StopListening or Destroy returns without
            // restarting.
            _listener?.Stop();

            _speechRecognizer?.StopListening();

            DestroyCurrentRecognizer();

            _listener = null;
        }

        private static void RestartSpeechRecognizer()
        {
            // Every restart uses a new recognizer instance, and the old one is destroyed before
            // its replacement is created.
            DestroyCurrentRecognizer();

            _speechRecognizer = SpeechRecognizer.CreateSpeechRecognizer(Application.Context);
            _speechRecognizer.SetRecognitionListener(_listener);

            _speechRecognizer.StartListening(CreateSpeechIntent());
        }

        private static void DestroyCurrentRecognizer()
        {
            if (_speechRecognizer == null)
                return;

            _speechRecognizer.Destroy();
            _speechRecognizer = null;
        }

        private static Intent CreateSpeechIntent()
        {
            Intent intent = new Intent(RecognizerIntent.ActionRecognizeSpeech);
            intent.PutExtra(RecognizerIntent.ExtraLanguagePreference, Locale.Default.ToLanguageTag());
            intent.PutExtra(RecognizerIntent.ExtraLanguage, Locale.Default.ToLanguageTag());

            intent.PutExtra(RecognizerIntent.ExtraLanguageModel, RecognizerIntent.LanguageModelFreeForm);
            intent.PutExtra(RecognizerIntent.ExtraCallingPackage, Application.Context.PackageName);
            
            // Asks the recognizer to treat 3000 ms of silence as complete or possibly complete
            // input, and to listen for at least 15000 ms.
            intent.PutExtra("android.speech.extras.SPEECH_INPUT_COMPLETE_SILENCE_LENGTH_MILLIS", 3000);
            intent.PutExtra("android.speech.extras.SPEECH_INPUT_POSSIBLY_COMPLETE_SILENCE_LENGTH_MILLIS", 3000);
            intent.PutExtra("android.speech.extras.SPEECH_INPUT_MINIMUM_LENGTH_MILLIS", 15000);
            // OnPartialResults only gets text because of this flag; OnResults does nothing.
            intent.PutExtra(RecognizerIntent.ExtraPartialResults, true);

            return intent;
        }
    }
}
