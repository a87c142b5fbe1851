using UnityEngine.UI;

/// <summary>
/// The options page and the animation speed: the player's speed setting (speedSlider, shown on
/// SpeedSlider), which the game may override for a while with SetSpeed (a negative speed returns
/// to the setting).
/// </summary>
public class OptionsManager : zfMonoBehaviourSingleton<OptionsManager>
{
    public Slider SpeedSlider;

    protected bool initialized;

    private int speed = -1;

    protected virtual int speedSlider { get; set; }

    /// <summary>
    /// 1 at speed 0, half as fast again for each step above.
    /// </summary>
    public float CurrentAnimationSpeedMultiplier
    {
        get { return 1f + 0.5f * (speed < 0 ? speedSlider : speed); }
    }

    /// <summary>
    /// Sets the page up from the settings; changes before that are ignored.
    /// </summary>
    public virtual void Init()
    {
        SpeedSlider.value = speedSlider;
        initialized = true;
    }

    public void SetSpeed(int speed)
    {
        this.speed = speed;
    }

    /// <summary>
    /// The speed slider moved.
    /// </summary>
    public void SpeedSliderChanged(float value)
    {
        if (!initialized)
        {
            return;
        }
        speedSlider = (int)value;
    }
}
