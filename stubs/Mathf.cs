// Stand-in for UnityEngine's Mathf, part of the engine that the game runs on.
using System;

namespace UnityEngine;

/// <summary>As Unity documents it: a .5 rounds to the even number.</summary>
public static class Mathf
{
    public static bool Approximately(float a, float b) =>
        Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);

    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Round(float f) => MathF.Round(f);
    public static int RoundToInt(float f) => (int)MathF.Round(f);
}
