// Stand-in for the game, which is not rebuilt here: the members that the patches name, each doing
// the plainest thing its name says with fields that its caller sets.
using System.Collections.Generic;

public class ComputerManager
{
    public int[] quotaPerTier;

    public int GetQuotaTargetForTier(int tier) => quotaPerTier[tier];
}

public class Game
{
    public class PersistentSaveData { public int RunCount; }

    public PersistentSaveData _persistentSaveData = new();
    public bool _runEnded;
    public float startRunTime, _runTimer;

    public void Start() => _runTimer = startRunTime;
    public void AddRunTime(float seconds) => _runTimer += seconds;
}

public static class SaveSystem
{
    public static bool gameFileExists;

    public static bool ExistGameFile() => gameFileExists;
}

public class TileData
{
    public int durability, maxHealth, health;

    public void DefineDurability() => health = maxHealth = durability;
}

public class BlockManager
{
    public class LayerGenerationSettings { public int oreVeinCount, soloOreCount; }

    public List<LayerGenerationSettings> layerGenerationSettings = new();
    public int oresPlaced;

    public void InitializeTileData()
    {
        oresPlaced = 0;
        foreach (LayerGenerationSettings layer in layerGenerationSettings) oresPlaced += layer.oreVeinCount + layer.soloOreCount;
    }
}
