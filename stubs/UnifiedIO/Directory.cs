// Stand-in for the Unified IO plug-in (namespace UnifiedIO): Directory.Create makes a folder (and
// its parents) inside the app's data folder.
namespace UnifiedIO
{
    public static class Directory
    {
        public static void Create(string path)
        {
            System.IO.Directory.CreateDirectory(UnifiedIOPath.Full(path));
        }
    }
}
