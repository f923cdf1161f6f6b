using System;
using BepInEx.Logging;

namespace SCTCommon;

/// <summary>
/// Runs a patch's body so that its failure is logged under the label and never reaches the game.
/// </summary>
public static class Safe
{
    private static readonly ManualLogSource Log = new("SCTCommon");

    public static void Run(string label, Action body)
    {
        try { body(); }
        catch (Exception e) { Log.LogError($"{label} : {e}"); }
    }
}
