using System;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// A player seen without the game's own player type.
    /// </summary>
    public interface IBasePlayerBase
    {
        Guid Id { get; set; }
        string Name { get; set; }
        float Score { get; set; }
        string ImageUrl { get; set; }
        bool IsAI { get; set; }
    }

    /// <summary>
    /// A player with the game's own statistics type.
    /// </summary>
    public interface IBasePlayer<TPlayer, TStatistics> : IBasePlayerBase
    {
        TStatistics Stats { get; set; }
    }
}
