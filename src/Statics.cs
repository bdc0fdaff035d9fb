/// <summary>
/// A single constant string, player, for use wherever that text is needed.
/// </summary>
public static class Statics
{
    public const string player = "Player";
}
