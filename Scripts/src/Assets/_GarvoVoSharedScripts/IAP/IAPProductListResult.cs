using System.Collections.Generic;

namespace Assets._GarvoVoSharedScripts.IAP
{
    /// <summary>
    /// The store's answer: the products it sells and those that come free with the game.
    /// </summary>
    public class IAPProductListResult
    {
        public IAPProductListResult(List<IAPProduct> allProducts, List<IAPProduct> freeProducts)
        {
            AllProducts = allProducts;
            FreeProducts = freeProducts;
        }

        public List<IAPProduct> AllProducts { get; private set; }

        public List<IAPProduct> FreeProducts { get; private set; }
    }
}
