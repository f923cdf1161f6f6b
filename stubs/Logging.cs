// Stand-in for BepInEx 6, which this machine lacks.
using System;

namespace BepInEx.Logging;

/// <summary>Writes each line to the console, tagged with its level and source, as the loader's console does.</summary>
public class ManualLogSource
{
    private readonly string sourceName;

    public ManualLogSource(string sourceName) => this.sourceName = sourceName;

    public void LogInfo(object data) => Console.WriteLine($"[Info   :{sourceName}] {data}");
    public void LogError(object data) => Console.WriteLine($"[Error  :{sourceName}] {data}");
}
