using UnityEngine;
using UnityEngine.UI;

namespace Assets._GarvoVoSharedScripts.IAP
{
    /// <summary>
    /// The DLC screen: lists the products (from the store and the server when online, else those
    /// held on this device) as entries made from DLCPrefab under Content, and applies the
    /// selected one's settings when the scene starts. The go-online and restore buttons list the
    /// products again from the store and the server.
    /// </summary>
    public abstract class DLCManagerBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<DLCManagerBase<TGame, TPlayer, TStatistics>>
    {
        public Transform Content;
        public DLCBase DLCPrefab;
        public Button goOnlineButton;
        public Button restoreButton;

        private void Start()
        {
            goOnlineButton.onClick.AddListener(GetOnlineDLC);
            restoreButton.onClick.AddListener(GetOnlineDLC);
            SetDLCSettings();
        }

        /// <summary>
        /// Fills the screen's list.
        /// </summary>
        public void Init()
        {
            if (SRManager.Instance.IsOnline)
            {
                GetOnlineDLC();
            }
            else
            {
                GetOfflineDLC();
            }
        }

        protected void ClearContent()
        {
            foreach (Transform entry in Content)
            {
                Destroy(entry.gameObject);
            }
        }

        public abstract void GetOfflineDLC();

        public abstract void GetOnlineDLC();

        public abstract void SetDLCSettings();

        public abstract void ShowDLC(IAPProductListResult products);
    }
}
