using Assets.Scripts.AIBehaveRuntime;
using garvoVo.Logic.PXW.AI;
using UnityEngine;

/// <summary>
/// One computer player of the AI holder, by the lobby's levels: 0 easy (PXWEasyAI), 1 medium
/// (PXWTestAI), 2 hard (PXWHardAI).
/// </summary>
public class PXWAIObject : MonoBehaviour, IAIObject<IpxwAI>
{
    public int Level;

    private IpxwAI ai;

    public IpxwAI AI
    {
        get
        {
            if (ai == null)
            {
                ai = Level == 0 ? new PXWEasyAI() : Level == 1 ? new PXWTestAI() : (IpxwAI)new PXWHardAI();
            }
            return ai;
        }
    }
}
