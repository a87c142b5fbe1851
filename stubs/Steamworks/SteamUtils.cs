// Stand-in for Steamworks.NET (namespace Steamworks): the Steam client stand-in's app id (480,
// Steam's test app).
namespace Steamworks
{
    public static class SteamUtils
    {
        private const uint AppId = 480;

        public static uint GetAppID()
        {
            return AppId;
        }
    }
}
