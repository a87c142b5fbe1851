/*
 * A serializable record holding one flag, AcceptedSelf, for a friend.
 */
using System;

namespace garvoVo.BaseLogic.Profile
{
    [Serializable]
    public class FriendInfo
    {
        public bool AcceptedSelf { get; set; }
    }
}
