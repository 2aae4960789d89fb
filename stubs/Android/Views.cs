// Stand-in for Mono.Android's Android.Views and Android.Widget, and for Xamarin.Android.Support's
// NestedScrollView (Android.Support.V4.Widget) and NotificationCompat (Android.Support.V4.App).
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Views
{
	public enum FeedbackConstants
	{
		LongPress = 0,
		VirtualKey = 1,
		KeyboardTap = 3
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		private MotionEvent(MotionEventActions action)
		{
			Action = action;
		}

		public MotionEventActions Action { get; }

		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
		{
			// Only the action is kept; the times, coordinates and meta state are ignored, unlike
			// Android.
			return new MotionEvent(action);
		}
	}

	public class View : Java.Lang.Object
	{
		private Handler _handler;

		public View()
		{
		}

		public View(Context context)
		{
			Context = context;
		}

		public Context Context { get; }
		/// <summary>
		/// Android returns null while the view is not attached to a window; this stub always
		/// creates a handler.
		/// </summary>
		public Handler Handler => _handler ??= new Handler(HandleMessage);
		public bool HapticFeedbackEnabled { get; set; }
		/// <summary>The feedback the view performed, in order.</summary>
		public IList<FeedbackConstants> PerformedFeedback { get; } = new List<FeedbackConstants>();

		/// <summary>As on Android, nothing is felt while haptic feedback is off for the view.</summary>
		public bool PerformHapticFeedback(FeedbackConstants feedbackConstant)
		{
			if (!HapticFeedbackEnabled)
			{
				return false;
			}

			PerformedFeedback.Add(feedbackConstant);
			return true;
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

		internal virtual void HandleMessage(Message message)
		{
		}
	}

	public class ViewGroup : View
	{
		public ViewGroup()
		{
		}

		public ViewGroup(Context context) : base(context)
		{
		}

		public virtual bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return false;
		}
	}
}

namespace Android.Widget
{
	public class MediaController : ViewGroup
	{
		public MediaController(Context context) : base(context)
		{
		}

		public IMediaPlayerControl Player { get; private set; }
		public View Anchor { get; private set; }
		public bool IsShowing { get; private set; }
		/// <summary>The timeout of the last Show; 0 keeps it up until Hide.</summary>
		public int Timeout { get; private set; }

		public void SetMediaPlayer(IMediaPlayerControl player)
		{
			Player = player;
		}

		public void SetAnchorView(View view)
		{
			Anchor = view;
		}

		public void Show(int timeout)
		{
			Timeout = timeout;
			// No timer hides the controller after the timeout, as Android does; it stays showing
			// until Hide.
			IsShowing = true;

			if (!StandInDevice.Current.MediaControllers.Contains(this))
			{
				StandInDevice.Current.MediaControllers.Add(this);
			}
		}

		public void Hide()
		{
			IsShowing = false;
		}

		public interface IMediaPlayerControl
		{
			int AudioSessionId { get; }
			int BufferPercentage { get; }
			int CurrentPosition { get; }
			int Duration { get; }
			bool IsPlaying { get; }
			bool CanPause();
			bool CanSeekBackward();
			bool CanSeekForward();
			void Pause();
			void SeekTo(int pos);
			void Start();
		}
	}
}

namespace Android.Support.V4.Widget
{
	public class NestedScrollView : ViewGroup
	{
		public NestedScrollView()
		{
		}

		public NestedScrollView(Context context) : base(context)
		{
		}

		/// <summary>A scroll view takes over a gesture once it turns into a drag.</summary>
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			// Any Move intercepts, however short and whether or not the content can scroll, where
			// Android waits for the touch slop.
			return ev.Action == MotionEventActions.Move;
		}

		/// <summary>A scroll view consumes the touches that reach it, to scroll by them.</summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			return true;
		}
	}
}

namespace Android.Support.V4.App
{
	public static class NotificationCompat
	{
		public sealed class Builder : Java.Lang.Object
		{
			private readonly Notification _notification;

			public Builder(Context context, string channelId)
			{
				_notification = new Notification { ChannelId = channelId, ShowWhen = true };
			}

			public Builder SetContentTitle(string title)
			{
				_notification.Title = title;
				return this;
			}

			public Builder SetContentText(string text)
			{
				_notification.Text = text;
				return this;
			}

			public Builder SetSmallIcon(int icon)
			{
				_notification.Icon = icon;
				return this;
			}

			public Builder SetAutoCancel(bool autoCancel)
			{
				_notification.AutoCancel = autoCancel;
				return this;
			}

			public Builder SetShowWhen(bool show)
			{
				_notification.ShowWhen = show;
				return this;
			}

			public Builder SetContentIntent(PendingIntent intent)
			{
				_notification.ContentIntent = intent;
				return this;
			}

			public Notification Build()
			{
				// Every Build returns the same Notification, so later setters change it, where
				// Android builds a new notification each time.
				return _notification;
			}
		}
	}
}
