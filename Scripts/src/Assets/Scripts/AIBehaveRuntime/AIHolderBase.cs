using System.Collections.Generic;

namespace Assets.Scripts.AIBehaveRuntime
{
    /// <summary>
    /// Holds the computer players, which the scene gives in the lobby's level order, and which one
    /// plays each seat: SelectedAIIndex[seat] is the index of that seat's computer player. With
    /// AlwaysAI (a scene setting for testing) the computer also plays the local players.
    /// </summary>
    public class AIHolderBase<TAIObject, TAI> : zfMonoBehaviourSingleton<AIHolderBase<TAIObject, TAI>>
        where TAIObject : IAIObject<TAI>
    {
        public bool AlwaysAI;
        public List<TAIObject> AIObjects = new List<TAIObject>();
        public int[] SelectedAIIndex = new int[2];

        /// <summary>
        /// The computer player of the seat (0 for player one, 1 for player two).
        /// </summary>
        public IAIObject<TAI> SelectedAI(int playerIndex)
        {
            return AIObjects[SelectedAIIndex[playerIndex]];
        }
    }
}
