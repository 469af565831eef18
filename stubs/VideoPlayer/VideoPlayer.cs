// Stand-in for Octane's Xamarin video player (package not served here): decodes nothing, only keeps the
// player state (a source with AutoPlay plays, Pause pauses, no source is idle) and reports each change.
using System;
using Octane.Xam.VideoPlayer.Constants;
using Octane.Xam.VideoPlayer.Events;
using Octane.Xam.VideoPlayer.Media;
using Xamarin.Forms;

namespace Octane.Xam.VideoPlayer
{
    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
            nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null,
            propertyChanged: (b, o, n) => ((VideoPlayer)b).OnSourceChanged());
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(
            nameof(AutoPlay), typeof(bool), typeof(VideoPlayer), false,
            propertyChanged: (b, o, n) => ((VideoPlayer)b).OnAutoPlayChanged());
        public static readonly BindableProperty StateProperty = BindableProperty.Create(
            nameof(State), typeof(PlayerState), typeof(VideoPlayer), PlayerState.Idle, BindingMode.OneWayToSource);
        public static readonly BindableProperty VolumeProperty = BindableProperty.Create(
            nameof(Volume), typeof(int), typeof(VideoPlayer), 100, BindingMode.TwoWay,
            coerceValue: (b, v) => Math.Max(0, Math.Min(100, (int)v)));
        public static readonly BindableProperty DisplayControlsProperty = BindableProperty.Create(
            nameof(DisplayControls), typeof(bool), typeof(VideoPlayer), false);
        public static readonly BindableProperty FillModeProperty = BindableProperty.Create(
            nameof(FillMode), typeof(FillMode), typeof(VideoPlayer), FillMode.ResizeAspect);

        public event EventHandler<VideoPlayerStateChangedEventArgs> PlayerStateChanged;

        public VideoSource Source
        {
            get { return (VideoSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        /// <summary>Set by the player itself.</summary>
        public PlayerState State
        {
            get { return (PlayerState)GetValue(StateProperty); }
            private set { SetValue(StateProperty, value); }
        }

        public int Volume
        {
            get { return (int)GetValue(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }

        public bool DisplayControls
        {
            get { return (bool)GetValue(DisplayControlsProperty); }
            set { SetValue(DisplayControlsProperty, value); }
        }

        public FillMode FillMode
        {
            get { return (FillMode)GetValue(FillModeProperty); }
            set { SetValue(FillModeProperty, value); }
        }

        /// <summary>
        /// Pause only turns Playing into Paused; no media is held, so nothing actually stops, and
        /// with no Play method here a paused player plays again only when a new Source is set or
        /// AutoPlay turns true.
        /// </summary>
        public void Pause()
        {
            if (State == PlayerState.Playing)
                SetState(PlayerState.Paused);
        }

        private void OnSourceChanged()
        {
            if (Source == null)
                SetState(PlayerState.Idle);
            else
                SetState(AutoPlay ? PlayerState.Playing : PlayerState.Prepared);
        }

        private void OnAutoPlayChanged()
        {
            if (AutoPlay && Source != null)
                SetState(PlayerState.Playing);
        }

        /// <summary>
        /// State changes only through the source, AutoPlay and Pause paths, so Completed and Error
        /// are never reached here, unlike a real player whose playback can end or fail.
        /// </summary>
        private void SetState(PlayerState state)
        {
            if (State == state)
                return;
            State = state;
            PlayerStateChanged?.Invoke(this, new VideoPlayerStateChangedEventArgs(state));
        }
    }
}

namespace Octane.Xam.VideoPlayer.Constants
{
    public enum PlayerState
    {
        Idle,
        Prepared,
        Playing,
        Paused,
        Completed,
        Error
    }

    public enum FillMode
    {
        Resize,
        ResizeAspect,
        ResizeAspectFill
    }
}

namespace Octane.Xam.VideoPlayer.Events
{
    public class VideoPlayerStateChangedEventArgs : EventArgs
    {
        public VideoPlayerStateChangedEventArgs(PlayerState currentState)
        {
            CurrentState = currentState;
        }

        public PlayerState CurrentState { get; }
    }
}

namespace Octane.Xam.VideoPlayer.Media
{
    public class VideoSource
    {
        private VideoSource(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }

        public static VideoSource FromUri(string uri)
        {
            return new VideoSource(new Uri(uri));
        }

        public static VideoSource FromUri(Uri uri)
        {
            return new VideoSource(uri);
        }

        public override string ToString()
        {
            return Uri.OriginalString;
        }
    }
}
