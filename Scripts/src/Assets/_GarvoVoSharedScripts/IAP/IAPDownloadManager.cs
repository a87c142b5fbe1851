using System.Collections.Generic;
using Promises;
using UnityEngine;

namespace Assets._GarvoVoSharedScripts.IAP
{
    /// <summary>
    /// The textures of the products by sku (".1" background, ".2" patches), each made once and
    /// then kept. The client has no art for them, so each is a blank texture named by its sku.
    /// </summary>
    public class IAPDownloadManager : zfMonoBehaviourSingleton<IAPDownloadManager>
    {
        private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        public Promise<Texture2D> GetIAP(string sku)
        {
            Texture2D texture;
            if (!textures.TryGetValue(sku, out texture))
            {
                texture = new Texture2D(1, 1) { name = sku };
                textures[sku] = texture;
            }
            var downloaded = new Deferred<Texture2D>();
            downloaded.Resolve(texture);
            return downloaded.Promise();
        }
    }
}
