using System;
using UnityEngine.UI;

/// <summary>
/// Shows a short notification (such as a move in a game that is not on screen) for a few
/// seconds; a newer one replaces it. Pressing it hides it and runs its action, if it has one.
/// </summary>
public class NotificationsManager : zfMonoBehaviourSingleton<NotificationsManager>
{
    public Text NotificationText;
    public Button NotificationButton;
    public float ShowDuration = 3f;

    private int shown;

    public void NewNotification(string text, Action onClick)
    {
        int call = ++shown;
        NotificationText.text = text;
        NotificationButton.onClick.RemoveAllListeners();
        NotificationButton.onClick.AddListener(() =>
        {
            shown++;
            gameObject.SetActive(false);
            if (onClick != null)
            {
                onClick();
            }
        });
        gameObject.SetActive(true);
        Run.After(ShowDuration, () =>
        {
            if (call == shown)
            {
                gameObject.SetActive(false);
            }
        });
    }
}
