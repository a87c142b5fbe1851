/*
 * Activates a purchased skin once the store's product list has loaded, with a loading blocker
 * shown while it works. Online, the server is asked to enable it by storing the sku as
 * "iap_selectedskin". Offline, the skin is applied only if the product has a receipt. After a
 * successful activation, the DLC manager is reinitialized and two textures named after the sku are
 * loaded into the materials.
 */
using _GarvoVoLibs;
using Assets._GarvoVoSharedScripts.IAP;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.IAP;
using garvoVo.Logic.PXW.Model;
using I2.Loc;
using UnityEngine;


public class PXWDLC : DLCBase
{
    #region implemented abstract members of DLCBase

    protected override void ActivateAction()
    {
        LoadingBlockerManager._.ShowBlock(ScriptLocalization.Get("Activate DLC"));
        Db.Log("ActivateAtcion Start, product: " + product.Sku + " has receipt: " + product.HasReceipt);
        IAPStore._.AvailableProducts().Done(result =>
        {
            Db.Log("ActivateAtcion AvailableProducts done");
            if (SRManager._.IsOnline)
            {
                Db.Log("ActivateAtcion SRManager._.IsOnline");
                MessageManager.GameHub.EnableIAP(new SetGameSettingSignal{ Key = "iap_selectedskin", Value = product.Sku}).Done(signal =>
                {
                    if (!signal.Done)
                    {
                        // When the server refuses, its error code becomes the blocker text, with
                        // an OK button that hides the blocker.
                        LoadingBlockerManager._.ShowBlock(signal.ErrorCode, ScriptLocalization.Get("ok"), () => LoadingBlockerManager._.HideBlock(), 0, false);
                    }
	                else
	                {
	                    DLCManagerBase<PXWGame, PXWPlayer, PXWStatistics>._.Init();
	                    ChangeMaterials();
					}
                });
            }
            else
            {
                Db.Log("ActivateAtcion !SRManager._.IsOnline");
                if (product.HasReceipt)
                {
                    Db.Log("ActivateAtcion product.HasReceipt");
                    ((PXWDLCManager) DLCManagerBase<PXWGame, PXWPlayer, PXWStatistics>._).SetCurrentDLC(product.Sku);
                    DLCManagerBase<PXWGame, PXWPlayer, PXWStatistics>._.Init();
                    ChangeMaterials();
                }
                // Offline, the blocker is hidden whether or not the product had a receipt.
                LoadingBlockerManager._.HideBlock();
            }
        }).Fail(result =>
        {
        // If the product list fails to load, a log entry is written and the blocker is hidden.
        Db.Log("ActivateAtcion AvailableProducts fail");
        LoadingBlockerManager._.HideBlock();
        });
    }

    private void ChangeMaterials()
    {
        // The two downloads run independently. The ".1" texture goes to the background materials
        // and the ".2" texture to both patch materials, each applied as soon as its own download
        // finishes.
        IAPDownloadManager._.GetIAP(product.Sku + ".1").Done(delegate (Texture2D tex)
        {
            ((PXWDLCManager)DLCManagerBase<PXWGame, PXWPlayer, PXWStatistics>._).ChangeBackgroundMats(tex);
        });

        IAPDownloadManager._.GetIAP(product.Sku + ".2").Done(delegate (Texture2D tex)
        {
            ((PXWDLCManager)DLCManagerBase<PXWGame, PXWPlayer, PXWStatistics>._).ChangePatchesMat1(tex);
            ((PXWDLCManager)DLCManagerBase<PXWGame, PXWPlayer, PXWStatistics>._).ChangePatchesMat2(tex);
        });
    }
    #endregion
}
