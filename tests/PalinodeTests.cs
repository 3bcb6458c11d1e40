/*
 * Exercises the Palinode plugin against one shared game. The Host static constructor boots the
 * game, loads the plugin assembly and runs LethalLevelLoader setup once, keeping the console
 * output as BootLog. Each test reaches a moon through Host.Round, then drives time with Land and
 * Run in quarter-second frames. Every test changes the same singletons, such as the ship's level
 * list, RoundManager and the local player, so parallel runs are disabled for the assembly. Several
 * tests put back what they alter, such as the Experimentation name or the scrap list.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx;
using HarmonyLib;
using LethalLevelLoader;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Palinode.Tests
{
    // One game for the whole run, booted and loaded once, as Harmony patches apply once per process.
    internal static class Host
    {
        /// <summary>
        /// The first test that touches Host triggers the static constructor, so this text is
        /// captured once and shared by the whole run.
        /// </summary>
        public static readonly string BootLog;
        /// <summary>
        /// Setup runs after the plugin is loaded, because the stub raises onBeforeSetup first and
        /// only then appends each registered ExtendedLevel to the ship's level list.
        /// </summary>
        static Host() => BootLog = Capture(() => { Game.Boot(); PluginLoader.Load(typeof(Plugin).Assembly); LethalLevelLoader.Plugin.Setup(); });

        public static StartOfRound Ship => StartOfRound.Instance;

        /// <summary>
        /// Console.Out is swapped for a StringWriter while the action runs. The finally puts the
        /// previous writer back even when the action throws, so later output is not lost.
        /// </summary>
        public static string Capture(Action action)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { action(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        /// <summary>
        /// A moon that is still loaded is left first, so each call starts unloaded. beforeFloor
        /// runs after the scene exists but before GenerateNewFloor, so a test can remove objects
        /// the floor generation relies on. The returned Plugin.World is null when nothing was
        /// built.
        /// </summary>
        public static Exterior Round(string planet, Action<Scene> beforeFloor = null)
        {
            if (Game.MoonScene.isLoaded) Game.Leave();
            var scene = Game.Route(planet);
            beforeFloor?.Invoke(scene);
            RoundManager.Instance.GenerateNewFloor();
            return Plugin.World;
        }

        /// <summary>
        /// Lands the ship at 0.1 of the day and runs a single frame, because Run(.25f) gives
        /// seconds * 4 = 1 iteration.
        /// </summary>
        public static void Land()
        {
            Ship.shipHasLanded = true;
            TimeOfDay.Instance.normalizedTimeOfDay = .1f;
            Run(.25f);
        }

        public static void Run(float seconds)
        {
            // Frames are always 0.25 s long. Run(2) gives 8 frames and Run(1.25f) gives 5. A
            // fractional remainder adds a whole frame, so 0.3 s gives 2 (i = 0 and 1 are both
            // below 1.2). Zero or negative time runs no frame.
            for (int i = 0; i < seconds * 4; i++) Engine.Frame(.25f);
        }

        /// <summary>
        /// Single throws when there is no root with that name or more than one, so a renamed or
        /// duplicated object fails the test outright.
        /// </summary>
        public static GameObject Root(Scene scene, string name) => scene.GetRootGameObjects().Single(g => g.name == name);
    }

    public class PalinodeTests
    {
        [Fact]
        public void LoadsAsBepInExPluginAndPatchesTheRound()
        {
            Assert.Contains("[Info :Palinode] PALINODE 0.2.0 loaded.", Host.BootLog);
            Assert.Single(Object.FindObjectsOfType<Plugin>());
            // Both RoundManager methods must carry a patch owned by the plugin's Harmony id.
            foreach (var method in new[] { "GenerateNewFloor", "SpawnScrapInLevel" })
                Assert.Contains("local.palinode.moon", Harmony.GetPatchInfo(AccessTools.Method(typeof(RoundManager), method)).Owners);
        }

        [Fact]
        public void SetupRegistersPalinodeOnceAsATitanClone()
        {
            var titan = Host.Ship.levels.Single(l => l.PlanetName == "8 Titan");
            // A second Setup checks that registration happens once: the last assertion requires
            // exactly one Palinode entry in the ship's levels.
            LethalLevelLoader.Plugin.Setup();
            var moon = Plugin.Moon;
            Assert.Equal(("074 Palinode", "SS", 26, 33, titan.sceneName), (moon.PlanetName, moon.riskLevel, moon.minScrap, moon.maxScrap, moon.sceneName));
            Assert.Equal(titan.spawnableScrap.Select(s => s.spawnableItem), moon.spawnableScrap.Select(s => s.spawnableItem));
            // Rarities follow Titan's item order, which the previous assertion fixes.
            Assert.Equal(new[] { 30, 3, 40 }, moon.spawnableScrap.Select(s => s.rarity));
            Assert.Equal(new[] { ("ForestGiant", 20), ("MouthDog", 80) }, moon.OutsideEnemies.Select(e => (e.enemyType.enemyName, e.rarity)).OrderBy(e => e.Item1));
            Assert.Empty(moon.randomWeathers);
            Assert.Equal(LevelWeatherType.None, moon.overrideWeatherType);
            var mod = Assert.Single(PatchedContent.ExtendedMods);
            Assert.Equal(1250, Assert.IsType<ExtendedLevel>(Assert.Single(mod.ExtendedContents)).RoutePrice);
            Assert.Single(Host.Ship.levels, l => l.PlanetName == "074 Palinode");
        }

        [Fact]
        public void SetupWithoutExperimentationLogsAndALaterSetupRegisters()
        {
            // Simulates a missing Experimentation moon: the registered moon and its mod are
            // removed and Experimentation is renamed so the lookup fails.
            Object.Destroy(Plugin.Moon);
            PatchedContent.ExtendedMods.Clear();
            // Unity's == reports destroyed objects as null, so this filter drops the destroyed
            // moon's entry before Setup runs again.
            Host.Ship.levels = Host.Ship.levels.Where(l => l != null).ToArray();
            var experimentation = Host.Ship.levels.Single(l => l.PlanetName == "41 Experimentation");
            experimentation.PlanetName = "41 Experiment";
            var log = Host.Capture(LethalLevelLoader.Plugin.Setup);
            // The name is restored before any assertion, so a failing assert cannot leave it
            // renamed for later tests.
            experimentation.PlanetName = "41 Experimentation";
            Assert.Contains("[Error:Palinode] Palinode registration failed", log);
            // Uses Unity's equality rather than Assert.Null, which would see a destroyed object as
            // a live reference.
            Assert.True(Plugin.Moon == null);
            Assert.Empty(PatchedContent.ExtendedMods);

            // With the name back, Setup must succeed, so a failed registration leaves nothing that
            // blocks a later one.
            LethalLevelLoader.Plugin.Setup();
            Assert.Equal("074 Palinode", Plugin.Moon.PlanetName);
            Assert.Single(PatchedContent.ExtendedMods);
        }

        [Fact]
        public void ScrapIsWorthMoreOnPalinodeOnlyAndTheMultiplierIsRestored()
        {
            var round = RoundManager.Instance;
            // Expected totals are scaled from this sum: 2.5 times on Palinode and 1 times on
            // Titan.
            float value = Plugin.Moon.spawnableScrap.Sum(s => s.spawnableItem.maxValue);
            Host.Round("074 Palinode");
            round.SpawnScrapInLevel();
            Assert.Equal(2.5f * value, round.totalScrapValue);
            // The multiplier is back to 1 afterwards, so the Palinode boost applies only during
            // the call.
            Assert.Equal(1f, round.scrapValueMultiplier);

            // A null item makes the spawn throw. The check after the finally shows the multiplier
            // is restored even on failure, and the finally removes the bad entry for later tests.
            Plugin.Moon.spawnableScrap.Add(new SpawnableItemWithRarity(null, 1));
            try { Assert.Throws<NullReferenceException>(round.SpawnScrapInLevel); }
            finally { Plugin.Moon.spawnableScrap.RemoveAt(Plugin.Moon.spawnableScrap.Count - 1); }
            Assert.Equal(1f, round.scrapValueMultiplier);

            Host.Round("8 Titan");
            round.SpawnScrapInLevel();
            Assert.Equal(value, round.totalScrapValue);
        }

        [Fact]
        public void GenerateNewFloorBuildsTheExteriorOnceOverTheHiddenScene()
        {
            var world = Host.Round("074 Palinode");
            // A second floor generation must not build another Exterior; the one instance found is
            // still the first.
            RoundManager.Instance.GenerateNewFloor();
            Assert.Same(world, Assert.Single(Object.FindObjectsOfType<Exterior>()));
            var scenery = Host.Root(Game.MoonScene, "Environment");
            Assert.All(scenery.GetComponentsInChildren<Behaviour>(true).Where(b => b is Renderer || b is Collider || b is Light || b is LocalVolumetricFog), b => Assert.False(b.enabled));
            Assert.False(scenery.GetComponent<Terrain>().drawHeightmap);
            // Exactly two inactive objects with the Vanilla prefix, each painted with the Door
            // paint material.
            var doors = world.GetComponentsInChildren<Transform>(true).Where(t => t.name.StartsWith("Vanilla")).ToArray();
            Assert.Equal(2, doors.Length);
            Assert.All(doors, d => Assert.False(d.gameObject.activeSelf));
            Assert.All(doors, d => Assert.Equal("Door paint", d.GetComponentInChildren<MeshRenderer>(true).sharedMaterial.name));
        }

        [Fact]
        public void NothingIsBuiltOnTitanOrWithoutTheFireExit()
        {
            // Titan yields no world and leaves no Exterior behind.
            Assert.Null(Host.Round("8 Titan"));
            Assert.Empty(Object.FindObjectsOfType<Exterior>());

            Exterior world = null;
            var log = Host.Capture(() => world = Host.Round("074 Palinode", scene =>
            {
                // Removing the fire exit and clearing floorGenerated shows that floor generation
                // still completes while logging the missing pair and building nothing.
                Object.Destroy(Host.Root(scene, "EntranceTeleportB"));
                RoundManager.Instance.floorGenerated = false;
            }));
            Assert.Contains("Entrance pair missing", log);
            Assert.Null(world);
            Assert.True(RoundManager.Instance.floorGenerated);
        }

        [Fact]
        public void LandingLaysOutTheDistrictAndMovesDoorsAndNodes()
        {
            var world = Host.Round("074 Palinode");
            var log = Host.Capture(() => { Host.Land(); Host.Run(2); });
            // The moon title line appears exactly once across landing and two more seconds.
            Assert.Single(log.Split('\n'), l => l.Contains("074 PALINODE / SS"));
            foreach (var door in Object.FindObjectsOfType<EntranceTeleport>())
            {
                // The main entrance (id 0) belongs 25 units forward of Ramp and the fire exit 15
                // units right. The door's height is removed before the distance check.
                var at = world.Ramp + (door.entranceId == 0 ? world.Forward * 25 : world.Right * 15);
                Assert.True(Vector3.Distance(at, door.transform.position - Vector3.up * door.transform.position.y) < 1e-3f);
                Assert.True(door.triggerScript.interactable);
                Assert.Equal(door.entranceId == 0 ? "Enter observatory : [LMB]" : "Use fire exit : [LMB]", door.triggerScript.hoverTip);
                var box = door.triggerScript.GetComponent<BoxCollider>();
                Assert.True(box.enabled && box.isTrigger);
                // The entrance point sits 1.55 units back from the door and 0.2 up, facing along
                // -Forward.
                Assert.True(Vector3.Distance(at - world.Forward * 1.55f + Vector3.up * .2f, door.entrancePoint.position) < 1e-3f);
                Assert.Equal(Quaternion.LookRotation(-world.Forward), door.entrancePoint.rotation);
            }
            var nodes = GameObject.FindGameObjectsWithTag("OutsideAINode");
            Assert.Equal(6, nodes.Length);
            for (int i = 0; i < nodes.Length; i++)
            {
                var offset = nodes[i].transform.position - world.Ramp;
                // The horizontal distance of node i from Ramp is 48 + (i mod 5) * 29, giving 48,
                // 77, 106, 135, 164 and then 48 again for the sixth node, compared to 2 decimal
                // places.
                Assert.Equal(48 + i % 5 * 29, Math.Sqrt(offset.x * offset.x + offset.z * offset.z), 2);
            }
        }

        [Fact]
        public void ADoorWithoutATriggerLogsAndDisablesTheExterior()
        {
            Exterior world = null;
            var log = Host.Capture(() =>
            {
                // Removing entrance A's trigger must log door id 0 and leave the Exterior
                // disabled.
                world = Host.Round("074 Palinode", scene => Object.Destroy(Host.Root(scene, "EntranceTeleportA").GetComponent<InteractTrigger>()));
                Host.Land();
            });
            Assert.Contains("Door has no interaction trigger: 0", log);
            Assert.False(world.enabled);
        }

        [Fact]
        public void TheNegativeTideHurtsOnlyInTheOpen()
        {
            var world = Host.Round("074 Palinode");
            Host.Land();
            var player = Host.Ship.localPlayerController;
            var open = world.Ramp - world.Right * 30 + world.Forward * 30;
            player.isInHangarShipRoom = false;
            player.transform.position = open;
            // With server time 760 at 0.1 of the day, thirty seconds in the open leave health at
            // 100.
            NetworkManager.Singleton.ServerTime.Time = 72 * 10 + 40;
            Host.Run(30);
            Assert.Equal(100, player.health);

            TimeOfDay.Instance.normalizedTimeOfDay = .4f;
            NetworkManager.Singleton.ServerTime.Time = 72 * 20 + 46;
            var tips = Host.Capture(() => Host.Run(12));
            // IndexOf returns -1 for a missing tip, so the range fails unless both tips appear and
            // the bell tip comes first.
            Assert.InRange(tips.IndexOf("TIDE BELL / SEEK AMBER"), 0, tips.IndexOf("NEGATIVE TIDE"));
            int health = player.health;
            Host.Run(2);
            // At 0.4 of the day, two seconds in the open cost 40 health.
            Assert.Equal(health - 40, player.health);

            health = player.health;
            // Each shelter is tried in turn and keeps health unchanged: 11 units forward of Ramp,
            // above the ship's landing point, then inside the factory.
            foreach (var shelter in new Action[] { () => player.transform.position = world.Ramp + world.Forward * 11, () => player.transform.position = Host.Ship.shipLandingPosition.position + Vector3.up, () => player.isInsideFactory = true })
            {
                shelter();
                Host.Run(2);
                Assert.Equal(health, player.health);
            }

            player.isInsideFactory = false;
            player.transform.position = open;
            TimeOfDay.Instance.normalizedTimeOfDay = .7f;
            player.health = 100;
            // Health is sampled only after a first two-second run, so the measured span lies
            // wholly at 0.7 and must cost 50.
            Host.Run(2);
            health = player.health;
            Host.Run(2);
            Assert.Equal(health - 50, player.health);

            player.health = 100;
            // 13 units below the sheltered spot, five frames later the player is dead from
            // gravity.
            player.transform.position = world.Ramp + world.Forward * 11 - Vector3.up * 13;
            Host.Run(1.25f);
            Assert.True(player.isPlayerDead);
            Assert.Equal(CauseOfDeath.Gravity, player.causeOfDeath);
        }

        [Fact]
        public void DistrictLightsAndSkyFollowThePlayerInAndOut()
        {
            var world = Host.Round("074 Palinode");
            Host.Land();
            var lights = world.GetComponentsInChildren<Light>();
            var sky = world.GetComponentInChildren<Volume>();
            Assert.NotEmpty(lights);
            // Lights and the sky volume are enabled only while the player is outside; each state
            // is checked after one frame.
            foreach (bool inside in new[] { true, false })
            {
                Host.Ship.localPlayerController.isInsideFactory = inside;
                Host.Run(.25f);
                Assert.All(lights, l => Assert.Equal(!inside, l.enabled));
                Assert.Equal(!inside, sky.enabled);
            }
        }

        [Fact]
        public void UnloadingTheMoonReleasesEverythingAndTheNextRoundBuildsAfresh()
        {
            var world = Host.Round("074 Palinode");
            Host.Land();
            // The material is kept so the test can check that leaving the moon destroys it too.
            var stone = world.GetComponentsInChildren<MeshRenderer>().Select(r => r.sharedMaterial).First(m => m.name == "Salt-scoured limestone");
            Game.Leave();
            Assert.Null(Plugin.World);
            Assert.True(world == null && stone == null);
            // No navmesh must remain within 12 units of the ship's landing point.
            Assert.False(NavMesh.SamplePosition(Host.Ship.shipLandingPosition.position, out _, 12, NavMesh.AllAreas));

            var next = Host.Round("074 Palinode");
            Assert.NotNull(next);
            // The next Palinode round builds a new Exterior rather than reusing the destroyed one.
            Assert.NotSame(world, next);
        }
    }
}
