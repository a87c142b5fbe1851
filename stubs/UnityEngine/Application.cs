// Stand-in for the Unity engine: Application. The data folder (the environment variable PXW_DATA,
// else a PXW folder in the user's local application data), the platform the program runs on, and
// Quit, which asks the host loop to end.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                string overridden = Environment.GetEnvironmentVariable("PXW_DATA");
                if (!string.IsNullOrEmpty(overridden))
                {
                    return overridden;
                }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "PXW");
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
        MetroPlayerX86 = 18,
        MetroPlayerX64 = 19,
    }
}
