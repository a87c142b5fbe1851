// Stand-in for Steamworks.NET (namespace Steamworks): the result codes that the Steam client
// stand-in answers with (values as in the Steam API).
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }
}
