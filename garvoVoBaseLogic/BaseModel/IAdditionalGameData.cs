namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// Game-specific data handed over when a game starts.
    /// </summary>
    public interface IAdditionalGameData
    {
    }

    /// <summary>
    /// For games that hand over no additional data.
    /// </summary>
    [System.Serializable]
    public class EmptyAdditionalGameData : IAdditionalGameData
    {
    }
}
