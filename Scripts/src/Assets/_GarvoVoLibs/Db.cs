namespace _GarvoVoLibs
{
    /// <summary>
    /// The maker's debug log, written to the console.
    /// </summary>
    public static class Db
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void LogError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
