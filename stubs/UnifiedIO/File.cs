// Stand-in for the Unified IO plug-in (namespace UnifiedIO): File.WriteText writes (or replaces) a
// UTF-8 text file inside the app's data folder, where it can be read back.
namespace UnifiedIO
{
    public static class File
    {
        public static void WriteText(string path, string text)
        {
            System.IO.File.WriteAllText(UnifiedIOPath.Full(path), text);
        }
    }
}
