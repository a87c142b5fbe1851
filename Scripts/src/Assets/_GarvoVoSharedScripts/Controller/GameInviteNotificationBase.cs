using garvoVo.BaseLogic.garvoVoMessaging;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._GarvoVoSharedScripts.Controller
{
    /// <summary>
    /// An entry of the online games list for a game someone created for the user: it shows the
    /// notification and opens the game.
    /// </summary>
    public class GameInviteNotificationBase<TGame, TPlayer, TStatistics> : MonoBehaviour
    {
        public Text Message;
        public Button OpenButton;

        private NotifyCustomTwoPlayerGameCreated notification;

        void Awake()
        {
            OpenButton.onClick.AddListener(OpenClicked);
        }

        public void Init(NotifyCustomTwoPlayerGameCreated notification)
        {
            this.notification = notification;
            Message.text = notification.MessageAsText();
        }

        public void OpenClicked()
        {
            MessageManager.Instance.RequestChangeGame(notification.GameId);
        }
    }
}
