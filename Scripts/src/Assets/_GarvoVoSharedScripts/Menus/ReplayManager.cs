using UnityEngine;

/// <summary>
/// The controls of a replay: play advances the replay a step every StepTime, pause stops it, step
/// advances it once.
/// </summary>
public class ReplayManager : zfMonoBehaviourSingleton<ReplayManager>
{
    public GameObject Controls;
    public float StepTime = 1f;

    private bool playing;
    private float nextStep;

    void Update()
    {
        if (playing && Time.time >= nextStep)
        {
            nextStep = Time.time + StepTime;
            MessageManager.Instance.InteractionAdvanceReplay();
        }
    }

    public void PlayClicked()
    {
        playing = true;
        nextStep = Time.time;
    }

    public void Pause()
    {
        playing = false;
    }

    public void StepClicked()
    {
        Pause();
        MessageManager.Instance.InteractionAdvanceReplay();
    }

    public void ControlsClicked()
    {
        ToggleControls(!Controls.activeSelf);
    }

    public void ToggleControls(bool visible)
    {
        Controls.SetActive(visible);
    }
}
