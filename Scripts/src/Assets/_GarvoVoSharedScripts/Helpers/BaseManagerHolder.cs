using UnityEngine;

namespace Assets._GarvoVoSharedScripts.Helpers
{
    /// <summary>
    /// The game's own game holder and online-play manager, published by its message manager so
    /// shared code can reach them without the game's type parameters.
    /// </summary>
    public static class BaseManagerHolder
    {
        public static MonoBehaviour GameHolder { get; set; }

        public static MonoBehaviour OnlinePlayManager { get; set; }
    }
}
