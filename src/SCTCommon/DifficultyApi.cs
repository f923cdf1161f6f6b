using System;
using UnityEngine;

namespace SCTCommon;

/// <summary>
/// Pont commun vers le HUD : garde ce que le plug-in de difficulté publie, pour que le HUD le relise.
/// </summary>
public static class DifficultyApi
{
    public static Func<string> LevelName { get; private set; }
    public static Func<float> Ores { get; private set; }
    public static string[] Options { get; private set; }
    public static Action<string> Select { get; private set; }

    public static void Publish(Func<string> levelName, Func<float> ores, string[] options, Action<string> select) =>
        (LevelName, Ores, Options, Select) = (levelName, ores, options, select);

    /// <summary>
    /// A count of zero or less is left alone, and a positive one never drops below 1, as for the quota.
    /// </summary>
    public static int ScaleCount(int count, float multiplier) =>
        count <= 0 ? count : Mathf.Max(1, Mathf.RoundToInt(count * multiplier));
}
