namespace Proxy.Mono.IOS.Master;

public partial class PlaybackControlsView
	{
	/// <summary>Whether playback is paused.</summary>
	public bool PlaybackPaused { get; set; }

	/// <summary>Whether the controls are shown over the screen.</summary>
	public bool IsActive { get; private set; }

	/// <summary>Shows or hides the controls.</summary>
	public void AnimateToPosition (bool Active)
		{
		IsActive = Active;
		Hidden = !Active;
		}

	/// <summary>Whether the host's pointer is over the controls (at the bottom of the host's screen).</summary>
	public bool IfOverlapSliderMenu (double X, double Y, double Width, double Height)
		{
		// The share of the superview's height the controls cover. For example, 60 of 600 gives
		// 0.1, so on a 1080-tall host screen Y ≥ 972 overlaps. With no superview or zero height,
		// only Y ≥ Height does.
		double fraction = Superview == null || Superview.Frame.Height == 0 ? 0 : Frame.Height / Superview.Frame.Height;
		return Y >= Height * (1 - fraction);
		}

	/// <summary>Hides the controls.</summary>
	public void HideMenuBar ()
		{
		Hidden = true;
		}

	/// <summary>Shows the controls again where they were active.</summary>
	public void TryToShowMenuBar (double X, double Y)
		{
		// Shows the controls only if they were active, so a hide here does not override an
		// AnimateToPosition(false).
		Hidden = !IsActive;
		}

	/// <summary>Shows the position as minutes and seconds, from an hour on with the hours before them.</summary>
	private void UpdateSliderText (double Position)
		{
		// For example, 75.3 gives "1:15.3", and 3725.5 gives "1:02:05.5".
		PositionDisplay.Text = System.TimeSpan.FromSeconds (Position).ToString (Position >= 3600 ? @"h\:mm\:ss\.f" : @"m\:ss\.f");
		}
	}
