/*
 * Shows the tutorial menu entry, greyed out once the "Tutorial" preference is 1, and starts the
 * tutorial after switching to game music and the loading-screen transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMenuManager : zfMonoBehaviourSingleton<TutorialMenuManager>
{
    public Image TutorialImage;
    public void Init()
    {
        if (PlayerPrefs.GetInt("Tutorial", 0) == 1)
        {
            TutorialImage.color = new Color(0.5f ,0.5f ,0.5f);
        }

    }

    public void StartTutorial()
    {
        SoundManager.Instance.Stop("Theme");
        SoundManager.Instance.StartPlayingGameMusic();
        zfTransitionQueueManager.Instance.Play("ToLoadingScreen", () => {
            MessageManager.Instance.DisplayStartTutorial();
        });
    }
}
