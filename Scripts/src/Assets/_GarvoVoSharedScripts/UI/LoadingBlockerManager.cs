using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel over the whole screen that blocks input while something loads. Its content (the
/// message, an optional button and the spinner) appears only after the given delay, so that a
/// short wait does not flash it; HideBlock takes it away, also before the content appeared.
/// </summary>
public class LoadingBlockerManager : zfMonoBehaviourSingleton<LoadingBlockerManager>
{
    public GameObject Content;
    public Text MessageText;
    public Button Button;
    public Text ButtonText;
    public GameObject Spinner;

    private int shown;

    public void ShowBlock(string message, string buttonText = null, Action onButton = null, float delay = 0.5f, bool showSpinner = true)
    {
        int call = ++shown;
        gameObject.SetActive(true);
        MessageText.text = message;
        Button.onClick.RemoveAllListeners();
        Button.gameObject.SetActive(onButton != null);
        if (onButton != null)
        {
            ButtonText.text = buttonText;
            Button.onClick.AddListener(() => onButton());
        }
        Spinner.SetActive(showSpinner);
        Content.SetActive(delay <= 0f);
        if (delay > 0f)
        {
            Run.After(delay, () =>
            {
                if (call == shown)
                {
                    Content.SetActive(true);
                }
            });
        }
    }

    public void HideBlock()
    {
        shown++;
        gameObject.SetActive(false);
    }
}
