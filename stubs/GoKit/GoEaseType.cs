// Stand-in for GoKit (global namespace): the ease types the scripts use. A tween without one
// moves linearly.
public enum GoEaseType
{
    SineIn,
    SineOut
}
