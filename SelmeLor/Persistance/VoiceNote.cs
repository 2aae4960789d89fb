namespace SelmeLor.Persistance
{
	/// <summary>
	/// A recorded voice note.
	/// </summary>
	public class VoiceNote
	{
		/// <summary>The path of the note's WAV file.</summary>
		public string FileName { get; set; }
	}
}
