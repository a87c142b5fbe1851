using Assets._GarvoVoSharedScripts.Controller;
using garvoVo.BaseLogic.BaseModel;
using Promises;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;
using UnityEngine;
/// <summary>
/// Binds the generic invite notification to this game's model types.
/// </summary>
public class PXWGameInviteNotification : GameInviteNotificationBase<PXWGame, PXWPlayer, PXWStatistics>
{
}
