namespace Assets._GarvoVoSharedScripts.IAP
{
    /// <summary>
    /// A product of the platform store: its sku and whether the user holds a receipt for it.
    /// </summary>
    public class IAPProduct
    {
        public IAPProduct(string sku, bool hasReceipt)
        {
            Sku = sku;
            HasReceipt = hasReceipt;
        }

        public string Sku { get; private set; }

        public bool HasReceipt { get; private set; }
    }
}
