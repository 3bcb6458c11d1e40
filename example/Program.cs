// The host's part: boots the game stand-in, loads Palinode as BepInEx does, runs LethalLevelLoader's setup and plays two rounds on 074 Palinode.
using System;
using System.Linq;
using BepInEx;
using Palinode;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;

Game.Boot();
// Loading comes before LethalLevelLoader.Plugin.Setup. The stub loader runs each plug-in's Awake
// as it adds the component, so Palinode has started before that setup runs.
PluginLoader.Load(typeof(Plugin).Assembly);
LethalLevelLoader.Plugin.Setup();
var ship = StartOfRound.Instance;
var round = RoundManager.Instance;
var player = ship.localPlayerController;
Console.WriteLine("Moons: " + string.Join(", ", ship.levels.Select(l => l.PlanetName)));

// The second pass repeats every step after Game.Leave, so it also checks that routing and landing
// work again once the first round's scene is gone.
for (int n = 1; n <= 2; n++)
{
    Console.WriteLine($"== Round {n}: routing to 074 Palinode ==");
    Game.Route("074 Palinode");
    round.GenerateNewFloor();
    round.SpawnScrapInLevel();
    Console.WriteLine($"Scrap total {round.totalScrapValue}, multiplier back to {round.scrapValueMultiplier}");
    ship.shipHasLanded = true;
    TimeOfDay.Instance.normalizedTimeOfDay = .1f;
    // The stub NetworkManager adds each frame's deltaTime to ServerTime, so after Run(.5f) the
    // clock reads 0.5.
    NetworkManager.Singleton.ServerTime.Time = 0;
    Run(.5f);
    // Single() throws unless exactly one active Exterior exists, so this also checks that landing
    // built one and only one.
    var world = Object.FindObjectsOfType<Exterior>().Single();
    player.isInHangarShipRoom = false;
    // Puts the player 30 m along -Right and 30 m along Forward from the ramp.
    player.transform.position = world.Ramp - world.Right * 30 + world.Forward * 30;
    Run(20);
    Status("calm, 10% of the day, in the open");
    TimeOfDay.Instance.normalizedTimeOfDay = .4f;
    // This is 764 s, so the clock reads 770 after Run(6) and 780 after the following Run(10).
    NetworkManager.Singleton.ServerTime.Time = 72 * 10 + 44;
    Run(6);
    Status("the tide bell, in the open");
    Run(10);
    Status("the negative tide, in the open");
    // The point 11 m along Forward from the ramp is the spot the status lines call the refuge.
    player.transform.position = world.Ramp + world.Forward * 11;
    Run(3);
    Status("the negative tide, in the refuge 11 m ahead of the ramp");
    player.isInsideFactory = true;
    Run(2);
    Status("inside the facility");
    player.isInsideFactory = false;
    Run(1);
    Status("back outside, in the refuge");
    ship.shipIsLeaving = true;
    Run(1);
    Game.Leave();
    // FindObjectsOfType counts only live, active objects, so this shows how many Exterior
    // components outlived the unload.
    Console.WriteLine($"The ship left and the moon's scene unloaded: {Object.FindObjectsOfType<Exterior>().Length} exteriors remain");
}

void Run(float seconds)
{
    // Steps in fixed 0.25 s frames, rounding up, so Run(.5f) runs 2 frames and Run(20) runs 80.
    // Because 0.25 adds exactly in float, no frame is lost to drift.
    for (float t = 0; t < seconds; t += .25f) Engine.Frame(.25f);
}

void Status(string where)
{
    var world = Object.FindObjectsOfType<Exterior>().Single();
    // All() gives true when there are no lights, and inactive children are skipped, so their
    // lights are not checked.
    bool lights = world.GetComponentsInChildren<Light>().All(l => l.enabled);
    // Finds the Volume on the Exterior's object or an active child. If there is none, this gives
    // null and throws.
    bool sky = world.GetComponentInChildren<Volume>().enabled;
    Console.WriteLine($"  {where}: health {player.health}, district lights {(lights ? "on" : "off")}, sky volume {(sky ? "on" : "off")}, bell volume {world.GetComponent<AudioSource>().volume}");
}
