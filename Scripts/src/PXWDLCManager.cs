/*
 * Fills the DLC screen and applies skin textures to four shared materials. GetOnlineDLC asks the
 * store for products, refreshes the selected skin from the game hub, then calls ShowDLC; if the
 * store request fails, it falls back to GetOfflineDLC, which lists the products held on the
 * device. The selected skin's SKU is kept in PlayerPrefs under "iap_selectedskin", and every
 * method here reads or writes that key. SetDLCSettings and SetSkins build texture keys by adding
 * ".1" to a SKU for the background and ".2" for the patches, and hand each downloaded texture to
 * one of the Change methods.
 */
using Assets._GarvoVoLibs.Net;
using Assets._GarvoVoLibs.Net.Base;
using Assets._GarvoVoSharedScripts.IAP;
using I2.Loc;
using garvoVo.BaseLogic;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DLCManager, sets the DLC Screen
/// </summary>
public class PXWDLCManager : DLCManagerBase<garvoVo.Logic.PXW.Model.PXWGame, garvoVo.Logic.PXW.Model.PXWPlayer, garvoVo.Logic.PXW.Model.PXWStatistics>
{
    /// <summary>
    /// Copy of the selected SKU, read again from PlayerPrefs in GetOfflineDLC and ShowDLC and
    /// passed to every entry that ShowDLC builds.
    /// </summary>
    private string currentIAP;

    [SerializeField]
    private Material changableBackgroundMatOpaque;
    [SerializeField]
    private Material changableBackgroundMatFade;
    [SerializeField]
    private Material changablePatchesMat1;
    [SerializeField]
    private Material changablePatchesMat2;

    public override void GetOnlineDLC()
    {
        // Online mode shows the restore button and hides the go-online button. GetOfflineDLC does
        // the reverse.
        restoreButton.gameObject.SetActive(true);
        goOnlineButton.gameObject.SetActive(false);

        _GarvoVoLibs.Db.Log("Getting DLCs");

        // Old entries are removed before the wait screen opens, so a second call does not stack a
        // second list under Content.
        ClearContent();

        // WAIT SCREEN !!
        LoadingBlockerManager.Instance.ShowBlock(
            ScriptLocalization.Get("Loading"),
            ScriptLocalization.Get("Cancel"),
            () =>
            {
                MenuScreenManagerBase<garvoVo.Logic.PXW.Model.PXWGame, garvoVo.Logic.PXW.Model.PXWPlayer, garvoVo.Logic.PXW.Model.PXWStatistics>.Instance.PlayClicked();
            },
            5f
        );

        // The skin request runs only after the product list arrives. Its Always step shows the
        // list even if the hub request fails, and in that case the PlayerPrefs value from before
        // is used.
        IAPStore.Instance.AvailableProducts().Done(result =>
        {
            // request current skin from hub, cause before release version setting may be not reliable
            MessageManager.GameHub.GetGameSetting(new StringSignal("iap_selectedskin")).Done(signal =>
            {
                // The hub value replaces the local one before ShowDLC reads it, so the list marks
                // the skin that the server holds.
                PlayerPrefs.SetString("iap_selectedskin", signal.String);
            }).Always(()=> 
            {
                // STOP WAIT SCREEN !!
                LoadingBlockerManager.Instance.HideBlock();
                ShowDLC(result);
            });

         
            
        }).Fail(() =>
        {
            _GarvoVoLibs.Db.Log("Online DLC Failed");
            // If the store request fails, the list is built from the device's own products
            // instead, and the go-online button comes back.
            GetOfflineDLC();
        });
    }

    public override void SetDLCSettings()
    {
        var skuPrefix = "com.ixmetia.pxw.default";

        // The default SKU's textures are requested first, so if a request for the selected skin
        // never reaches Done, the default texture stays on that material.
        IAPDownloadManager.Instance.GetIAP(skuPrefix + ".1").Done(d =>
        {
            ChangeBackgroundMats(d);
        });
        IAPDownloadManager.Instance.GetIAP(skuPrefix + ".2").Done(d =>
        {
            ChangePatchesMat1(d);
        });
        IAPDownloadManager.Instance.GetIAP(skuPrefix + ".2").Done(d =>
        {
            ChangePatchesMat2(d);
        });

        // If nothing has been stored yet, the default SKU is used, so the second group of requests
        // loads the default textures again.
        var currentSku = PlayerPrefs.GetString("iap_selectedskin", skuPrefix);

        IAPDownloadManager.Instance.GetIAP(currentSku + ".1").Done(d =>
        {
            ChangeBackgroundMats(d);
        });
        IAPDownloadManager.Instance.GetIAP(currentSku + ".2").Done(d =>
        {
            ChangePatchesMat1(d);
        });
        IAPDownloadManager.Instance.GetIAP(currentSku + ".2").Done(d =>
        {
            ChangePatchesMat2(d);
        });
    }

