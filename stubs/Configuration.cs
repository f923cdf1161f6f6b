// Stand-in for BepInEx 6, which this machine lacks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace BepInEx.Configuration;

/// <summary>Reads the plug-in's .cfg: [Section] lines, Key = Value lines and # comments.</summary>
public class ConfigFile
{
    private readonly Dictionary<(string, string), string> values = new();

    /// <summary>
    /// This stub only reads the file and never creates or writes it, unlike BepInEx, which saves
    /// each bound entry with its default and description to the .cfg.
    /// </summary>
    public ConfigFile(string path)
    {
        string section = "";
        foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : Array.Empty<string>())
        {
            string[] pair = line.Split('=', 2, StringSplitOptions.TrimEntries);
            if (line.StartsWith('[')) section = line.Trim('[', ']', ' ');
            else if (pair.Length == 2 && !line.StartsWith('#')) values[(section, pair[0])] = pair[1];
        }
    }

    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
        Bind(section, key, defaultValue, new ConfigDescription(description));

    /// <summary>The file's value wins; a missing key or a value that does not parse keeps the default.</summary>
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description)
    {
        var entry = new ConfigEntry<T> { Range = description.AcceptableValues as AcceptableValueRange<T>, Value = defaultValue };
        try
        {
            string text = values[(section, key)];
            entry.Value = (T)(typeof(T).IsEnum ? Enum.Parse(typeof(T), text) : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
        }
        catch (SystemException) { }
        return entry;
    }
}

public class ConfigEntry<T>
{
    internal AcceptableValueRange<T> Range;
    private T value;

    /// <summary>Clamped into its range on load and on set.</summary>
    public T Value
    {
        get => value;
        set => this.value = Range == null ? value : Range.Clamp(value);
    }
}

public class ConfigDescription
{
    internal readonly object AcceptableValues;

    public ConfigDescription(string description, object acceptableValues = null) => AcceptableValues = acceptableValues;
}

public class AcceptableValueRange<T>
{
    private readonly T min, max;

    public AcceptableValueRange(T minValue, T maxValue) => (min, max) = (minValue, maxValue);

    internal T Clamp(T value) =>
        Comparer<T>.Default.Compare(value, min) < 0 ? min : Comparer<T>.Default.Compare(value, max) > 0 ? max : value;
}
