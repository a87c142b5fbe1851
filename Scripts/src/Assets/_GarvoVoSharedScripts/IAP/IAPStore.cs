using System.Collections.Generic;
using System.Linq;
using Promises;
using Store;

namespace Assets._GarvoVoSharedScripts.IAP
{
    /// <summary>
    /// Asks the platform store for the game's products and whether the user bought them. The
    /// products that come free with the game are a scene setting; they are listed apart from
    /// those the store sells.
    /// </summary>
    public class IAPStore : zfMonoBehaviourSingleton<IAPStore>
    {
        public string[] FreeSkus = new string[0];

        /// <summary>
        /// Every product the store lists.
        /// </summary>
        public Promise<IAPProductListResult> AvailableProducts()
        {
            return Answer(PlatformStore.ListProducts());
        }

        /// <summary>
        /// The products this device holds a receipt for, as the store knows them without the
        /// server.
        /// </summary>
        public Promise<IAPProductListResult> MyOfflineIAPS()
        {
            return Answer(PlatformStore.ListProducts().Where(product => product.HasReceipt));
        }

        private Promise<IAPProductListResult> Answer(IEnumerable<PlatformProduct> listed)
        {
            var sold = listed
                .Where(product => !FreeSkus.Contains(product.Sku))
                .Select(product => new IAPProduct(product.Sku, product.HasReceipt))
                .ToList();
            var free = FreeSkus
                .Select(sku => new IAPProduct(sku, PlatformStore.HasReceipt(sku)))
                .ToList();
            var answer = new Deferred<IAPProductListResult>();
            answer.Resolve(new IAPProductListResult(sold, free));
            return answer.Promise();
        }
    }
}
