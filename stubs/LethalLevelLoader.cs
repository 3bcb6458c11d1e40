// Replacement for LethalLevelLoader (outside code that can't be had here): a small working replacement, not the library.
// Plugin.Setup raises onBeforeSetup, then hands each registered ExtendedLevel's SelectableLevel to the game's list of moons.
using System;using System.Collections.Generic;using System.Linq;using UnityEngine;
namespace LethalLevelLoader{
public class ExtendedContent:ScriptableObject{}
public class ExtendedLevel:ExtendedContent{public SelectableLevel SelectableLevel;public int RoutePrice;public bool OverrideDynamicRiskLevelAssignment,GenerateAutomaticConfigurationOptions=true;public float OverrideCameraFarPlaneDistanceOutside;}
public class ExtendedMod:ScriptableObject{public string ModName,AuthorName;public List<ExtendedContent>ExtendedContents;
public static ExtendedMod Create(string modName,string authorName,ExtendedContent[]extendedContents){var mod=CreateInstance<ExtendedMod>();mod.name=mod.ModName=modName;mod.AuthorName=authorName;mod.ExtendedContents=extendedContents.ToList();return mod;}}
public static class PatchedContent{public static readonly List<ExtendedMod>ExtendedMods=new List<ExtendedMod>();}
public static class Plugin{public static event Action onBeforeSetup;
public static void Setup(){onBeforeSetup?.Invoke();var ship=StartOfRound.Instance;
foreach(var level in PatchedContent.ExtendedMods.SelectMany(m=>m.ExtendedContents).OfType<ExtendedLevel>())if(!ship.levels.Contains(level.SelectableLevel))ship.levels=ship.levels.Append(level.SelectableLevel).ToArray();}}}
