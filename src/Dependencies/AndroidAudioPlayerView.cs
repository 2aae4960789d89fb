/*
 * Shows an on-screen media controller that plays one audio file at a time. Show first hides any
 * existing controller and releases the existing player. It then creates an AudioPlayerControl,
 * which prepares the file and starts playback straight away, and anchors a MediaController to the
 * current activity's window. The controller drives playback through the IMediaPlayerControl
 * members, which forward to a wrapped MediaPlayer.
 */
using System;
using System.Threading.Tasks;
using Android.Media;
using Android.Widget;
using SelmeLor.Dependencies;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Plugin.CurrentActivity.CrossCurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(SelmeLor.Droid.Dependencies.AndroidAudioPlayerView))]

namespace SelmeLor.Droid.Dependencies
{
	public class AndroidAudioPlayerView : IAudioPlayerView
	{
		/// <summary>
		/// These fields are static, so a call to Show from any instance replaces whatever is
		/// playing, and the old player is released before the new one is made.
		/// </summary>
		private static AudioPlayerControl _playerControl;
		private static MediaController _audioControl;

		public Task Show(string audioFileName)
		{
			if (_audioControl != null)
			{
				_audioControl.Hide();
				_audioControl = null;
			}
			
			if (_playerControl != null)
			{
				_playerControl.ReleaseResources();
				_playerControl = null;
			}

			_playerControl = new AudioPlayerControl(audioFileName);

			_audioControl = new MediaController(Current.Activity);
			_audioControl.SetMediaPlayer(_playerControl);
			_audioControl.SetAnchorView(Current.Activity.Window.DecorView);
			// A timeout of 0 keeps the controller visible until it is hidden.
			_audioControl.Show(0);

			return Task.CompletedTask;
		}

		private class AudioPlayerControl : Java.Lang.Object, MediaController.IMediaPlayerControl
		{
			public AudioPlayerControl(string audioFile)
			{
				_player = new MediaPlayer();
				_player.SetDataSource(audioFile);
				// Prepare is synchronous, so the constructor blocks until the file is ready to
				// play.
				_player.Prepare();
				_player.Start();
			}

			#region Implementation of IMediaPlayerControl
			public bool CanPause()
			{
				// Pausing is offered only while audio is playing.
				return IsPlaying;
			}

			public bool CanSeekBackward()
			{
				return true;
			}

			public bool CanSeekForward()
			{
				return true;
			}

			public void Pause()
			{
				_player.Pause();
			}

			public void SeekTo(int pos)
			{
				_player.SeekTo(pos);
			}

			public void Start()
			{
				_player.Start();
			}

			
			public int AudioSessionId => 1;
			public int BufferPercentage => 0;
			public int CurrentPosition => _player.CurrentPosition;
			public int Duration => _player.Duration;
			public bool IsPlaying => _player.IsPlaying;
			#endregion

			private MediaPlayer _player;

			public void ReleaseResources()
			{
				// Once released the player is null, so a second call from Show or Dispose does
				// nothing.
				if (_player == null)
				{
					return;
				}
				
				if (IsPlaying)
				{
					_player.Stop();	
				}
				
				_player.Release();
				_player = null;
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
				ReleaseResources();
			}
		}
	}
}
