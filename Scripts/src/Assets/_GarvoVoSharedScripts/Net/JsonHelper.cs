using Newtonsoft.Json;

/// <summary>
/// The JSON form of the client's data, on disk and on the wire: Newtonsoft.Json with type names
/// where a member's declared type does not say which class it holds (IAdditionalGameData,
/// IGameStatistics, garvoVoMessageBase).
/// </summary>
public static class JsonHelper
{
    public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto
    };

    public static string Serialize(object obj)
    {
        return JsonConvert.SerializeObject(obj, Settings);
    }
}
