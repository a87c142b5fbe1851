// Stand-in for the Unified IO plug-in (namespace UnifiedIO): its paths ("/games/x.gam") are taken
// inside the app's data folder, UnityEngine.Application.persistentDataPath.
namespace UnifiedIO
{
    internal static class UnifiedIOPath
    {
        internal static string Full(string path)
        {
            string relative = path.Replace('\\', '/').TrimStart('/');
            return System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, relative);
        }
    }
}
