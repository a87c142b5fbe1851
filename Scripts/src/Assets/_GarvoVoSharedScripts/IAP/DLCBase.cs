using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._GarvoVoSharedScripts.IAP
{
    /// <summary>
    /// One entry of the DLC screen: shows a product, marks it when it is the selected one, and
    /// its button activates it (what activating means is the game's).
    /// </summary>
    public abstract class DLCBase : MonoBehaviour
    {
        public Text NameText;
        public Button ActivateButton;
        public GameObject SelectedMark;

        protected IAPProduct product;

        /// <summary>
        /// The entry's GameObject is named by the product's sku.
        /// </summary>
        public void Init(IAPProduct product, string currentSku)
        {
            this.product = product;
            gameObject.name = product.Sku;
            NameText.text = ScriptLocalization.Get(product.Sku);
            SelectedMark.SetActive(product.Sku == currentSku);
            ActivateButton.onClick.AddListener(ActivateAction);
        }

        protected abstract void ActivateAction();
    }
}
