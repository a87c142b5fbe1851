/*
 * Menu screen manager for this game: its setup moves the main camera to the menu view and switches
 * to perspective transparency sorting, and it supplies no additional game data.
 */
using garvoVo.Logic.PXW.Model;
using UnityEngine;

public class MenuManager : MenuScreenManagerBase<PXWGame, PXWPlayer, PXWStatistics>
{
	public GameObject AdditionalBackgrounds;

	protected override void AdditionalSetup()
	{
        Camera.main.GetComponent<zfTransformTweener>().StartTransition("MenuView", null, false);
        Camera.main.transparencySortMode = TransparencySortMode.Perspective;
    }

	protected override garvoVo.BaseLogic.BaseModel.IAdditionalGameData CreateAdditionalGameData()
	{
		return null;
	}

    protected override void LocalOrCustomGameStartedAnalytics(garvoVo.BaseLogic.BaseModel.IAdditionalGameData addData, garvoVo.BaseLogic.BaseModel.GameType gameType)
    {
    }
}
