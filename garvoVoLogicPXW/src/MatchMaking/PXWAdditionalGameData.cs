/*
 * Serializable extra game data: a list of piece integers, an active skin string and a skin string
 * per Guid.
 */
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.PXW.MatchMaking
{
    [System.Serializable]
    public class PXWAdditionalGameData : IAdditionalGameData
    {
        public List<int> Pieces { get; set; }

        public string ActiveSkin { get; set; }

        public Dictionary<System.Guid,string> SelectedSkins { get; set; }
    }
}
