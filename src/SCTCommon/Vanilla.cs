namespace SCTCommon;

/// <summary>
/// Set by the library's callers; while it is true every SCT plug-in gives the game's own values.
/// </summary>
public static class Vanilla
{
    public static bool Active { get; set; }
}
