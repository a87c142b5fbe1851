using System;
using UnityEngine.UI;

/// <summary>
/// Asks a yes/no question in a panel. The panel's yes and no buttons call Yes and No, which hide
/// it and run the action given for that answer.
/// </summary>
public class YesNoActionPanelManager : zfMonoBehaviourSingleton<YesNoActionPanelManager>
{
    public Text QuestionText;
    public Text YesText;
    public Text NoText;

    private Action yesAction;
    private Action noAction;

    /// <summary>
    /// The two labels name the buttons in the order given: the no button first ("Cancel", "OK"),
    /// or with noFirst false the yes button first ("Yes", "No").
    /// </summary>
    public void Init(string text, Action yesAction, Action noAction, string firstLabel, string secondLabel, bool noFirst = true)
    {
        this.yesAction = yesAction;
        this.noAction = noAction;
        QuestionText.text = text;
        YesText.text = noFirst ? secondLabel : firstLabel;
        NoText.text = noFirst ? firstLabel : secondLabel;
        gameObject.SetActive(true);
    }

    public void Yes()
    {
        gameObject.SetActive(false);
        yesAction();
    }

    public void No()
    {
        gameObject.SetActive(false);
        noAction();
    }
}
