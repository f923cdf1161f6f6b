// Stand-in for BepInEx 6, which this machine lacks.
using System;

namespace BepInEx;

/// <summary>Names the plug-in; BasePlugin takes its log source and config file from it.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class BepInPlugin : Attribute
{
    public BepInPlugin(string guid, string name, string version) => (Guid, Name) = (guid, name);

    public string Guid { get; }
    public string Name { get; }
}
