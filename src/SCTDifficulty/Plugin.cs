/*
 * Scales the game's difficulty with Harmony patches on tier quotas, the starting run timer, block
 * durability and ore counts during tile generation. Load binds a preset level and four
 * range-limited custom multipliers, hands readers and a level setter to SCTCommon.DifficultyApi,
 * then applies every patch in the assembly. Each patch reads Plugin.Current when the game calls
 * it, so a level change takes effect at the next quota request, game start, tile or generation
 * pass. When SCTCommon.Vanilla.Active is set, Current is the all-1.0 Normal preset, and every
 * patch then leaves the game's values as they are.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using Il2CppInterop.Runtime.Injection;
using UnityEngine;

namespace SCTDifficulty;

/// <summary>
/// Personnalise has no entry in Presets, so Current builds its values from the four custom entries
/// instead.
/// </summary>
public enum DifficultyLevel { Facile, Normal, Difficile, Expert, Personnalise }

/// <summary>
/// Each field is a multiplier where 1.0 means unchanged; Ores scales both vein and solo ore counts.
/// </summary>
internal sealed record DifficultyValues(float Quota, float RunTime, float Durability, float Ores);

/// <summary>Calibrage de la difficulté du drill. Publie son niveau dans le pont commun pour le HUD.</summary>
[BepInPlugin(Guid, Name, Version)]
public class Plugin : BasePlugin
{
    public const string Guid = "sct.difficulty";
    public const string Name = "SCT Difficulté";
    public const string Version = "1.0.0";

    internal static ManualLogSource Logger;
    internal static ConfigEntry<DifficultyLevel> Level;
    /// <summary>
    /// Read only when Level is Personnalise.
    /// </summary>
    internal static ConfigEntry<float> CustomQuota, CustomRunTime, CustomDurability, CustomOres;

    /// <summary>
    /// For example, Expert makes quotas 1.5x, the starting timer 0.8x, block health 1.5x and ore
    /// counts 0.6x.
    /// </summary>
    private static readonly Dictionary<DifficultyLevel, DifficultyValues> Presets = new()
    {
        [DifficultyLevel.Facile]    = new DifficultyValues(0.75f, 1.25f, 0.75f, 1.30f),
        [DifficultyLevel.Normal]    = new DifficultyValues(1.00f, 1.00f, 1.00f, 1.00f),
        [DifficultyLevel.Difficile] = new DifficultyValues(1.25f, 0.90f, 1.25f, 0.80f),
        [DifficultyLevel.Expert]    = new DifficultyValues(1.50f, 0.80f, 1.50f, 0.60f),
    };

    public override void Load()
    {
        Logger = Log;
        // All entries are bound before Publish and PatchAll, because Current dereferences them as
        // soon as a patched method runs.
        Level = Config.Bind("Difficulte", "Level", DifficultyLevel.Normal,
            "Facile, Normal, Difficile, Expert ou Personnalise (valeurs de la section [Personnalise]).");
        CustomQuota = Config.Bind("Personnalise", "Quota", 1f,
            new ConfigDescription("Multiplicateur du quota de chaque palier.", new AcceptableValueRange<float>(0.25f, 4f)));
        CustomRunTime = Config.Bind("Personnalise", "RunTime", 1f,
            new ConfigDescription("Multiplicateur du chrono de départ des runs.", new AcceptableValueRange<float>(0.25f, 4f)));
        CustomDurability = Config.Bind("Personnalise", "Durability", 1f,
            new ConfigDescription("Multiplicateur de la solidité des blocs.", new AcceptableValueRange<float>(0.25f, 4f)));
        CustomOres = Config.Bind("Personnalise", "Ores", 1f,
            new ConfigDescription("Multiplicateur du nombre de filons et de minerais générés.", new AcceptableValueRange<float>(0.20f, 3f)));

        Publish();
        new HarmonyLib.Harmony(Guid).PatchAll(typeof(Plugin).Assembly);
        Log.LogInfo($"{Name} {Version} chargé (niveau {Level.Value})");
    }

    /// <summary>
    /// Recomputed on every access, so edits to the custom entries apply without a restart.
    /// </summary>
    internal static DifficultyValues Current => SCTCommon.Vanilla.Active
        ? Presets[DifficultyLevel.Normal]
        : Level.Value == DifficultyLevel.Personnalise
            ? new DifficultyValues(CustomQuota.Value, CustomRunTime.Value, CustomDurability.Value, CustomOres.Value)
            : Presets[Level.Value];

    /// <summary>
    /// Reports "Normal" in vanilla mode so the name matches the values Current returns.
    /// </summary>
    internal static string CurrentName => SCTCommon.Vanilla.Active ? "Normal" : Level.Value.ToString();

    private static void Publish()
    {
        // Personnalise is not offered, although the setter below still accepts any name that
        // parses; a name that fails to parse leaves Level unchanged.
        string[] options = { "Facile", "Normal", "Difficile", "Expert" };

        SCTCommon.DifficultyApi.Publish(
            () => CurrentName,
            () => Current.Ores,
            options,
            level =>
            {
                if (Enum.TryParse(level, out DifficultyLevel parsed)) Level.Value = parsed;
            });
    }
}

[HarmonyLib.HarmonyPatch(typeof(ComputerManager), nameof(ComputerManager.GetQuotaTargetForTier))]
internal static class QuotaPatch
{
    /// <summary>
    /// Targets of zero or less are left as they are, and the floor keeps a positive target at least
    /// 1; for example, 3 at 0.75 gives 2.25, which rounds to 2.
    /// </summary>
    private static void Postfix(ref int __result)
    {
        float multiplier = Plugin.Current.Quota;
        if (__result > 0 && !Mathf.Approximately(multiplier, 1f))
            __result = Mathf.Max(1, Mathf.RoundToInt(__result * multiplier));
    }
}

/// <summary>
/// La sauvegarde reprise conserve son chrono tel quel, comme les autres réglages de la partie.
/// </summary>
[HarmonyLib.HarmonyPatch(typeof(Game), nameof(Game.Start))]
internal static class RunTimePatch
{
    /// <summary>
    /// The save check runs before Start and reaches the postfix through __state, so a resumed save
    /// keeps its stored timer.
    /// </summary>
    private static void Prefix(out bool __state) => __state = SaveSystem.ExistGameFile();

    private static void Postfix(Game __instance, bool __state) => SCTCommon.Safe.Run("Difficulté (chrono)", () =>
    {
        float multiplier = Plugin.Current.RunTime;
        // Skipped for a resumed save, an ended run, a RunCount of 0, or a multiplier of 1.
        if (__state || __instance._runEnded || __instance._persistentSaveData.RunCount == 0 || Mathf.Approximately(multiplier, 1f))
            return;
        // For example, 300 s at 0.8 gives 240 s, while 5 s at 0.8 gives 4 s and is raised to the
        // 10 s floor.
        __instance._runTimer = Mathf.Max(10f, Mathf.Round(__instance._runTimer * multiplier));
        __instance.AddRunTime(0f); // republie _runTimer dans le HUD sans toucher aux compteurs
    });
}

[HarmonyLib.HarmonyPatch(typeof(TileData), nameof(TileData.DefineDurability))]
internal static class DurabilityPatch
{
    private static void Postfix(TileData __instance)
    {
        float multiplier = Plugin.Current.Durability;
        // Tiles without positive health are left untouched.
        if (Mathf.Approximately(multiplier, 1f) || __instance.maxHealth <= 0) return;
        __instance.maxHealth = Mathf.Max(1, Mathf.RoundToInt(__instance.maxHealth * multiplier));
        // Health is reset to the new maximum so the tile starts at full strength.
        __instance.health = __instance.maxHealth;
    }
}

/// <summary>
/// Les vagues de remplissage reprennent les settings de couche du BlockManager : on les élargit le temps de la passe,
/// puis on les remet pour ne rien traîner d'une génération à l'autre (failure respawn, nouvelle run sans redémarrer).
/// </summary>
[HarmonyLib.HarmonyPatch(typeof(BlockManager), nameof(BlockManager.InitializeTileData))]
internal static class OreSpawnPatch
{
    /// <summary>
    /// __state holds each layer's original counts in index order; it stays empty when the
    /// multiplier is 1, which makes the postfix do nothing.
    /// </summary>
    private static void Prefix(BlockManager __instance, out List<(int VeinCount, int SoloCount)> __state)
    {
        List<(int, int)> originals = new();
        SCTCommon.Safe.Run("Difficulté (minerais)", () =>
        {
            float multiplier = Plugin.Current.Ores;
            if (Mathf.Approximately(multiplier, 1f)) return;
            var settings = __instance.layerGenerationSettings;
            for (int i = 0; i < settings.Count; i++)
            {
                BlockManager.LayerGenerationSettings layer = settings[i];
                // Each original is saved before its layer is scaled, so the list always covers
                // layers from index 0 upward, matching the index-based restore.
                originals.Add((layer.oreVeinCount, layer.soloOreCount));
                layer.oreVeinCount = SCTCommon.DifficultyApi.ScaleCount(layer.oreVeinCount, multiplier);
                layer.soloOreCount = SCTCommon.DifficultyApi.ScaleCount(layer.soloOreCount, multiplier);
            }
        });
        __state = originals;
    }

    private static void Postfix(BlockManager __instance, List<(int VeinCount, int SoloCount)> __state)
    {
        if (__state == null || __state.Count == 0) return;
        SCTCommon.Safe.Run("Difficulté (minerais, remise)", () =>
        {
            var settings = __instance.layerGenerationSettings;
            // Bounded by both counts in case the settings list changed size during generation.
            for (int i = 0; i < settings.Count && i < __state.Count; i++)
            {
                settings[i].oreVeinCount = __state[i].VeinCount;
                settings[i].soloOreCount = __state[i].SoloCount;
            }
        });
    }
}
