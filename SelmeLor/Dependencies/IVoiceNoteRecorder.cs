using System;
using System.Threading.Tasks;
using SelmeLor.Persistance;

namespace SelmeLor.Dependencies
{
	/// <summary>
	/// Records a voice note in one or more takes, optionally transcribing it, and plays it back.
	/// </summary>
	public interface IVoiceNoteRecorder
	{
		/// <summary>Raised with each new piece of transcribed text.</summary>
		event EventHandler<string> TranscribedChanged;
		/// <summary>Raised with the recording time so far.</summary>
		event EventHandler<TimeSpan> RecordTimeChanged;

		Task<bool> HasPermissions(bool transcribe);
		void Cancel();
		Task Play();
		void SaveTo(VoiceNote voiceNote);
		void Start(bool transcribe);
		void Stop();
	}
}
