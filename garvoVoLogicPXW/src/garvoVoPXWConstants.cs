using garvoVo.BaseLogic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Messages.Messages;
using garvoVo.Logic.PXW.Messages.Signals;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.MatchMaking;
using garvoVo.Logic.PXW.Model.Dummies;

namespace garvoVo.Logic.PXW
{
    /// <summary>
    /// Key strings for this game and its two expansions, plus the keys used to store and default
    /// the selected skin.
    /// </summary>
    public class garvoVoPXWConstants
    {
        public const string Prefix = "pxw";
        public const string Expansion1 = "pxwexp1";
        public const string Expansion2 = "pxwexp2";
        public const string SelectedSkin = "iap_selectedskin";
        public const string DefaultSkin = "com.ixmetia.pxw.default";
    }
}
