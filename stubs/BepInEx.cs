// Stand-in for BepInEx, the plug-in loader: a plain stand-in, not BepInEx. PluginLoader.Load adds each [BepInPlugin] class of an assembly to a manager GameObject, as the loader does at start-up.
using System;using System.Linq;using System.Reflection;using BepInEx.Logging;using UnityEngine;
namespace BepInEx{
[AttributeUsage(AttributeTargets.Class)]public class BepInPlugin:Attribute{public string GUID,Name,Version;public BepInPlugin(string guid,string name,string version){GUID=guid;Name=name;Version=version;}}
[AttributeUsage(AttributeTargets.Class,AllowMultiple=true)]public class BepInDependency:Attribute{public enum DependencyFlags{HardDependency=1}public string DependencyGUID;public DependencyFlags Flags;public BepInDependency(string guid,DependencyFlags flags){DependencyGUID=guid;Flags=flags;}}
public abstract class BaseUnityPlugin:MonoBehaviour{protected ManualLogSource Logger{get;}protected BaseUnityPlugin(){Logger=new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);}}
/// <summary>
/// Dependencies are not read here, and plug-ins load in type order. BepInEx instead sorts them by
/// BepInDependency and skips one missing a hard dependency.
/// </summary>
public static class PluginLoader{public static void Load(Assembly assembly){var manager=new GameObject("BepInEx_Manager");foreach(var type in assembly.GetTypes().Where(t=>t.IsSubclassOf(typeof(BaseUnityPlugin))&&t.GetCustomAttribute<BepInPlugin>()!=null))manager.AddComponent(type);}}}
namespace BepInEx.Logging{
public class ManualLogSource{readonly string source;public ManualLogSource(string sourceName){source=sourceName;}public void LogInfo(object data)=>Log("Info",data);public void LogError(object data)=>Log("Error",data);void Log(string level,object data)=>Console.WriteLine($"[{level,-5}:{source}] {data}");}}
