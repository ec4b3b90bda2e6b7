using System;
using UIKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using Proxy.Diagnostics;

namespace Proxy.Mono.IOS.Master;

[Register ("PlaybackControlsView")]
public partial class PlaybackControlsView : UIView
	{
	#region Events

	/// <summary />
	public event EventHandler Play;

	/// <summary />
	public event EventHandler Pause;

	/// <summary />
	public event EventHandler<bool> PositionSliderDragBegin;

	/// <summary />
	public event EventHandler<double> PositionSliderDragEnd;

	/// <summary />
	public event EventHandler PositionSliderDragCancel;

	/// <summary />
	public event EventHandler<PlaybackSpeedEnum> PlaybackSpeedChanged;

	#endregion Events

	#region Enums

	/// <summary />
	public enum UIStateEnum
		{
		/// <summary />
		Idle = 0,

		/// <summary />
		PlayPending,

		/// <summary />
		PausePending,

		/// <summary />
		Playing,

		/// <summary />
		SliderDragging,

		/// <summary />
		Paused
		}

	#endregion

	#region Private Data Members

	/// <summary>
	/// The nib's initial look stays until UpdateState is first called.
	/// </summary>
	private UIStateEnum currentState = UIStateEnum.Idle;
	/// <summary>
	/// The state a slider drag returns to: always Playing or Paused.
	/// </summary>
	private UIStateEnum savedState = UIStateEnum.Idle;
	private double maxPosition = 1.0;
	/// <summary>
	/// Set by ValueChanged during a drag, and cleared on every touch end or cancel.
	/// </summary>
	private bool userIsChangingSlider = false;

	#endregion Private Data Members

	#region Public/Private Properties

	/// <summary>
	/// Gets the current state of the item.
	/// </summary>
	public UIStateEnum State
		{
		get { return(currentState); }
		}

	#endregion Public/Private Properties

	#region Constructors

	/// <summary />
	public PlaybackControlsView (NativeHandle Handle)
		: base (Handle)
		{
		}

	#endregion

	#region Public/Private Methods

	/// <summary>
	/// Retrieves an internal resource to initialize the contents of this form.
	/// </summary>
	public override void AwakeFromNib ()
		{
		// Setup the event properties.
		PlaybackControlButton.ValueChanged += (sender, e) => PlaybackControlChangeAction ((NSObject)sender);
		PlaybackSlider.TouchDown += (sender, e) => PlaybackSliderTouchDownAction ((NSObject)sender);
		PlaybackSlider.TouchCancel += (sender, e) => PlaybackSliderTouchCancelAction ((NSObject)sender);
		PlaybackSlider.TouchUpInside += (sender, e) => PlaybackSliderTouchUpInsideAction ((NSObject)sender);
		PlaybackSlider.TouchUpOutside += (sender, e) => PlaybackSliderTouchUpOutsideAction ((NSObject)sender);
		PlaybackSlider.ValueChanged += (sender, e) => PositionSliderChangedAction ((NSObject)sender);
		PlaybackSpeedButton.ValueChanged += (sender, e) => PlaybackSpeedChangedAction ((NSObject)sender);
		}

	/// <summary>
	/// Change the PositionSlider maximum positions.
	/// <param name="MaxPosition">Please enter the new maximum position.</param>
	/// </summary>
	public void SetMaxPosition (double MaxPosition)
		{
		// Save the updated maxPosition value.
		maxPosition = Math.Max (0.0, Math.Round (MaxPosition, 1));
		// Rounded to tenths, and negatives become 0. For example, 12.34 gives 12.3, and -2 gives
		// 0.
		PlaybackSlider.MaxValue = (float)maxPosition;
		}

	/// <summary>
	/// Change the current position.
	/// </summary>
	/// <param name="NewPosition">Specify the new position value in counts (seconds.tenths). (0..MaxPosition)</param>
	public void UpdatePosition (double NewPosition)
		{
		// Update the slider and display.
		double newPosition = Math.Round (NewPosition, 1);

		// UISlider clamps the value to its range. The text shows the rounded value as given.
		PlaybackSlider.SetValue ((float)newPosition, true);
		UpdateSliderText (newPosition);
		}

	/// <summary>
	/// Change the current state of the playback control.
	/// </summary>
	/// <param name="NewState">Specify the new state to be displayed and note that changing states will trigger
	/// events as required.</param>
	public void UpdateState (UIStateEnum NewState)
		{
		// Callers use this to leave PlayPending/PausePending once playback reports its state.
		UpdateState (NewState, false);
		}

	#endregion Public/Private Methods

	#region Private Properties

	#region Outlets

	/// <summary />
	[Outlet]
	private UISegmentedControl PlaybackControlButton { get; set; }

	/// <summary />
	[Outlet]
	private UISlider PlaybackSlider { get; set; }

	/// <summary />
	[Outlet]
	private UISegmentedControl PlaybackSpeedButton { get; set; }

	/// <summary />
	[Outlet]
	private UILabel PositionDisplay { get; set; }

	#endregion Outlets

	#region Actions

	/// <summary />
	[Action ("PlaybackControlChangeAction:")]
	private void PlaybackControlChangeAction (NSObject sender)
		{
		// Taps act only in Playing or Paused. In the pending states they are ignored until the
		// model confirms. The state turns pending before the event, so handlers already see it.
		switch (currentState)
			{
			case UIStateEnum.Playing:
				UpdateState (UIStateEnum.PausePending, true);
				NotifyPause ();
				break;

			case UIStateEnum.Paused:
				UpdateState (UIStateEnum.PlayPending, true);
				NotifyPlay ();
				break;
			}
		}

	/// <summary />
	[Action ("PlaybackSliderTouchCancelAction:")]
	private void PlaybackSliderTouchCancelAction (NSObject sender)
		{
		// Ignored unless a drag began from Playing or Paused. Otherwise it restores the pre-drag
		// state and reports a cancel.
		userIsChangingSlider = false;
		if (currentState != UIStateEnum.SliderDragging)
			return;
		UpdateState (savedState);

		// Notify our parent that the drag operation has been canceled.
		NotifyPositionSliderDragCancel ();
		}

	/// <summary />
	[Action ("PlaybackSliderTouchDownAction:")]
	private void PlaybackSliderTouchDownAction (NSObject sender)
		{
		// A drag starts only from Playing or Paused. WasPlaying tells the parent which one to
		// return to.
		switch (currentState)
			{
			case UIStateEnum.Playing:
				savedState = UIStateEnum.Playing;
				UpdateState (UIStateEnum.SliderDragging, true);
				NotifyPositionSliderDragBegin (true);
				break;

			case UIStateEnum.Paused:
				savedState = UIStateEnum.Paused;
				UpdateState (UIStateEnum.SliderDragging);
				NotifyPositionSliderDragBegin (false);
				break;
			}
		}

	/// <summary />
	[Action ("PlaybackSliderTouchUpInsideAction:")]
	private void PlaybackSliderTouchUpInsideAction (NSObject sender)
		{
		// Only a release inside the slider commits its value.
		userIsChangingSlider = false;
		if (currentState != UIStateEnum.SliderDragging)
			return;
		UpdateState (savedState);

		// Notify our parent that a new value has been chosen.
		NotifyPositionSliderDragEnd (PlaybackSlider.Value);
		}

	/// <summary />
	[Action ("PlaybackSliderTouchUpOutsideAction:")]
	private void PlaybackSliderTouchUpOutsideAction (NSObject sender)
		{
		// A release outside is reported as a cancel, not a new position.
		userIsChangingSlider = false;
		if (currentState != UIStateEnum.SliderDragging)
			return;
		UpdateState (savedState);

		// Notify our parent that the drag operation has been canceled.
		NotifyPositionSliderDragCancel ();
		}

	/// <summary />
	[Action ("PlaybackSpeedChangedAction:")]
	private void PlaybackSpeedChangedAction (NSObject sender)
		{
		// The segment index is cast to PlaybackSpeedEnum, so segment order must match the enum
		// values.
		NotifyPlaybackSpeedChanged ((PlaybackSpeedEnum)PlaybackSpeedButton.SelectedSegment);
		}

	/// <summary />
	[Action ("PositionSliderChangedAction:")]
	private void PositionSliderChangedAction (NSObject sender)
		{
		// UIEvent argument is either DragInside or <none>
		// Apple note: When the user releases the slider ValueChanged arrives late, after TouchUpInside or TouchUpOutside.
		if (!userIsChangingSlider)
			{
			userIsChangingSlider = true;
			}

		// Check for updates to the visible text.
		double newActualValue = Math.Round (PlaybackSlider.Value, 1);

		if (!(newActualValue == Math.Round (PlaybackSlider.Value, 1)))
			{
			// The user has updated things again.
			return;
			}

		// During a drag the label follows the thumb in tenths.
		UpdateSliderText (newActualValue);
		}

	#endregion Actions

	#endregion Private Properties

	#region Public/Private Methods

	/// <summary>
	/// Update the current state variable, and all required visuals.
	/// </summary>
	/// <param name="NewState">Specify the new state.</param>
	/// <param name="Internal">Specify whether the request is strictly internal. Do not send events when true.</param>
	private void UpdateState (UIStateEnum NewState, bool Internal)
		{
		// currentState is assigned before the switch. So the pending states and the default case
		// store the new state while leaving the controls as they were.
		switch (currentState = NewState)
			{
			case UIStateEnum.Idle:
				// SetEnabled(false, 0) disables only segment 0, not the whole control.
				PlaybackControlButton.SetEnabled (false, 0);
				PlaybackControlButton.SelectedSegment = 0;
				PlaybackSlider.Enabled = false;
				PlaybackSlider.Value = 0.0f;
				PlaybackSpeedButton.Enabled = false;
				PlaybackSpeedButton.SelectedSegment = (int)PlaybackSpeedEnum.Play1x;
				break;

			case UIStateEnum.PlayPending:
				// Waiting for a ModelUpdate to know we are playing.
				break;

			case UIStateEnum.PausePending:
				// Waiting for a ModelUpdate to know we are paused.
				break;

			case UIStateEnum.Playing:
				PlaybackControlButton.SetEnabled (true, 0);
				PlaybackControlButton.SelectedSegment = 0;
				PlaybackSlider.Enabled = true;
				PlaybackSpeedButton.Enabled = true;
				// Entering Playing, Paused, Idle or SliderDragging resets the speed selection to
				// 1x.
				PlaybackSpeedButton.SelectedSegment = (int)PlaybackSpeedEnum.Play1x;
				break;

			case UIStateEnum.SliderDragging:
				PlaybackControlButton.SetEnabled (false, 0);
				PlaybackControlButton.SelectedSegment = 0;
				PlaybackSlider.Enabled = true;
				PlaybackSpeedButton.Enabled = false;
				PlaybackSpeedButton.SelectedSegment = (int)PlaybackSpeedEnum.Play1x;
				break;

			case UIStateEnum.Paused:
				PlaybackControlButton.SetEnabled (true, 0);
				// Segment 1 is selected only in Paused, and segment 0 otherwise.
				PlaybackControlButton.SelectedSegment = 1;
				PlaybackSlider.Enabled = true;
				PlaybackSpeedButton.Enabled = true;
				PlaybackSpeedButton.SelectedSegment = (int)PlaybackSpeedEnum.Play1x;
				break;

			default:
				AppOutput.WriteLine("PlaybackControlsView.UpdateState: Internal logic error.");
				break;
			}
		}

	/// <summary>
	/// Trigger the Play event.
	/// </summary>
	private void NotifyPlay ()
		{
		// The handler is copied first, so an unsubscribe between the check and the call cannot
		// leave it null.
		EventHandler temp = Play;

		if ( null != temp )
			{
			temp (this, EventArgs.Empty);
			}
		}

	/// <summary>
	/// Trigger the Pause event.
	/// </summary>
	private void NotifyPause ()
		{
		EventHandler temp = Pause;

		if ( null != temp )
			{
			temp (this, EventArgs.Empty);
			}
		}

	/// <summary>
	/// Trigger the NotifyPositionSliderDragBegin event.
	/// </summary>
	/// <param name="WasPlaying">Specify whether the playback state was Play or Paused just prior to the start
	/// of the drag operation.</param>
	private void NotifyPositionSliderDragBegin (bool WasPlaying)
		{
		EventHandler<bool> temp = PositionSliderDragBegin;

		if ( null != temp )
			{
			temp (this, WasPlaying);
			}
		}

	/// <summary>
	/// Trigger the NotifyPositionSliderDragEnd event.
	/// </summary>
	/// <param name="NewPosition">Specify the new position selected by dragging operation.</param>
	private void NotifyPositionSliderDragEnd (double NewPosition)
		{
		EventHandler<double> temp = PositionSliderDragEnd;

		if ( null != temp )
			{
			temp (this, NewPosition);
			}
		}

	/// <summary>
	/// Trigger the NotifyPositionSliderDragCancel event.
	/// </summary>
	private void NotifyPositionSliderDragCancel ()
		{
		EventHandler temp = PositionSliderDragCancel;

		if ( null != temp )
			{
			temp (this, EventArgs.Empty);
			}
		}

	/// <summary>
	/// Trigger the PlaybackSpeedChanged event.
	/// </summary>
	/// <param name="NewSpeed">Specify the new playback speed.</param>
	private void NotifyPlaybackSpeedChanged (PlaybackSpeedEnum NewSpeed)
		{
		EventHandler<PlaybackSpeedEnum> temp = PlaybackSpeedChanged;

		if ( null != temp )
			{
			temp (this, NewSpeed);
			}
		}

	/// <summary>
	/// Release any outlet references held from the Interface Builder file.
	/// </summary>
	private void ReleaseDesignerOutlets ()
		{
		// Each outlet may already be null, so the ?. calls make repeated release harmless.
		PlaybackControlButton?.Dispose ();
		PlaybackControlButton = null;

		PlaybackSlider?.Dispose ();
		PlaybackSlider = null;

		PlaybackSpeedButton?.Dispose ();
		PlaybackSpeedButton = null;

		PositionDisplay?.Dispose ();
		PositionDisplay = null;
		}

	#endregion Public/Private Methods
	}
