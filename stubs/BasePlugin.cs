// Stand-in for BepInEx 6, which this machine lacks.
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx.Unity.IL2CPP;

public abstract class BasePlugin
{
    protected BasePlugin()
    {
        BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
        Log = new ManualLogSource(info.Name);
        // The config path here is relative to the working directory, whereas BepInEx builds it
        // under its own config folder, Paths.ConfigPath.
        Config = new ConfigFile(Path.Combine("BepInEx", "config", info.Guid + ".cfg"));
    }

    public ManualLogSource Log { get; }
    public ConfigFile Config { get; }

    public abstract void Load();
}
