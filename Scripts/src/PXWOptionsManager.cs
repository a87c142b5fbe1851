/*
 * Options screen with a speed setting and a classic-or-positive scoring choice, both stored in
 * PlayerPrefs. The two toggles show one boolean and its opposite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates tabBar, with settings, help and about pages.
/// </summary>
public class PXWOptionsManager : OptionsManager
{
	public Toggle ClassicToggle;
	public Toggle PositiveToggle;

	protected override int speedSlider
	{
		// Defaults to 1 when it has never been stored.
		get { return PlayerPrefs.GetInt("SpeedSlider", 1); }
		set { PlayerPrefs.SetInt("SpeedSlider", value); }
	}

	public bool ClassicScoreSetting
	{
		get
		{
			// Stored as 1 or 0. A missing key counts as classic.
			return PlayerPrefs.GetInt("ClassicScoreSetting", 1) == 1;
		}
		set
		{
			var valueint = (value) ? 1 : 0;

			PlayerPrefs.SetInt("ClassicScoreSetting", valueint);
		}
	}

	public override void Init()
	{
		if (initialized)
		{
			return;
		}
		// The toggles are set while initialized is still false, so the handlers below ignore the
		// change events this causes.
		ClassicToggle.isOn = ClassicScoreSetting;
		PositiveToggle.isOn = !ClassicScoreSetting;

		base.Init();
	}

	public void ToggleClassic(bool value)
	{
		// Events that switch a toggle off are ignored. Only the toggle switching on writes.
		// Example: turning Positive on calls TogglePositive(true), which stores 0.
		if (!value)
		{
			return;
		}
		if (!initialized)
		{
			return;
		}
		ClassicScoreSetting = value;
	}

	public void TogglePositive(bool value)
	{
		if (!value)
		{
			return;
		}
		if (!initialized)
		{
			return;
		}
		ClassicScoreSetting = !value;
	}
}
