// Stand-in for the platform's in-app purchase store (namespace Store), which the maker's IAPStore
// and the game server ask. It lists the products it is given, by sku (else those in store.txt in the
// data folder, one a line), and answers every one of them unpaid (no receipt). Only
// MarkBoughtForTest, which tests call, can mark a sku bought.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Store
{
    public static class PlatformStore
    {
        private static readonly object gate = new object();
        private static List<string> skus;
        private static readonly HashSet<string> bought = new HashSet<string>();

        /// <summary>Sets the skus the store lists (the app's products as the store knows them).</summary>
        public static void SetProducts(IEnumerable<string> productSkus)
        {
            lock (gate)
            {
                skus = productSkus.Distinct().ToList();
            }
        }

        /// <summary>The given skus, else those in store.txt when the store is first asked (none without it).</summary>
        private static List<string> Skus
        {
            get
            {
                if (skus == null)
                {
                    string file = Path.Combine(UnityEngine.Application.persistentDataPath, "store.txt");
                    skus = File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Trim()).Where(line => line != "").Distinct().ToList() : new List<string>();
                }
                return skus;
            }
        }

        /// <summary>The listed products, in the order they were given.</summary>
        public static List<PlatformProduct> ListProducts()
        {
            lock (gate)
            {
                return Skus.Select(sku => new PlatformProduct(sku, bought.Contains(sku))).ToList();
            }
        }

        /// <summary>True only for a listed sku that a test marked bought.</summary>
        public static bool HasReceipt(string sku)
        {
            lock (gate)
            {
                return Skus.Contains(sku) && bought.Contains(sku);
            }
        }

        /// <summary>
        /// Test only: marks the sku bought, so the store answers it with a receipt from now on.
        /// No other code may call this.
        /// </summary>
        public static void MarkBoughtForTest(string sku)
        {
            lock (gate)
            {
                bought.Add(sku);
            }
        }
    }

    /// <summary>A product as the store lists it: its sku and whether it has a receipt.</summary>
    public class PlatformProduct
    {
        public PlatformProduct(string sku, bool hasReceipt)
        {
            Sku = sku;
            HasReceipt = hasReceipt;
        }

        public string Sku { get; }

        public bool HasReceipt { get; }
    }
}
