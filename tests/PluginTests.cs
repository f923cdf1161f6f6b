using System;
using System.IO;
using SCTCommon;
using SCTDifficulty;
using Xunit;

namespace Tests;

/// <summary>
/// One class, so that no two tests run in parallel over the level and Vanilla that the plug-in shares.
/// </summary>
public class PluginTests
{
    /// <summary>
    /// Kept from load time, since later tests change Plugin.Level.
    /// </summary>
    private static readonly DifficultyLevel Loaded;

    /// <summary>Loads the plug-in once, as BepInEx does: Harmony's patches are process-wide.</summary>
    static PluginTests()
    {
        Directory.CreateDirectory("BepInEx/config");
        // Written before Load so the plug-in reads it; Quota 0.1 comes back clamped to 0.25.
        File.WriteAllText("BepInEx/config/sct.difficulty.cfg", "[Difficulte]\nLevel = Difficile\n[Personnalise]\nQuota = 0.1\nOres = 0.5\n");
        new Plugin().Load();
        Loaded = Plugin.Level.Value;
    }

    private static void Use(string level)
    {
        // Reset because the Vanilla test leaves it true, and while it is true it overrides any
        // level.
        Vanilla.Active = false;
        DifficultyApi.Select(level);
    }

    private static float RunTimer(float start, int runCount = 1, bool saved = false, bool ended = false)
    {
        // A static flag, so each call sets it; with a save present the timer is left unscaled.
        SaveSystem.gameFileExists = saved;
        var game = new Game { startRunTime = start, _runEnded = ended };
        game._persistentSaveData.RunCount = runCount;
        game.Start();
        return game._runTimer;
    }

    private static TileData Tile(int durability)
    {
        var tile = new TileData { durability = durability };
        tile.DefineDurability();
        return tile;
    }

    [Fact]
    public void Load_TakesTheLevelFromTheCfgAndClampsACustomValue() =>
        Assert.Equal((DifficultyLevel.Difficile, 0.25f), (Loaded, Plugin.CustomQuota.Value));

    [Fact]
    public void Quota_IsScaledByTheLevel()
    {
        Use("Expert");
        Assert.Equal(15, new ComputerManager { quotaPerTier = new[] { 10 } }.GetQuotaTargetForTier(0));
    }

    [Fact]
    public void Quota_PositiveNeverBelowOneAndZeroLeftAlone()
    {
        Use("Personnalise");
        var computer = new ComputerManager { quotaPerTier = new[] { 1, 0 } };
        // The custom quota 0.25 turns 1 into 0.25, which rounds to 0 and is raised to 1; 0 stays
        // 0.
        Assert.Equal((1, 0), (computer.GetQuotaTargetForTier(0), computer.GetQuotaTargetForTier(1)));
    }

    [Fact]
    public void RunTimer_OfANewRunIsScaledAndNeverBelowTen()
    {
        Use("Expert");
        // 120 × 0.8 gives 96; 11 × 0.8 gives 8.8, raised to the floor of 10.
        Assert.Equal((96f, 10f), (RunTimer(120f), RunTimer(11f)));
    }

    [Fact]
    public void RunTimer_LeftAloneAfterASaveAnEndedRunOrBeforeAnyRun()
    {
        Use("Expert");
        Assert.Equal((120f, 120f, 120f), (RunTimer(120f, saved: true), RunTimer(120f, ended: true), RunTimer(120f, runCount: 0)));
    }

    [Fact]
    public void Durability_MaxHealthIsScaledAndHealthRefilled()
    {
        Use("Expert");
        TileData tile = Tile(10);
        Assert.Equal((15, 15), (tile.maxHealth, tile.health));
    }

    [Fact]
    public void Durability_TileWithNoMaxHealthLeftAlone()
    {
        Use("Expert");
        Assert.Equal(0, Tile(0).maxHealth);
    }

    [Fact]
    public void Ores_CountsScaledWhileTilesAreGeneratedThenRestored()
    {
        Use("Expert");
        var layer = new BlockManager.LayerGenerationSettings { oreVeinCount = 10, soloOreCount = 5 };
        var blocks = new BlockManager { layerGenerationSettings = { layer } };
        blocks.InitializeTileData();
        // Nine ores are placed, fewer than the 15 set, while the layer reads back its own counts.
        Assert.Equal((9, 10, 5), (blocks.oresPlaced, layer.oreVeinCount, layer.soloOreCount));
    }

    [Fact]
    public void ScaleCount_LeavesZeroAloneAndKeepsAPositiveCountAtOne() =>
        Assert.Equal((0, 1), (DifficultyApi.ScaleCount(0, 0.2f), DifficultyApi.ScaleCount(1, 0.2f)));

    [Fact]
    public void Bridge_GivesTheHudTheLevelItsOresAndThePresets()
    {
        Use("Facile");
        // Options lists the presets only, without Personnalise.
        Assert.Equal(("Facile", 1.3f, "Facile,Normal,Difficile,Expert"), (DifficultyApi.LevelName(), DifficultyApi.Ores(), string.Join(",", DifficultyApi.Options)));
    }

    [Fact]
    public void Bridge_NameThatDoesNotParseLeavesTheLevel()
    {
        Use("Expert");
        DifficultyApi.Select("Impossible");
        Assert.Equal(DifficultyLevel.Expert, Plugin.Level.Value);
    }

    [Fact]
    public void Personnalise_AppliesTheCustomValues()
    {
        Use("Personnalise");
        Assert.Equal(new DifficultyValues(0.25f, 1f, 1f, 0.5f), Plugin.Current);
    }

    [Fact]
    public void Vanilla_GivesTheNormalValuesAndNameWhateverTheLevel()
    {
        Use("Expert");
        Vanilla.Active = true;
        Assert.Equal(("Normal", new DifficultyValues(1f, 1f, 1f, 1f)), (DifficultyApi.LevelName(), Plugin.Current));
    }

    [Fact]
    public void SafeRun_LogsTheExceptionOfItsBodyAndDoesNotThrow()
    {
        var output = new StringWriter();
        // Console output is redirected for the rest of the process, and the stub log writes
        // through Console, so the logged line lands here.
        Console.SetOut(output);
        Safe.Run("Essai", () => throw new InvalidOperationException("cassé"));
        Assert.Contains("Essai : System.InvalidOperationException: cassé", output.ToString());
    }
}
