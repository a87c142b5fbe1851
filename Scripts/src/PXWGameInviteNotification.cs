/*
 * Binds the game-invite notification base to the PXW game types and adds nothing.
 */
using Assets._GarvoVoSharedScripts.Controller;
using garvoVo.Logic.PXW.Model;
public class PXWGameInviteNotification : GameInviteNotificationBase<PXWGame, PXWPlayer, PXWStatistics>
{
}
