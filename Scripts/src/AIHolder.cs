/*
 * Binds the generic AI holder base to this game's AI types.
 */
using Assets.Scripts.AIBehaveRuntime;
using garvoVo.Logic.PXW.AI;

public class AIHolder : AIHolderBase<IAIObject<IpxwAI>,IpxwAI>
{

}