    public override void GetOfflineDLC()
    {
        restoreButton.gameObject.SetActive(false);
        goOnlineButton.gameObject.SetActive(true);

        ClearContent();
     
        currentIAP = PlayerPrefs.GetString("iap_selectedskin", "com.ixmetia.pxw.default");

        // START WAIT SCREEN !!
        LoadingBlockerManager.Instance.ShowBlock(
           ScriptLocalization.Get("Loading"),
         ScriptLocalization.Get("Cancel"),
          () =>
          {
              MenuScreenManagerBase<garvoVo.Logic.PXW.Model.PXWGame, garvoVo.Logic.PXW.Model.PXWPlayer, garvoVo.Logic.PXW.Model.PXWStatistics>.Instance.PlayClicked();
          },
           5f
       );

        IAPStore.Instance.MyOfflineIAPS().Done(ShowDLC);

    }

    public void SetCurrentDLC(string sku)
    {
        // This only stores the choice. Textures change on the next SetDLCSettings or SetSkins
        // call.
        PlayerPrefs.SetString("iap_selectedskin", sku);
    }

    public override void ShowDLC(IAPProductListResult products)
    {
        currentIAP = PlayerPrefs.GetString("iap_selectedskin", "com.ixmetia.pxw.default");

        _GarvoVoLibs.Db.Log(" void Init()   Done");

        if (products.FreeProducts == null)
        {
            _GarvoVoLibs.Db.Log("Freeproducts is null!");
        }

        // A null FreeProducts is logged and treated as an empty list, so only AllProducts gets
        // entries. Free products are always listed before the others.
        foreach (var freeProduct in products.FreeProducts ?? Enumerable.Empty<IAPProduct>())
        {
            var newDLCObj = (GameObject)Instantiate(DLCPrefab.gameObject);
            newDLCObj.GetComponent<DLCBase>().Init(freeProduct, currentIAP);
            newDLCObj.transform.SetParent(Content);
            // SetParent keeps the world position by default, so position and scale are reset to
            // place the entry in the layout of Content.
            newDLCObj.transform.localPosition = new Vector3();
            newDLCObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        foreach (var product in products.AllProducts)
        {
            var newDLCObj = (GameObject)Instantiate(DLCPrefab.gameObject);
            newDLCObj.GetComponent<DLCBase>().Init(product, currentIAP);
            newDLCObj.transform.SetParent(Content);
            newDLCObj.transform.localPosition = new Vector3();
            newDLCObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // STOP WAIT SCREEN !!
        LoadingBlockerManager.Instance.HideBlock();
    }

    /// <summary>
    /// Both background materials get the same texture, so the opaque and fade variants always
    /// match.
    /// </summary>
    public void ChangeBackgroundMats(Texture2D newtex)
    {
        // These are serialized material assets, so every renderer that uses them changes at once.
        changableBackgroundMatOpaque.mainTexture = newtex;
        changableBackgroundMatFade.mainTexture = newtex;
    }

    public void ChangePatchesMat1(Texture2D newtex)
    {
        changablePatchesMat1.mainTexture = newtex;
    }

    public void ChangePatchesMat2(Texture2D newtex)
    {
        changablePatchesMat2.mainTexture = newtex;
    }

    /// <summary>
    /// Sets the two players' patch textures, one on each patch material. With keepbaground true,
    /// the background uses the stored selection and not ownSkin. Example: ownSkin "" and otherSkin
    /// "x" give mat 1 from the default ".2" texture and mat 2 from "x.2".
    /// </summary>
    public void SetSkins(string ownSkin, string otherSkin, bool keepbaground)
    {
        string background;

        if (keepbaground)
        {
            background = PlayerPrefs.GetString("iap_selectedskin", "com.ixmetia.pxw.default");
        }
        else
        {
            background = ownSkin;
        }

        var skuPrefix = "com.ixmetia.pxw.default";

        IAPDownloadManager.Instance.GetIAP(skuPrefix + ".1").Done(d =>
        {
            ChangeBackgroundMats(d);
        });
        IAPDownloadManager.Instance.GetIAP(skuPrefix + ".2").Done(d =>
        {
            ChangePatchesMat1(d);
        });
        IAPDownloadManager.Instance.GetIAP(skuPrefix + ".2").Done(d =>
        {
            ChangePatchesMat2(d);
        });

        if (string.IsNullOrEmpty(ownSkin))
        {
            ownSkin = skuPrefix;
        }
        if (string.IsNullOrEmpty(otherSkin))
        {
           otherSkin = skuPrefix;
        }
        // background is taken before the fallbacks above, so an empty one falls back here.
        if (string.IsNullOrEmpty(background))
        {
            background = skuPrefix;
        }

        IAPDownloadManager.Instance.GetIAP(background + ".1").Done(d =>
        {
            ChangeBackgroundMats(d);
        });
        IAPDownloadManager.Instance.GetIAP(ownSkin + ".2").Done(d =>
        {
            ChangePatchesMat1(d);
        });
        IAPDownloadManager.Instance.GetIAP(otherSkin + ".2").Done(d =>
        {
            ChangePatchesMat2(d);
        });
    }
}
