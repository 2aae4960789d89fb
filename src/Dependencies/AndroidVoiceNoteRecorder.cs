/*
 * Records voice notes that can be built from several takes, with optional live transcription and
 * playback. Each Start records a new WAV segment. Stop ends that segment and, once the recorder
 * finishes, either makes it the main file or appends it to the main file and deletes it. Cancel
 * discards the main file, SaveTo copies its path into a VoiceNote, and Play returns a task that
 * ends when playback stops.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using SelmeLor.Dependencies;
using SelmeLor.Droid.Utilities;
using SelmeLor.Persistance;
using SelmeLor.Utilities;
using Plugin.AudioRecorder;
using Environment = Android.OS.Environment;
using File = System.IO.File;
using Path = System.IO.Path;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidVoiceNoteRecorder))]

namespace SelmeLor.Droid.Dependencies
{
	public class AndroidVoiceNoteRecorder : IVoiceNoteRecorder
	{
		private string _transcribed;
		private bool _initialized;
		private string _currentAudioFileName;
		private string _mainOutputFileName;
		private AudioRecorderService _recorder;
		private AudioPlayer _player;
		private TimeSpanTimer _recordingTimer;
		private TaskCompletionSource<object> _playerCompletionSource;

		public event EventHandler<string> TranscribedChanged;
		public event EventHandler<TimeSpan> RecordTimeChanged;

		public async Task<bool> HasPermissions(bool transcribe)
		{
			return await PermissionsManager.CheckRecordVoicePermissionAsync(transcribe);
		}

		public void Cancel()
		{
			// Resets the elapsed recording time; the timer exists only after the first Start.
			_recordingTimer?.Reset();

			if (File.Exists(_mainOutputFileName))
			{
				File.Delete(_mainOutputFileName);
			}
			
			_mainOutputFileName = null;
		}

		public Task Play()
		{
			// Completes any task still waiting on an earlier playback before a new one starts.
			_playerCompletionSource?.SetResult(true);
			_player = new AudioPlayer();
			// When playback finishes it calls Stop, which completes the task returned here.
			_player.FinishedPlaying += player_Completion;
			_player.Play(_mainOutputFileName);

			_playerCompletionSource = new TaskCompletionSource<object>();

			return _playerCompletionSource.Task;
		}

		public void SaveTo(VoiceNote voiceNote)
		{
			voiceNote.FileName = _mainOutputFileName;
		}

		public void Start(bool transcribe)
		{
			if (!_initialized)
			{
				Initialize();
			}

			Java.IO.File soundDirectory = Application.Context.GetExternalFilesDir(Environment.DirectoryMusic);
			// Ticks in the name keep each segment's file distinct.
			_currentAudioFileName = Path.Combine(soundDirectory.AbsolutePath, $"Android-VoiceNote-{DateTime.UtcNow.Ticks}.wav");

			_recorder = new AudioRecorderService();
			_recorder.StopRecordingAfterTimeout = false;
			_recorder.StopRecordingOnSilence = false;
			_recorder.FilePath = _currentAudioFileName;
			_recorder.StartRecording();
			_recordingTimer.Track();

			if (transcribe)
			{
				AndroidSpeechRecognizer.StartRecognizing(OnSpeechRecognized);
			}
		}

		public void Stop()
		{
			if (_recorder != null)
			{
				if (AndroidSpeechRecognizer.IsRecognizing())
				{
					AndroidSpeechRecognizer.StopRecognizing();
				}

				_recordingTimer.StopTracking();

				// The file bookkeeping runs in a continuation, so _mainOutputFileName reflects
				// this take only after the recorder finishes writing, not when Stop returns.
				_recorder.StopRecording(true).ContinueWith(t =>
				{
					_recorder = null;

					if (string.IsNullOrEmpty(_mainOutputFileName))
					{
						//set the main audio file name to the output audio file for the first recording
						_mainOutputFileName = _currentAudioFileName;
					}
					else
					{
						ConcatenateNewAudioWithMainFile();
					}
				});
			}

			if (_player != null)
			{
				// Stop also halts playback and completes the pending Play task.
				_player.Pause();
				_player = null;

				if (_playerCompletionSource != null)
				{
					_playerCompletionSource.SetResult(true);
					_playerCompletionSource = null;
				}
			}
		}

		private void OnSpeechRecognized(string text)
		{
			TranscribedChanged?.Invoke(this, text);
		}

		private void Initialize()
		{
			// The timer is built on the first Start and gets the RecordTimeChanged handlers
			// subscribed at that moment.
			_recordingTimer = new TimeSpanTimer(RecordTimeChanged);
			_initialized = true;
		}

		private void player_Completion(object sender, EventArgs e)
		{
			Stop();
		}

		private void ConcatenateNewAudioWithMainFile()
		{
			// Appends the new take's audio to the main file, then deletes the take's own file.
			AudioUtility.ConcatenateWaveFiles(_mainOutputFileName, _currentAudioFileName);
			File.Delete(_currentAudioFileName);
		}
	}
}
