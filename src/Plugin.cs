/*
 * Clones an existing moon into a new procedural level, retunes its scrap, enemies and weather, and
 * registers it with LethalLevelLoader when that loader's setup begins. Two Harmony patches then
 * act only while a round is on that level, as reported by Active. One builds the exterior before
 * floor generation, unless World is already set. The other raises the scrap value multiplier for a
 * single SpawnScrapInLevel call and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using LethalLevelLoader;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Palinode
{
    [BepInPlugin("local.palinode.moon", "Palinode", "0.2.0")]
    [BepInDependency("imabatby.lethallevelloader", BepInDependency.DependencyFlags.HardDependency)]
    public sealed class Plugin : BaseUnityPlugin
    {
        internal static ManualLogSource Log;
        internal static SelectableLevel Moon;
        internal static Exterior World;

        private void Awake()
        {
            Log = Logger;
            LethalLevelLoader.Plugin.onBeforeSetup += Register;
            new Harmony("local.palinode.moon").PatchAll();
            Logger.LogInfo("PALINODE 0.2.0 loaded. Experimental procedural moon; all clients require this DLL.");
        }

        /// <summary>
        /// This compares against the exact cloned instance, so a different level with the same name
        /// never counts.
        /// </summary>
        internal static bool Active => StartOfRound.Instance != null && Moon != null && StartOfRound.Instance.currentLevel == Moon;

        private static void Register()
        {
            // onBeforeSetup may fire more than once; this guard keeps a second clone and mod from
            // being registered.
            if (Moon != null) return;
            try
            {
                var selectables = Resources.FindObjectsOfTypeAll<SelectableLevel>();
                // First throws when no planet name contains the text. The catch below then clears
                // Moon, so Active stays false.
                var experimentation = selectables.First(x => x.PlanetName.IndexOf("Experimentation", StringComparison.OrdinalIgnoreCase) >= 0);
                var source = selectables.FirstOrDefault(x => x.PlanetName.IndexOf("Titan", StringComparison.OrdinalIgnoreCase) >= 0) ?? experimentation;
                // Instantiate clones the chosen level, so the edits below leave the original moon
                // unchanged.
                Moon = Object.Instantiate(source);
                Moon.name = "PalinodeLevel";
                Moon.PlanetName = "074 Palinode";
                Moon.riskLevel = "SS";
                Moon.LevelDescription = "POPULATION: awaiting correction.\nAn ocean hangs overhead. Its sun is beneath your feet.\nRISK: SS. Negative tides and hostile wildlife.\nMain entrance and fire exit beside landing site.\nAmber shelters block the tide. Interiors vary.\n";
                Moon.minScrap = 26;
                Moon.maxScrap = 33;
                Moon.minTotalScrapValue = 0;
                Moon.maxTotalScrapValue = 10000;
                Moon.factorySizeMultiplier = 1.3f;
                // Copies are made so the tripling below leaves the source's entries alone. A
                // rarity of 0 is raised to 1, which makes every item able to spawn.
                Moon.spawnableScrap = source.spawnableScrap
                    .Select(x => new SpawnableItemWithRarity(x.spawnableItem, Math.Max(1, x.rarity)))
                    .ToList();
                // Items worth up to 150 or more get triple weight: a rarity of 10 becomes 30, and
                // a rarity of 0 becomes 1 and then 3.
                foreach (var item in Moon.spawnableScrap)
                    if (item.spawnableItem.maxValue >= 150) item.rarity *= 3;

                Moon.Enemies = new List<SpawnableEnemyWithRarity>(source.Enemies);
                // Gathers outside enemies from all levels, keeps the first entry per enemy name,
                // and keeps just the two named types, weighted 80 and 20.
                var exposed = selectables
                    .SelectMany(x => x.OutsideEnemies)
                    .Where(x => x.enemyType != null)
                    .GroupBy(x => x.enemyType.enemyName)
                    .Select(x => x.First())
                    .Where(x => x.enemyType.enemyName == "MouthDog" || x.enemyType.enemyName == "ForestGiant")
                    .Select(x => new SpawnableEnemyWithRarity(x.enemyType, x.enemyType.enemyName == "MouthDog" ? 80 : 20))
                    .ToList();
                Moon.maxEnemyPowerCount = 12;
                Moon.maxOutsideEnemyPowerCount = 12;
                Moon.maxOutsideDiversityPowerCount = 5;
                Moon.maxDaytimeEnemyPowerCount = 0;
                Moon.DaytimeEnemies = new List<SpawnableEnemyWithRarity>();
                Moon.OutsideEnemies = exposed;
                // If neither type was found anywhere, the source's outside enemies are used so the
                // list is not empty.
                if (Moon.OutsideEnemies.Count == 0) Moon.OutsideEnemies = new List<SpawnableEnemyWithRarity>(source.OutsideEnemies);
                // The curve is negative at the start of the day, reaches 1 at 0.15, 5 at 0.4 and
                // 12 at 1.
                Moon.outsideEnemySpawnChanceThroughDay = new AnimationCurve(
                    new Keyframe(0f, -3f), new Keyframe(.15f, 1f), new Keyframe(.4f, 5f), new Keyframe(1f, 12f));
                // A new curve is built from the source's keys rather than sharing the source's
                // curve object.
                Moon.enemySpawnChanceThroughoutDay = new AnimationCurve(source.enemySpawnChanceThroughoutDay.keys);
                Moon.spawnableOutsideObjects = new SpawnableOutsideObjectWithRarity[0];
                Moon.canSpawnMold = false;
                Moon.randomWeathers = new RandomWeatherWithVariables[0];
                Moon.currentWeather = LevelWeatherType.None;
                Moon.overrideWeather = true;
                Moon.overrideWeatherType = LevelWeatherType.None;
                // Keeps the cloned level alive across scene loads, as is done for the
                // ExtendedLevel and mod below.
                Object.DontDestroyOnLoad(Moon);

                var extended = ScriptableObject.CreateInstance<ExtendedLevel>();
                extended.SelectableLevel = Moon;
                extended.name = "PalinodeExtendedLevel";
                extended.RoutePrice = 1250;
                extended.OverrideDynamicRiskLevelAssignment = true;
                extended.GenerateAutomaticConfigurationOptions = false;
                extended.OverrideCameraFarPlaneDistanceOutside = 450f;
                Object.DontDestroyOnLoad(extended);
                var mod = ExtendedMod.Create("Palinode", "Palinode", new ExtendedContent[] { extended });
                Object.DontDestroyOnLoad(mod);
                // The Contains check keeps the mod from being listed twice.
                if (!PatchedContent.ExtendedMods.Contains(mod)) PatchedContent.ExtendedMods.Add(mod);
                Log.LogInfo("Registered PALINODE: SS / 1250 credits / 26-32 scrap / 2.5x scrap value. Dungeon selection is left to Random_Interiors.");
            }
            catch (Exception ex) { Moon = null; Log.LogError("Palinode registration failed: " + ex); }
        }
    }

    [HarmonyPatch(typeof(RoundManager), "GenerateNewFloor")]
    internal static class BuildExterior
    {
        /// <summary>
        /// Priority.First runs this prefix ahead of other prefixes on GenerateNewFloor.
        /// </summary>
        [HarmonyPriority(Priority.First)]
        private static void Prefix()
        {
            if (!Plugin.Active || Plugin.World != null) return;
            // Failures are logged and swallowed, so floor generation still goes ahead without the
            // exterior.
            try { Exterior.Build(); }
            catch (Exception ex) { Plugin.Log.LogError("Palinode exterior build failed: " + ex); }
        }
    }

    [HarmonyPatch(typeof(RoundManager), "SpawnScrapInLevel")]
    internal static class ValuableScrap
    {
        /// <summary>
        /// __state carries the original multiplier to the Finalizer. A null value means nothing was
        /// changed.
        /// </summary>
        private static void Prefix(RoundManager __instance, out float? __state)
        {
            __state = null;
            if (!Plugin.Active) return;
            __state = __instance.scrapValueMultiplier;
            // For example, a multiplier of 0.4 becomes 1.0 for this call.
            __instance.scrapValueMultiplier *= 2.5f;
        }

        /// <summary>
        /// The Finalizer runs even when SpawnScrapInLevel throws, so the multiplier is always
        /// restored. Returning __exception passes any error on unchanged.
        /// </summary>
        private static Exception Finalizer(RoundManager __instance, float? __state, Exception __exception)
        {
            if (__state != null) __instance.scrapValueMultiplier = __state.Value;
            return __exception;
        }
    }
}
