// Stand-in for Steamworks.NET (namespace Steamworks): a game id made from an app id; as a ulong it
// is the value the Steam client stand-in puts in its callbacks' m_nGameID.
namespace Steamworks
{
    public struct CGameID
    {
        private readonly ulong m_GameID;

        public CGameID(uint appId)
        {
            m_GameID = appId;
        }

        public static explicit operator ulong(CGameID that)
        {
            return that.m_GameID;
        }
    }
}
