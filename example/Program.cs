// Fait la part de l'hôte : BepInEx charge le plug-in, le HUD lit le pont, le jeu appelle les méthodes patchées.
using System;
using SCTCommon;
using SCTDifficulty;

// DifficultyApi's delegates stay null until the plug-in publishes them, so loading comes before
// the arguments and the HUD line.
new Plugin().Load();
foreach (string arg in args)
    if (arg == "vanilla") Vanilla.Active = true;
    else DifficultyApi.Select(arg);
Console.WriteLine($"HUD : {DifficultyApi.LevelName()}, minerais ×{DifficultyApi.Ores()}, options {string.Join(", ", DifficultyApi.Options)}");

var computer = new ComputerManager { quotaPerTier = new[] { 3, 10, 40 } };
for (int tier = 0; tier < 3; tier++) Console.WriteLine($"Quota du palier {tier} : {computer.GetQuotaTargetForTier(tier)}");

var game = new Game { startRunTime = 120f };
// A run count of zero leaves the timer unscaled, so one run is set for the chrono to show the
// level.
game._persistentSaveData.RunCount = 1;
game.Start();
var tile = new TileData { durability = 10 };
tile.DefineDurability();
Console.WriteLine($"Chrono : {game._runTimer}, solidité d'un bloc : {tile.maxHealth} (santé {tile.health})");

var blocks = new BlockManager();
for (int i = 1; i <= 3; i++) blocks.layerGenerationSettings.Add(new() { oreVeinCount = 2 * i, soloOreCount = 5 * i });
blocks.InitializeTileData();
Console.WriteLine($"Minerais placés : {blocks.oresPlaced}");
// These print the counts as set, since they are scaled only while tiles are generated and then
// restored.
foreach (var layer in blocks.layerGenerationSettings) Console.WriteLine($"Couche : {layer.oreVeinCount} filons, {layer.soloOreCount} isolés");
