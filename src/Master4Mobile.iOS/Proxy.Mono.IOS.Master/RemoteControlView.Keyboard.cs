using Foundation;
using UIKit;

namespace Proxy.Mono.IOS.Master
{
    public partial class RemoteControlView
    {
        // The modifier keys held on a hardware keyboard.
        private UIKeyModifierFlags hardwareKeyboardModifiers;

        // The modifier keys of a hardware keyboard go to the host as they change.
        public override void PressesBegan(NSSet<UIPress> presses, UIPressesEvent evt)
        {
            // Stores the flags currently held, so SendModifierKeys sends the whole set, not just
            // the key that changed.
            hardwareKeyboardModifiers = evt.ModifierFlags;
            SendModifierKeys(false);
        }

        public override void PressesEnded(NSSet<UIPress> presses, UIPressesEvent evt)
        {
            hardwareKeyboardModifiers = evt.ModifierFlags;
            // Once no modifier is held, KeyUp is true and a zero mask releases everything.
            // Otherwise the remaining set is sent again.
            SendModifierKeys(evt.ModifierFlags == 0);
        }

        // The playback controls over the recording's screen (storyboard), whose events play, pause, seek and change the speed.
        [Outlet]
        public PlaybackControlsView PlaybackControls
        {
            get => playbackControls;
            set
            {
                // Every assignment subscribes these handlers to the new view, and value must be
                // non-null.
                playbackControls = value;
                playbackControls.Play += OnPlaybackControlsPlay;
                playbackControls.Pause += OnPlaybackControlsPause;
                playbackControls.PlaybackSpeedChanged += OnPlaybackControlsSpeedChanged;
                playbackControls.PositionSliderDragBegin += OnPlaybackControlsPositionSliderDragBegin;
                playbackControls.PositionSliderDragEnd += OnPlaybackControlsPositionSliderDragEnd;
                playbackControls.PositionSliderDragCancel += OnPlaybackControlsPositionSliderDragCancel;
            }
        }
    }
}
