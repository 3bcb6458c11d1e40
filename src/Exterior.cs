/*
 * Generates a procedural exterior district over a moon scene and runs a tide hazard on it. Build
 * finds the scene and its two building entrances, and Create hides the scene's own scenery, copies
 * the vanilla door models and sets up materials, sky and a looping hum. Update calls AnchorDoors
 * once the ship has landed. AnchorDoors derives a frame from the ship, builds the district, moves
 * the doors, renders the queued geometry, bakes the navmesh and relocates the outside AI nodes.
 * Geometry helpers queue meshes per material in batches until Flush, and solid pieces add navmesh
 * sources for BakeNavMesh. Everything generated is kept in owned so OnDestroy can free it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using TMPro;
using GameNetcodeStuff;
using Unity.Netcode;
using HarmonyLib;
namespace Palinode{public sealed class Exterior:MonoBehaviour{
/// <summary>
/// owned lists each generated mesh, material, texture, clip, profile and navmesh data so OnDestroy
/// can destroy them; navigation keeps the navmesh instances added by BakeNavMesh so they can be
/// removed.
/// </summary>
readonly List<UnityEngine.Object>owned=new List<UnityEngine.Object>();readonly List<NavMeshDataInstance>navigation=new List<NavMeshDataInstance>();
/// <summary>
/// sources gets one box per solid piece and is consumed by BakeNavMesh; shelters holds refuge
/// centres at ground height for Sheltered.
/// </summary>
readonly List<NavMeshBuildSource>sources=new List<NavMeshBuildSource>();readonly List<Vector3>shelters=new List<Vector3>();
/// <summary>
/// ramp, forward and right form the frame that P maps local coordinates through; Create sets them
/// to world axes and AnchorDoors replaces them with the ship-derived frame.
/// </summary>
EntranceTeleport[]entrances;Vector3 origin,ramp,forward,right;
Material stone,trim,bronze,dark,floor,water,amber,cyan,red,window,tideMaterial;
/// <summary>
/// wasInside remembers the last inside-factory state so the district lights switch only on a
/// change; anchored gates most of Update; announced and tideWarned are one-shot flags.
/// </summary>
Transform halo;Volume skyVolume;AudioSource hum;Light[]districtLights;bool wasInside,anchored,announced,tideWarned;
/// <summary>
/// lastStage starts at -1 so the first computed stage counts as a change; exposure counts
/// continuous seconds of exposure and damageTimer builds up to a one-second damage tick.
/// </summary>
float landedAt,damageTimer,exposure;int lastStage=-1;
/// <summary>
/// Meshes wait here, grouped by material, until Flush combines them into a few renderers.
/// </summary>
readonly Dictionary<Material,List<CombineInstance>>batches=new Dictionary<Material,List<CombineInstance>>();
/// <summary>
/// Keyed by entranceId, 0 for the main entrance and 1 for the fire exit, filled by
/// CaptureNativeDoors.
/// </summary>
readonly Dictionary<int,GameObject>nativeDoors=new Dictionary<int,GameObject>();
readonly Dictionary<int,Vector3>nativeDoorSizes=new Dictionary<int,Vector3>();
/// <summary>
/// Every coordinate goes through P, so x runs along right, y up and z along forward from the ramp;
/// this must run after AnchorDoors has set the frame, or the district is laid out on world axes.
/// </summary>
void BuildDistrict(){
B("Shallow mirror basin",0,.006f,15,440,.012f,440,water);
B("Observatory court",0,.028f,7,57,.055f,61,floor);
B("Ship apron",0,.031f,-10,27,.062f,30,floor);
// side takes -1 then 1, mirroring each piece across the forward axis.
for(int side=-1;side<=1;side+=2){
B("Court border",side*28,.05f,7,.5f,.1f,61,trim);B("Bronze inlay",side*3.3f,.066f,12.5f,.1f,.035f,25,bronze);B("Drain",side*3.65f,.066f,12,.35f,.035f,24,dark);
// 64 grates at 0.36 m steps span z from 0 to 22.68, within the 24 m drain centred at z=12.
for(int d=0;d<64;d++)B("Drain grate",side*3.65f,.091f,d*.36f,.4f,.028f,.045f,bronze);
// The five stations sit at p = 3, 7.5, 12, 16.5 and 21.
for(int b=0;b<5;b++){float p=3+b*4.5f;B("Mooring bollard",side*5.5f,.4f,p,.45f,.8f,.45f,bronze,true);B("Bollard cap",side*5.5f,.84f,p,.65f,.1f,.65f,trim);B("Route inset light",side*3.3f,.09f,p,.16f,.02f,.48f,amber);}
}
for(int s=-2;s<=2;s++)B("Apron seam",s*5,.07f,-8,.07f,.035f,22,bronze);
for(int side=-1;side<=1;side+=2){
B("Observatory wing",side*15,10,30,19,20,10,stone,true);B("Terraced plinth",side*15,.5f,26,20,1,14,dark,true);
B("Wing lower cornice",side*15,4.7f,24.6f,19.7f,.6f,1,trim);B("Wing upper cornice",side*15,19.6f,24.5f,20,.8f,1.4f,trim);
for(int i=0;i<4;i++){
// Buttresses step outward 4.2 m, at 8.8, 13, 17.2 and 21.4 from the axis.
float x=side*(8.8f+i*4.2f);
B("Facade buttress",x,10,24.1f,.7f,19,1.6f,trim,true);B("Bronze rib",x,11,23.25f,.12f,16,.12f,bronze);
B("Tall lancet glass",x+side*1.8f,12.5f,24.88f,2.5f,10.5f,.1f,window);
for(int h=0;h<5;h++)B("Window transom",x+side*1.8f,8.4f+h*2,24.75f,2.6f,.1f,.2f,bronze);
B("Window mullion",x+side*1.8f,12.5f,24.7f,.14f,10.8f,.25f,trim);
}
}
// Imposing but legible entrance; native doors are aligned at the gap later.
B("Entrance left wall",-3.85f,2.2f,25.5f,4.3f,4.4f,1,stone,true);B("Entrance right wall",3.85f,2.2f,25.5f,4.3f,4.4f,1,stone,true);B("Entrance lintel",0,4.6f,25.5f,12,.8f,1.4f,trim,true);
// RingMesh builds rings in its local XY plane, so Facing stands them upright in the right/up plane
// and facing along forward.
Arc("Observatory outer archivolt",P(0,18,30),14.8f,2.2f,5,0,360,stone,Facing);Arc("Carved outer ring",P(0,18,27.3f),15.6f,.4f,.6f,0,360,trim,Facing);
Arc("Inner bronze rim",P(0,18,27.1f),13.4f,.3f,.3f,0,360,bronze,Facing);Arc("Phosphor measuring ring",P(0,18,26.9f),12.8f,.08f,.08f,0,360,cyan,Facing);
// Sixty ticks at 6° each; each fifth one (12 in all) runs from 12.25 to 12.85 instead of 12.55 and
// is wider and amber.
for(int s=0;s<60;s++){float a=s*Mathf.PI*2/60;Vector3 d=right*Mathf.Cos(a)+Vector3.up*Mathf.Sin(a);Beam("Instrument graduation",P(0,18,26.7f)+d*12.25f,P(0,18,26.7f)+d*(s%5==0?12.85f:12.55f),s%5==0?.14f:.06f,.08f,s%5==0?amber:bronze);}
// halo is kept so Update can turn this ring around its local forward axis.
GameObject rotating=new GameObject("The stopped hour moves backwards");rotating.transform.SetParent(transform);rotating.transform.position=P(0,18,29);rotating.transform.rotation=Facing;halo=rotating.transform;
// The orrery ring gets its own renderer and stays out of the batches, since combined meshes could
// not be rotated on their own.
Mesh orrery=RingMesh(9,.13f,.2f,0,360,120);owned.Add(orrery);rotating.AddComponent<MeshFilter>().sharedMesh=orrery;rotating.AddComponent<MeshRenderer>().sharedMaterial=bronze;
Arc("Second eccentric orbit",P(2,18,30),7.5f,.17f,.25f,0,360,bronze,Facing*Quaternion.Euler(15,25,0));
Arc("Suspended pupil",P(0,18,31),3.3f,.2f,.5f,0,360,amber,Facing);
// The aperture sits 32 m forward, behind the rings at 26.7 to 31.
B("Central black aperture",0,18,32,4,4,.2f,dark);
Label("P A L I N O D E",0,5.4f,24.7f,10,new Color(.85f,.8f,.65f));Label("T I D A L   O B S E R V A T O R Y   /   0 7 4",0,4.15f,24.6f,2.6f,new Color(.8f,.72f,.5f));
// Only dresses the main door gap: the entrance walls' inner faces are at x = ±1.7, and AnchorDoors
// places the native door at P(0,0,25).
Door(0,25,true);
// Fourteen connected columns with lintels and raised flying ribs.
for(int side=-1;side<=1;side+=2)for(int i=0;i<7;i++){
// Each step moves 2.6 m outward, 5.8 m back and 0.8 m taller: i=0 gives x=±17, z=17, h=13 and i=6
// gives x=±32.6, z=-17.8, h=17.8.
float x=side*(17+i*2.6f),z=17-i*5.8f,h=13+i*.8f;
B("Colonnade foot",x,.6f,z,2.4f,1.2f,2.4f,dark,true);B("Salt column",x,h/2,z,1.2f,h,1.4f,stone,true);B("Column collar",x,3,z,1.6f,.35f,1.8f,trim);B("Column capital",x,h,z,2.2f,.6f,2.5f,trim);
// The centre is 7 m outward and the quadrant is chosen per side so the arc's end at 180° (side 1)
// or 0° (side -1) lands exactly on the column top at h-1, rising 7 m above the point 7 m outward.
Arc("Flying tidal rib",P(x+side*7,h-1,z),7,1,1.4f,side>0?90:0,90,stone,Facing);
Arc("Rib bronze lining",P(x+side*7,h-1,z-.74f),6.4f,.1f,.12f,side>0?90:0,90,bronze,Facing);
// Lamps go on columns 0, 2, 4 and 6 of each row.
if(i%2==0)Lamp(x,3.7f,z-1,true,650);
// Each lintel runs from capital i to the next column's capital, so the last column has none.
if(i<6)Beam("Arcade lintel",P(x,h,z),P(side*(17+(i+1)*2.6f),h+.8f,17-(i+1)*5.8f),1.4f,.8f,trim);
}
// Fire exit pavilion to the right of the ramp.
B("Exit house left",11.95f,3.3f,2.6f,3.5f,6.6f,6,stone,true);B("Exit house right",18.05f,3.3f,2.6f,3.5f,6.6f,6,stone,true);
B("Exit house rear",15,3.3f,5.5f,8,6.6f,.7f,stone,true);B("Exit door head",15,4.5f,.05f,2.8f,2.5f,.7f,stone,true);
B("Pavilion copper roof",15,6.8f,2.5f,9,.5f,7,bronze);B("Pavilion cornice",15,6.4f,2.5f,9.4f,.35f,7.4f,trim);
Arc("Exit fanlight",P(15,4.5f,-.37f),1.4f,.18f,.1f,0,180,bronze,Facing);Door(15,0,false);
Label("F I R E   E X I T",15,4.1f,-.44f,3.8f,new Color(1,.65f,.4f));
Label("01 / SURFACE RETURN",15,5.1f,-.44f,1.8f,new Color(.75f,.76f,.66f));
// Each Refuge call also registers a shelter for the tide damage check.
Refuge(0,22);Refuge(0,11);Refuge(15,-3);Refuge(7,-3);
// Arrows run from x=3 to x=11.8 toward the fire exit at x=15.
for(int i=0;i<5;i++)B("Exit route arrow",3+i*2.2f,.08f,-1.2f,.7f,.025f,.17f,red);
Label("MAIN / 25 m",-4,1.3f,2,2.2f,new Color(.93f,.72f,.37f));

// Salt garden beds beside the court, placed away from both doors.
for(int side=-1;side<=1;side+=2)for(int i=0;i<4;i++){
// i%2 alternates beds between 9 and 12 m out; z goes 5, 9, 13, 17.
float x=side*(9+i%2*3),z=5+i*4;
B("Salt garden basin",x,.45f,z,2,.9f,2.5f,stone,true);B("Black salt soil",x,.92f,z,1.7f,.08f,2.2f,dark);
// n%3-1 and n%2 scatter the five reeds over a small grid; each reed leans 0.2 m to the right and
// its branch alternates left and right.
for(int n=0;n<5;n++){Vector3 q=P(x+(n%3-1)*.35f,.94f,z+(n%2-.5f)*.6f);Beam("Bleached reed",q,q+Vector3.up*(.8f+n*.2f)+right*.2f,.04f,.04f,trim);Beam("Reed branch",q+Vector3.up*.5f,q+Vector3.up*1.1f+right*(n%2==0?.4f:-.4f),.025f,.025f,trim);}
}
for(int side=-1;side<=1;side+=2){B("Bench seat",side*9,1,0,3,.22f,1,bronze,true);B("Bench foot",side*10,.45f,0,.2f,.9f,.7f,bronze,true);B("Bench foot",side*8,.45f,0,.2f,.9f,.7f,bronze,true);}

// A wide ring of drowned towers around the district.
System.Random rng=new System.Random(74074);
for(int i=0;i<28;i++){
// Radius falls in 190–201 m, height in 15–44 m and width in 5–11 m.
float angle=i*Mathf.PI*2/28,radius=190+rng.Next(12);
float x=Mathf.Cos(angle)*radius,z=Mathf.Sin(angle)*radius,h=15+rng.Next(30),w=5+rng.Next(7);
B("Drowned perimeter tower",x,h/2,z,w,h,w,stone);
B("Tower crown",x,h,z,w+1,.8f,w+1,trim);B("Flood line",x,3,z,w+.1f,.45f,w+.1f,bronze);
// Each tower gets a column of windows on one face.
for(int row=0;row<h/4-1;row++){B("Recessed tower window",x,4+row*3.5f,z-w/2-.03f,w*.5f,1.8f,.08f,window);B("Tower sill",x,3+row*3.5f,z-w/2-.12f,w*.6f,.18f,.35f,trim);}
if(i%3==0)Arc("Broken distant arch",P(x+w,8,z),w,1.1f,2,15,140,stone,Facing);
}
// An inverted sea hangs overhead, with city blocks suspended from it.
B("Inverted sea",0,76,15,510,1,510,water);
// The extra 90° about X lays these rings flat just below the sea, each 0.08 m lower than the last.
for(int i=0;i<8;i++)Arc("Sea surface ripple",P(0,75.4f-i*.08f,17),20+i*13,.15f+i*.05f,.08f,0,360,i%3==0?cyan:bronze,Facing*Quaternion.Euler(90,0,0));
for(int i=0;i<18;i++){
// Blocks circle z=17 at 48–67 m radius, hanging 12–33 m.
float angle=i*Mathf.PI*2/18,radius=48+rng.Next(20),x=Mathf.Cos(angle)*radius,z=17+Mathf.Sin(angle)*radius,h=12+rng.Next(22);
B("Inverted city block",x,76-h/2,z,6,h,7,stone);B("Inverted foundation",x,75,z,8,2,9,dark);
for(int n=0;n<h/4;n++){B("Hanging archive window",x,74-n*3.5f,z-3.55f,3.4f,1.4f,.09f,window);B("Hanging archive mullion",x,74-n*3.5f,z-3.62f,.12f,1.5f,.12f,bronze);}
// Water falls from the block bottom at 76-h to max(18, 68-h): h=30 gives 46 down to 38 and h=12
// gives 64 down to 56.
Beam("Impossible falling water",P(x,76-h,z),P(x,Mathf.Max(18,68-h),z),.06f,.06f,tideMaterial);
}
// These flat ground rings use tideMaterial, whose emission Update raises during the negative tide.
for(int i=0;i<10;i++)Arc("Tide contour",P(0,.03f,8),34+i*7,.035f,.035f,0,360,tideMaterial,Facing*Quaternion.Euler(90,0,0));
}
/// <summary>
/// Adds the surround, lamps, header light, threshold and sign; the native door itself is placed by
/// PlaceNativeDoor at the same spot.
/// </summary>
void Door(float x,float z,bool main){Material lit=main?amber:red;float span=main?1.88f:1.05f;
for(int side=-1;side<=1;side+=2){B("Native door stone surround",x+side*span,1.75f,z+.2f,.3f,3.5f,.7f,trim,true);Lamp(x+side*(span+.7f),2.7f,z-.3f,main,550);}
B("Door header light",x,3.25f,z-.2f,2.25f,.12f,.14f,lit);B("Entry threshold",x,.045f,z-.35f,2.5f,.09f,1,trim);
Label(main?"ENTRANCE":"EXIT",x,3.65f,z-.38f,2.2f,main?new Color(1,.7f,.35f):new Color(1,.38f,.19f));}
/// <summary>
/// The 5×5 tile matches the ±2.5 m square that Sheltered tests around each stored centre.
/// </summary>
void Refuge(float x,float z){shelters.Add(P(x,0,z));B("Refuge tiled floor",x,.075f,z,5,.04f,5,floor);
for(int side=-1;side<=1;side+=2){B("Refuge border",x+side*2.45f,.102f,z,.08f,.025f,5,amber);B("Refuge border",x,.102f,z+side*2.45f,5,.025f,.08f,amber);B("Refuge pillar",x+side*2.8f,2.1f,z,.25f,4.2f,.3f,bronze,true);}
Arc("Refuge vault",P(x,3.9f,z),2.8f,.22f,1.2f,0,180,trim,Facing);Arc("Refuge vault light",P(x,3.9f,z-.63f),2.6f,.05f,.06f,0,180,amber,Facing);
Label("TIDE REFUGE",x,4.5f,z-.65f,1.6f,new Color(1,.64f,.3f));Lamp(x-2.8f,2.4f,z-.3f,true,450);}
/// <summary>
/// Ready turns true only after AnchorDoors has finished.
/// </summary>
public Vector3 Ramp=>ramp;public Vector3 Forward=>forward;public Vector3 Right=>right;public bool Ready=>anchored;

/// <summary>
/// Throws unless the moon scene is loaded and it holds building entrances with ids 0 and 1;
/// Plugin.World is set before Create runs.
/// </summary>
public static void Build(){
Scene scene=SceneManager.GetSceneByName(Plugin.Moon.sceneName);if(!scene.IsValid()||!scene.isLoaded)throw new InvalidOperationException("Exterior scene missing");
var entrances=UnityEngine.Object.FindObjectsOfType<EntranceTeleport>().Where(e=>e.gameObject.scene==scene&&e.isEntranceToBuilding).ToArray();
if(!entrances.Any(e=>e.entranceId==0)||!entrances.Any(e=>e.entranceId==1))throw new InvalidOperationException("Entrance pair missing");
GameObject root=new GameObject("PALINODE • The Drowned Observatory");SceneManager.MoveGameObjectToScene(root,scene);
var exterior=root.AddComponent<Exterior>();Plugin.World=exterior;exterior.entrances=entrances;exterior.Create(scene);
}
/// <summary>
/// Example: P(15,0,0) is ramp + 15·right, the fire exit position.
/// </summary>
Vector3 P(float x,float y,float z)=>ramp+right*x+Vector3.up*y+forward*z;
Quaternion Facing=>Quaternion.LookRotation(forward,Vector3.up);

/// <summary>
/// Runs before landing while the frame is still world axes, so it only places the foundation in
/// absolute coordinates.
/// </summary>
void Create(Scene scene){
origin=StartOfRound.Instance.shipLandingPosition.position;ramp=origin;forward=Vector3.forward;right=Vector3.right;
// Hide the moon's own scenery, but clone its native door assets for two relocated vanilla-style exits.
foreach(var root in scene.GetRootGameObjects()){
    // The new root is skipped; the `true` arguments reach inactive children too.
    if(root==gameObject)continue;
    foreach(var renderer in root.GetComponentsInChildren<Renderer>(true))renderer.enabled=false;
    foreach(var terrain in root.GetComponentsInChildren<Terrain>(true)){terrain.drawHeightmap=false;terrain.drawTreesAndFoliage=false;}
    foreach(var collider in root.GetComponentsInChildren<Collider>(true))collider.enabled=false;
    foreach(var light in root.GetComponentsInChildren<Light>(true))light.enabled=false;
    foreach(var fog in root.GetComponentsInChildren<LocalVolumetricFog>(true))fog.enabled=false;
}
// The door models are copied from renderers that the loop above has just disabled; the copies get
// fresh renderers.
CaptureNativeDoors(scene);
// The foundation's top lies at origin.y, and Flush draws it at once, before the ship has landed.
CreateMaterials();Box("Basin foundation",origin-Vector3.up*.65f,new Vector3(460,1.3f,460),dark,true,Quaternion.identity);Flush();
CreateAtmosphere();
// 44100 samples at 22050 Hz make a 2 s loop of 110 Hz plus 164.81 Hz at 0.3 weight; the envelope
// .5+.5·sin(πt) is 0.5 at both t=0 and t=2, so the loop point has no jump, and peak amplitude
// stays under 0.09·1.3 = 0.117.
float[]samples=new float[44100];for(int i=0;i<samples.Length;i++){float t=i/22050f;samples[i]=.09f*(Mathf.Sin(t*Mathf.PI*2*110)+.3f*Mathf.Sin(t*Mathf.PI*2*164.81f))*(.5f+.5f*Mathf.Sin(t*Mathf.PI));}
// Volume starts at zero; Update raises it only during tide stages.
AudioClip clip=AudioClip.Create("Observatory tide bell",samples.Length,1,22050,false);clip.SetData(samples,0);owned.Add(clip);hum=gameObject.AddComponent<AudioSource>();hum.clip=clip;hum.loop=true;hum.spatialBlend=0;hum.volume=0;hum.Play();
}
/// <summary>
/// Called once from Update after landing. The ramp is the ground spawn point dropped to the landing
/// height, and forward is the horizontal direction from the ship's middle to it.
/// </summary>
void AnchorDoors(){
StartOfRound ship=StartOfRound.Instance;ramp=ship.groundOutsideShipSpawnPosition.position;ramp.y=origin.y;
// normalized yields a zero vector for a near-zero input, so a squared length under 0.5 catches
// that case; Cross(up, forward) gives the right-hand direction in Unity's left-handed axes.
forward=Vector3.ProjectOnPlane(ramp-ship.middleOfShipNode.position,Vector3.up).normalized;if(forward.sqrMagnitude<.5f)forward=Vector3.forward;right=Vector3.Cross(Vector3.up,forward);
BuildDistrict();BuildOuterDistrict();
foreach(var door in entrances){
// These positions match the Door dressing at (0,25) and (15,0).
Vector3 p=door.entranceId==0?P(0,0,25):P(15,0,0);PlaceNativeDoor(door.entranceId,p);
// Anchor the model, its interaction trigger and the arrival point
// from the same generated frame, sized by the captured native bounds.
Vector3 natural=nativeDoorSizes[door.entranceId],visual=p+Vector3.up*(natural.y*.5f);
// Harmony reflection reads the non-public trigger field; two component lookups act as fallbacks
// before giving up.
InteractTrigger trigger=AccessTools.Field(typeof(EntranceTeleport),"triggerScript").GetValue(door) as InteractTrigger;
if(trigger==null)trigger=door.GetComponent<InteractTrigger>()??door.GetComponentInChildren<InteractTrigger>(true);
if(trigger==null)throw new InvalidOperationException("Door has no interaction trigger: "+door.entranceId);
// The arrival point is detached first, keeping its world position, so moving the door cannot drag
// it along.
Transform arrival=door.entrancePoint;arrival.SetParent(transform,true);
// The trigger is reparented only when it is a separate object, so it can be placed on its own.
if(trigger.transform!=door.transform)trigger.transform.SetParent(transform,true);
door.transform.SetParent(transform,true);door.transform.SetPositionAndRotation(visual,Facing);door.transform.localScale=Vector3.one;
trigger.transform.SetPositionAndRotation(visual,Facing);trigger.transform.localScale=Vector3.one;
// All of the trigger's colliders are disabled, then a single box collider of native width and
// height, 0.48 m deep, becomes the interaction volume.
foreach(var collider in trigger.GetComponentsInChildren<Collider>(true))collider.enabled=false;
BoxCollider entry=trigger.GetComponent<BoxCollider>();if(entry==null)entry=trigger.gameObject.AddComponent<BoxCollider>();
entry.center=Vector3.zero;entry.size=new Vector3(natural.x,natural.y,.48f);entry.isTrigger=true;entry.enabled=true;
// Arrivals land 1.55 m in front of the door on the ramp side, 0.2 m up, facing away from the door.
arrival.SetPositionAndRotation(p-forward*1.55f+Vector3.up*.2f,Quaternion.LookRotation(-forward));
trigger.interactable=true;trigger.hoverTip=door.entranceId==0?"Enter observatory : [LMB]":"Use fire exit : [LMB]";
Plugin.Log.LogInfo("Door "+door.entranceId+" aligned: visual="+visual+" collider="+entry.bounds.center+" arrival="+arrival.position);
}
// Flush draws every queued district mesh; the bake follows only after all solid pieces have added
// their sources.
Flush();BakeNavMesh();
// Move the outside AI nodes onto rings around the district, snapped to the baked navmesh.
GameObject[]nodes=GameObject.FindGameObjectsWithTag("OutsideAINode").Where(x=>x.scene==gameObject.scene).ToArray();
// Nodes spread evenly by angle over five ring radii, 48, 77, 106, 135 and 164 m; Math.Max avoids a
// divide by zero when no nodes exist.
for(int i=0;i<nodes.Length;i++){float a=i*Mathf.PI*2/Math.Max(1,nodes.Length),radius=48+i%5*29;
// A node moves to the nearest navmesh point within 12 m, or stays unsnapped when none is found.
Vector3 p=P(Mathf.Cos(a)*radius,.1f,Mathf.Sin(a)*radius);nodes[i].transform.position=NavMesh.SamplePosition(p,out NavMeshHit hit,12,NavMesh.AllAreas)?hit.position:p;}
// Lights are collected only now, after every lamp exists, for the inside/outside toggle in Update.
districtLights=GetComponentsInChildren<Light>();anchored=true;landedAt=Time.time;
Plugin.Log.LogInfo("PALINODE 0.2 district complete: "+GetComponentsInChildren<Renderer>().Length+" renderers, "+sources.Count+" navigation sources.");}
void BakeNavMesh(){
// The bake volume is 470 × 90 × 470 m centred on the landing position.
var bounds=new Bounds(origin,new Vector3(470,90,470));
// One navmesh is baked per agent settings entry; each non-null result is kept for cleanup.
for(int i=0;i<NavMesh.GetSettingsCount();i++){var data=NavMeshBuilder.BuildNavMeshData(NavMesh.GetSettingsByIndex(i),sources,bounds,Vector3.zero,Quaternion.identity);if(data!=null){owned.Add(data);navigation.Add(NavMesh.AddNavMeshData(data));}}
}

/// <summary>
/// True in the ship room, inside the factory or within the ship bounds, or when the player stands
/// in a refuge's 5×5 square measured along the frame axes; height is ignored.
/// </summary>
bool Sheltered(PlayerControllerB p){
if(p.isInHangarShipRoom||p.isInsideFactory||StartOfRound.Instance.shipBounds.bounds.Contains(p.transform.position))return true;
foreach(var s in shelters){var a=p.transform.position-s;if(Mathf.Abs(Vector3.Dot(a,right))<=2.5f&&Mathf.Abs(Vector3.Dot(a,forward))<=2.5f)return true;}
return false;
}
void Update(){
// StartOfRound can be destroyed during scene/save transitions;
// the Unity override null check covers that stale instance.
if(!Plugin.Active||StartOfRound.Instance==null)return;StartOfRound ship=StartOfRound.Instance;
// A failed anchoring logs the error and disables the component, so Update stops and anchored stays
// false.
if(!anchored&&ship.shipHasLanded){try{AnchorDoors();}catch(Exception e){Plugin.Log.LogError(e);enabled=false;}}
PlayerControllerB local=ship.localPlayerController;
// The exterior sky volume turns off while the local player is inside the building.
if(skyVolume!=null)skyVolume.enabled=local==null||!local.isInsideFactory;
// District lights are switched off while the local player is inside the building.
if(local!=null&&districtLights!=null&&wasInside!=local.isInsideFactory){wasInside=local.isInsideFactory;foreach(var light in districtLights)light.enabled=!wasInside;}
// Before anchoring, after departure, or for a missing, uncontrolled or dead local player, the hum
// is muted and nothing further runs.
if(!anchored||!ship.shipHasLanded||ship.shipIsLeaving||local==null||!local.isPlayerControlled||local.isPlayerDead){if(hum!=null)hum.volume=0;return;}
if(!announced){HUDManager.Instance.DisplayTip("074 PALINODE / SS","The observatory is ahead. Fire exit to the right.\nWhen the tide bell sounds, stand inside an amber refuge.",false,false,"Palinode");announced=true;}
// The tide cycle uses Netcode's shared server time, modulo 72 s.
float day=TimeOfDay.Instance.normalizedTimeOfDay;double cycleTime=NetworkManager.Singleton.ServerTime.Time;float cycle=(float)(cycleTime%72);
// Stage 0 is calm up to 48 s of the cycle, stage 1 warns from 48 to 56 s (the 8 s in the tip) and
// stage 2 is the tide from 56 to 72 s; before 0.3 of the day it stays 0. Seeing stage 1 arms
// tideWarned and stage 0 clears it, so a tide first met without its warning deals no damage.
int stage=day<.3f?0:(cycle<48?0:(cycle<56?1:2));if(stage==0)tideWarned=false;if(stage==1)tideWarned=true;
bool outside=local!=null&&!local.isInsideFactory&&!local.isInHangarShipRoom;
// The tip shows only when the stage changes while the player is outside.
if(stage!=lastStage&&outside&&stage>0)HUDManager.Instance.DisplayTip(stage==1?"TIDE BELL / SEEK AMBER":"NEGATIVE TIDE",stage==1?"The sea falls in 8 seconds. Reach a lit refuge or the ship.":"Remain inside the amber border until the bell stops.",true,false,"PalinodeTide");
// The hum plays at 0.28 during the warning and 0.4 during the tide, and only outside.
lastStage=stage;hum.volume=outside&&stage>0?(stage==1?.28f:.4f):0;
// The ring turns 0.8° per second of server time.
if(halo!=null)halo.localRotation=Facing*Quaternion.AngleAxis((float)(cycleTime*.8f),Vector3.forward);
// The water texture scrolls 0.001 UV per second of server time.
if(water!=null)water.SetTextureOffset("_BaseColorMap",new Vector2((float)(cycleTime*.001f),0));
if(tideMaterial!=null)tideMaterial.SetColor("_EmissiveColor",(stage==2?new Color(.25f,.9f,1):new Color(.03f,.15f,.17f))*(stage==2?2:.4f));
// Negative tide: after the warning, unsheltered players outside take damage every second.
bool exposed=stage==2&&tideWarned&&!Sheltered(local)&&Time.time-landedAt>12f;exposure=exposed?exposure+Time.deltaTime:0;
// Damage runs on a one-second tick; exposure must exceed 1 s, so a hit needs over a second of
// continuous exposure. It deals 20, or 25 from 0.65 of the day on, and only the owner applies it.
damageTimer+=Time.deltaTime;if(damageTimer>=1){damageTimer=0;
 if(exposed&&exposure>1&&local.IsOwner)local.DamagePlayer(day>=.65f?25:20,true,true,CauseOfDeath.Burning,0,false,Vector3.zero);
 // Falling far below the basin is fatal.
 if(!local.isInsideFactory&&local.transform.position.y<origin.y-12f&&local.IsOwner)local.DamagePlayer(100,true,true,CauseOfDeath.Gravity);
}
}

/// <summary>
/// Removes the navmesh instances and destroys every owned asset; Plugin.World is cleared only if it
/// still points here.
/// </summary>
void OnDestroy(){foreach(var n in navigation)if(n.valid)n.Remove();foreach(var o in owned)if(o!=null)UnityEngine.Object.Destroy(o);if(Plugin.World==this)Plugin.World=null;}
// ── Procedural HDRP surface and geometry system ───────────────────────────────
Material Surface(string name,Color color,float smooth,float metal,int texture){
var mat=new Material(Shader.Find("HDRP/Lit"));mat.name=name;owned.Add(mat);
mat.SetColor("_BaseColor",color);mat.SetFloat("_Smoothness",smooth);mat.SetFloat("_Metallic",metal);
if(texture>=0){
var tex=new Texture2D(512,512,TextureFormat.RGBA32,true){name=name+" patina",wrapMode=TextureWrapMode.Repeat,anisoLevel=4};
var colors=new Color[512*512];
var normal=new Texture2D(512,512,TextureFormat.RGBA32,true,true){wrapMode=TextureWrapMode.Repeat,anisoLevel=4};
var normals=new Color[512*512];float[]height=new float[512*512];System.Random noise=new System.Random(74074+texture);
for(int y=0;y<512;y++)for(int x=0;x<512;x++){
float grain=Mathf.PerlinNoise(x*.071f,y*.071f)*.26f+Mathf.PerlinNoise(x*.31f,y*.31f)*.12f,stain=Mathf.PerlinNoise(x*.014f,y*.038f);
// Courses are 64 px tall and odd courses shift by 64, so the 128 px blocks stagger.
int course=y/64,block=(x+course%2*64)%128;
// Type 0 joints are 3 px lines; type 1 joints are a 2 px grid every 64 px.
bool joint=texture==0?(y%64<3||block<3):texture==1&&(x%64<2||y%64<2);
float ripple=Mathf.Sin(x*.09f+Mathf.Sin(y*.055f)*4)+Mathf.Sin(y*.12f+x*.023f);
float tone=joint?.23f:.52f+grain;if(texture==2)tone=.55f+grain+ripple*.06f;if(texture==3)tone=.5f+grain+(x%32<2?.18f:0);
float speck=(float)noise.NextDouble()*.1f;Color c=new Color(tone+speck,tone+speck,tone+speck);
// Low stain values blend toward green patina; water is left untouched.
if(stain<.48f&&texture!=2)c=Color.Lerp(c,new Color(.23f,.36f,.31f),(.48f-stain)*1.7f);
if(texture==3&&stain>.55f)c=Color.Lerp(c,new Color(.41f,.24f,.12f),(stain-.55f)*2);
// Joints get zero height so the normal map shows them recessed.
colors[y*512+x]=c;height[y*512+x]=texture==2?ripple*.06f:joint?0:grain+.3f;
}
for(int y=0;y<512;y++)for(int x=0;x<512;x++){
// Central differences wrap with (x+511)%512 for x-1, so the normal map tiles seamlessly.
float dx=(height[y*512+(x+1)%512]-height[y*512+(x+511)%512])*1.4f,dy=(height[(y+1)%512*512+x]-height[(y+511)%512*512+x])*1.4f;
Vector3 dir=new Vector3(-dx,-dy,1).normalized;normals[y*512+x]=new Color(dir.x*.5f+.5f,dir.y*.5f+.5f,dir.z*.5f+.5f,1);
}
// Apply(true, true) builds mipmaps and drops the CPU-side pixel copy.
tex.SetPixels(colors);tex.Apply(true,true);normal.SetPixels(normals);normal.Apply(true,true);owned.Add(tex);owned.Add(normal);
mat.SetTexture("_BaseColorMap",tex);mat.SetTexture("_NormalMap",normal);mat.SetFloat("_NormalScale",texture==2?.7f:.45f);mat.EnableKeyword("_NORMALMAP_TANGENT_SPACE");
}
return mat;
}
/// <summary>
/// Emissive materials carry no texture and get colour × strength as emission.
/// </summary>
Material Emission(string name,Color color,float strength){var m=Surface(name,color,.45f,.15f,-1);m.SetColor("_EmissiveColor",color*strength);m.SetFloat("_EmissiveExposureWeight",.4f);return m;}
void CreateMaterials(){
 // Materials use generated procedural patina textures.
 stone=Surface("Salt-scoured limestone",new Color(.64f,.67f,.61f),.32f,0,0);
 trim=Surface("Pale carved travertine",new Color(.82f,.76f,.61f),.45f,.05f,0);
 floor=Surface("Rain-dark observatory tiles",new Color(.48f,.54f,.49f),.48f,.08f,1);
 bronze=Surface("Oxidised bronze",new Color(.36f,.47f,.37f),.63f,.65f,3);dark=Surface("Deep basalt",new Color(.22f,.28f,.28f),.35f,.05f,0);
 water=Surface("Tidal mirror",new Color(.1f,.29f,.31f),.94f,.7f,2);amber=Emission("Amber refuge lamps",new Color(1,.53f,.15f),3.0f);
 cyan=Emission("Sea phosphor",new Color(.32f,.87f,.85f),1.5f);red=Emission("Exit vermilion",new Color(.95f,.16f,.07f),1.6f);
 window=Emission("Archive glass",new Color(.18f,.37f,.37f),.22f);tideMaterial=Emission("Negative tide veins",new Color(.03f,.15f,.17f),.4f);
}
/// <summary>
/// AddMesh takes ownership of the mesh and queues it with its world matrix under its material.
/// </summary>
void AddMesh(Mesh mesh,Material material,Matrix4x4 matrix){owned.Add(mesh);if(!batches.ContainsKey(material))batches.Add(material,new List<CombineInstance>());batches[material].Add(new CombineInstance{mesh=mesh,transform=matrix});}
/// <summary>
/// Builds a 24-vertex box, four per face so each face has flat normals. UVs run to a quarter of the
/// face size in metres, so textures repeat every 4 m.
/// </summary>
void Box(string name,Vector3 center,Vector3 size,Material material,bool solid,Quaternion rotation){
var mesh=new Mesh{name=name};List<Vector3>verts=new List<Vector3>();List<Vector2>uvs=new List<Vector2>();List<int>tris=new List<int>();
Vector3[]dirs={Vector3.right,-Vector3.right,Vector3.up,-Vector3.up,Vector3.forward,-Vector3.forward};
// Top and bottom faces use right as their first edge axis and side faces use up × normal; the
// second axis is normal × first.
foreach(var n in dirs){Vector3 axis=Mathf.Abs(n.y)>.5f?Vector3.right:Vector3.Cross(Vector3.up,n),axis2=Vector3.Cross(n,axis);Vector3 a=Vector3.Scale(axis,size)*.5f,b=Vector3.Scale(axis2,size)*.5f;Vector3 c=Vector3.Scale(n,size)*.5f;int i=verts.Count;verts.Add(c-a-b);verts.Add(c+a-b);verts.Add(c+a+b);verts.Add(c-a+b);float u=a.magnitude*.5f,v=b.magnitude*.5f;uvs.Add(Vector2.zero);uvs.Add(new Vector2(u,0));uvs.Add(new Vector2(u,v));uvs.Add(new Vector2(0,v));tris.AddRange(new int[]{i,i+1,i+2,i,i+2,i+3});}
mesh.SetVertices(verts);mesh.SetUVs(0,uvs);mesh.SetTriangles(tris,0);mesh.RecalculateNormals();mesh.RecalculateTangents();
// The matrix carries no scale because the vertices are already sized.
var finalMatrix=Matrix4x4.TRS(center,rotation,Vector3.one);
// Batched meshes have no collision; solid pieces get a matching box collider and navmesh source.
AddMesh(mesh,material,finalMatrix);if(solid){var col=new GameObject(name+" collision");col.transform.SetParent(transform);col.transform.SetPositionAndRotation(center,rotation);col.layer=LayerMask.NameToLayer("Room");col.AddComponent<BoxCollider>().size=size;sources.Add(new NavMeshBuildSource{shape=NavMeshBuildSourceShape.Box,transform=finalMatrix,size=size,area=0});}
}
/// <summary>
/// B places a box in frame coordinates and turns it with Facing.
/// </summary>
void B(string name,float x,float y,float z,float sx,float sy,float sz,Material mat,bool solid=false){Box(name,P(x,y,z),new Vector3(sx,sy,sz),mat,solid,Facing);}
/// <summary>
/// The box's depth axis runs from a to b, centred midway, with length equal to their distance.
/// </summary>
void Beam(string name,Vector3 a,Vector3 b,float width,float depth,Material material,bool solid=false){Box(name,(a+b)*.5f,new Vector3(width,depth,Vector3.Distance(a,b)),material,solid,Quaternion.LookRotation(b-a));}
/// <summary>
/// Each of segments+1 steps adds four vertices, inner and outer radius at front and back depth;
/// quads link consecutive steps on all four sides, and the ends are left open. Angles are in
/// degrees.
/// </summary>
Mesh RingMesh(float radius,float width,float depth,float start,float sweep,int segments){
var verts=new List<Vector3>();var uvs=new List<Vector2>();var tris=new List<int>();
for(int s=0;s<=segments;s++){float a=(start+s*sweep/segments)*Mathf.Deg2Rad;for(int q=0;q<4;q++){float r=radius+(q==0||q==3?-width*.5f:width*.5f);verts.Add(new Vector3(Mathf.Cos(a)*r,Mathf.Sin(a)*r,q<2?-depth*.5f:depth*.5f));uvs.Add(new Vector2(s*radius*sweep*Mathf.Deg2Rad/segments/4,q*.25f));}if(s!=segments)for(int q=0;q<4;q++){int i=s*4+q,j=s*4+(q+1)%4;tris.AddRange(new[]{i,j,j+4,i,j+4,i+4});}}
var mesh=new Mesh();mesh.SetVertices(verts);mesh.SetUVs(0,uvs);mesh.SetTriangles(tris,0);mesh.RecalculateNormals();mesh.RecalculateTangents();return mesh;
}
/// <summary>
/// One segment per 4° with at least 12: a full ring gets 90, a half ring 45 and a 90° arc 22.
/// </summary>
void Arc(string name,Vector3 center,float radius,float width,float depth,float start,float sweep,Material material,Quaternion rot){var mesh=RingMesh(radius,width,depth,start,sweep,Mathf.Max(12,(int)(sweep/4)));mesh.name=name;AddMesh(mesh,material,Matrix4x4.TRS(center,rot,Vector3.one));}
/// <summary>
/// Each material's meshes merge in chunks of 200 into one renderer per chunk with 32-bit indices;
/// water casts no shadows. Clearing batches keeps a later Flush from drawing them twice.
/// </summary>
void Flush(){foreach(var pair in batches)for(int n=0;n<pair.Value.Count;n+=200){var chunk=pair.Value.GetRange(n,Math.Min(200,pair.Value.Count-n));var mesh=new Mesh{indexFormat=UnityEngine.Rendering.IndexFormat.UInt32,name="PALINODE batched "+pair.Key.name};mesh.CombineMeshes(chunk.ToArray(),true,true);owned.Add(mesh);var go=new GameObject(mesh.name);go.transform.SetParent(transform,false);go.AddComponent<MeshFilter>().sharedMesh=mesh;var renderer=go.AddComponent<MeshRenderer>();renderer.sharedMaterial=pair.Key;renderer.shadowCastingMode=pair.Key==water?UnityEngine.Rendering.ShadowCastingMode.Off:UnityEngine.Rendering.ShadowCastingMode.On;}batches.Clear();}
/// <summary>
/// The housing and glass are batched; a separate point light with 10 m range and no shadows is set
/// in lumens.
/// </summary>
void Lamp(float x,float y,float z,bool warm,float intensity=350){B("Brass lamp housing",x,y,z,.42f,.85f,.45f,bronze);B("Lamp glass",x,y,z-.245f,.27f,.56f,.04f,warm?amber:cyan);var go=new GameObject("Observatory lantern");go.transform.SetParent(transform);go.transform.position=P(x,y,z-.4f);var l=go.AddComponent<Light>();l.type=LightType.Point;l.color=warm?new Color(1,.56f,.25f):new Color(.36f,.8f,.86f);l.range=10;l.shadows=LightShadows.None;go.AddComponent<HDAdditionalLightData>().SetIntensity(intensity,LightUnit.Lumen);}
/// <summary>
/// The font material is copied so _CullMode 0, which draws both faces, affects only this label.
/// </summary>
void Label(string words,float x,float y,float z,float size,Color color){var go=new GameObject("Sign • "+words);go.transform.SetParent(transform);go.transform.SetPositionAndRotation(P(x,y,z),Facing);var t=go.AddComponent<TextMeshPro>();t.text=words;t.fontSize=size;t.alignment=TextAlignmentOptions.Center;t.color=color;t.rectTransform.sizeDelta=new Vector2(24,5);t.enableWordWrapping=false;t.fontSharedMaterial=new Material(t.fontSharedMaterial);owned.Add(t.fontSharedMaterial);t.fontSharedMaterial.SetFloat("_CullMode",0);}
void CreateAtmosphere(){
// A global volume at priority 500 carries the exterior sky, fog and exposure; Update toggles it
// indoors.
var go=new GameObject("PALINODE exterior atmosphere");go.transform.SetParent(transform);go.layer=0;skyVolume=go.AddComponent<Volume>();skyVolume.isGlobal=true;skyVolume.priority=500;
var profile=ScriptableObject.CreateInstance<VolumeProfile>();owned.Add(profile);skyVolume.sharedProfile=profile;
var env=profile.Add<VisualEnvironment>(true);env.skyType.Override(3);
var sky=profile.Add<GradientSky>(true);sky.top.Override(new Color(.018f,.065f,.095f));sky.middle.Override(new Color(.22f,.39f,.42f));sky.bottom.Override(new Color(.06f,.13f,.16f));sky.gradientDiffusion.Override(1);sky.exposure.Override(1.4f);
// Distance fog lets the seawall fade into grey-green air; volumetric fog stays off.
var fog=profile.Add<Fog>(true);fog.enabled.Override(true);fog.meanFreePath.Override(420);fog.baseHeight.Override(origin.y-10);fog.maximumHeight.Override(origin.y+100);fog.color.Override(new Color(.15f,.29f,.31f));fog.albedo.Override(new Color(.5f,.67f,.67f));fog.enableVolumetricFog.Override(false);
var exposure=profile.Add<Exposure>(true);
// Fixed exposure for the exterior.
exposure.mode.Override(ExposureMode.Fixed);exposure.fixedExposure.Override(9.5f);
var bloom=profile.Add<Bloom>(true);bloom.intensity.Override(.2f);bloom.threshold.Override(1.2f);
var colour=profile.Add<ColorAdjustments>(true);colour.saturation.Override(-8);colour.contrast.Override(12);
// Both directional lights are created here; Directional picks the shadow mode from the name.
Directional("Pale tide sun",new Color(1,.83f,.63f),6500,new Vector3(38,-35,0));
Directional("Ocean fill",new Color(.36f,.68f,.82f),4500,new Vector3(60,145,0));
}
void Directional(string name,Color color,float lux,Vector3 angle){var go=new GameObject(name);go.transform.SetParent(transform);go.transform.rotation=Quaternion.Euler(angle);var l=go.AddComponent<Light>();l.type=LightType.Directional;l.color=color;l.shadows=name=="Ocean fill"?LightShadows.None:LightShadows.Soft;go.AddComponent<HDAdditionalLightData>().SetIntensity(lux,LightUnit.Lux);}
/// <summary>
/// Resources.FindObjectsOfTypeAll also finds inactive containers; each must exist in this scene and
/// hold meshes, or anchoring cannot go ahead.
/// </summary>
void CaptureNativeDoors(Scene scene){
// Visual clones replace the two usable doors and inherit the vanilla model and materials.
foreach(int id in new[]{0,1}){
string containerName=id==0?"OutsideEntranceVisualDoorsContainer":"FireExitDoorContainer";
Transform container=Resources.FindObjectsOfTypeAll<Transform>()
    .FirstOrDefault(t=>t.gameObject.scene==scene&&t.name==containerName);
if(container==null)throw new InvalidOperationException("Missing vanilla visual door container: "+containerName);
// For the main entrance, renderers named "Plane" are excluded.
MeshRenderer[]source=container.GetComponentsInChildren<MeshRenderer>(true).Where(r=>r.GetComponent<MeshFilter>()!=null&&(id==1||r.name!="Plane")).ToArray();
if(source.Length==0)throw new InvalidOperationException("Vanilla door has no mesh");
// The union of all mesh bounds sets the pivot at bottom centre, so placing the pivot on the ground
// stands the door on it.
Bounds b=source[0].bounds;foreach(var renderer in source)b.Encapsulate(renderer.bounds);
Vector3 pivotPoint=new Vector3(b.center.x,b.min.y,b.center.z);
GameObject pivot=new GameObject(id==0?"Vanilla main entrance":"Vanilla fire exit");pivot.transform.SetParent(transform);
pivot.transform.position=pivotPoint;
// The pivot's parent is unscaled, so each copy takes its source's world transform and lossy scale.
foreach(var renderer in source){GameObject clone=new GameObject(renderer.name);clone.transform.SetParent(pivot.transform,false);clone.transform.position=renderer.transform.position;clone.transform.rotation=renderer.transform.rotation;clone.transform.localScale=renderer.transform.lossyScale;clone.AddComponent<MeshFilter>().sharedMesh=renderer.GetComponent<MeshFilter>().sharedMesh;clone.AddComponent<MeshRenderer>().sharedMaterials=renderer.sharedMaterials;}
nativeDoors[id]=pivot;
// The main entrance model faces along X, so its X and Z extents are swapped.
nativeDoorSizes[id]=new Vector3(id==0?b.size.z:b.size.x,b.size.y,id==0?b.size.x:b.size.z);
// The copy stays hidden until PlaceNativeDoor moves and shows it.
pivot.SetActive(false);Plugin.Log.LogInfo("Preserved vanilla door "+id+": "+source.Length+" meshes; dimensions="+nativeDoorSizes[id]);
}
}
void PlaceNativeDoor(int id,Vector3 p){
// FromToRotation turns the model's own facing onto -forward, toward the ramp side.
GameObject g=nativeDoors[id];Vector3 native=id==0?Vector3.right:Vector3.back; // facing of the main / fire exit door models
g.transform.SetPositionAndRotation(p,Quaternion.FromToRotation(native,-forward));g.SetActive(true);
}
/// <summary>
/// Lays out the outer roads, aqueduct, halls, docks, cloister, residences, seawall and ground
/// debris in the same frame.
/// </summary>
void BuildOuterDistrict(){
// A planned ~430 m district: continuous roads, rings, docks, an aqueduct, residences,
// institutions and a perimeter. Compositions reuse a common vocabulary.
B("Northern processional avenue",0,.08f,110,14,.12f,160,floor);B("Southern service avenue",0,.08f,-100,14,.12f,150,floor);
B("Western aqueduct road",-105,.08f,0,196,.12f,14,floor);B("Eastern quay road",110,.08f,-12,185,.12f,14,floor);
for(int side=-1;side<=1;side+=2){
B("Outer ring north south",side*160,.08f,0,12,.12f,330,floor);B("Outer ring east west",0,.08f,side*160,330,.12f,12,floor);
// Twelve kerbs per side run from z=35 to 156 on both avenues; every third adds refuges at z = 35,
// 68, 101 and 134, mirrored to give 16.
for(int i=0;i<12;i++){float z=35+i*11;B("Avenue kerb",side*7.3f,.16f,z,.45f,.3f,10,trim,true);B("Service kerb",side*7.3f,.16f,-z,.45f,.3f,10,trim,true);if(i%3==0){Refuge(side*12,z);Refuge(side*12,-z);}}
// Quay kerbs sit at x = 42 to 156; refuges go at i = 0, 2, 4 and 6.
for(int i=0;i<7;i++){float x=42+i*19;B("Quay kerb",side*x,.16f,7.4f,17,.3f,.45f,trim,true);if(i%2==0)Refuge(side*x,-18);}
}
// An aqueduct arcade along the western side.
for(int i=0;i<10;i++){
// Piers stand every 20 m from z=-90 to 90; arches and channel centre 10 m ahead, and the 90° Y
// turn makes the arches span along forward.
float z=-90+i*20;B("Aqueduct pier base",-83,.8f,z,6,1.6f,6,dark,true);B("Aqueduct pier",-83,9,z,3.5f,18,4,stone,true);B("Aqueduct capital",-83,18,z,5.4f,.7f,5.4f,trim);
Arc("Lower aqueduct arch",P(-83,8,z+10),10,1.6f,3,0,180,stone,Facing*Quaternion.Euler(0,90,0));Arc("Upper aqueduct arch",P(-83,21,z+10),10,1.0f,2.5f,0,180,trim,Facing*Quaternion.Euler(0,90,0));
B("Aqueduct channel",-83,31,z+10,5,1.4f,21,bronze);for(int side=-1;side<=1;side+=2)B("Channel parapet",-83+side*2.7f,32,z+10,.4f,2,21,stone);
}
// Working halls around the district.
Hall(-126,48,26,38,13,"PUMP HOUSE / 03");Hall(-128,-55,30,35,17,"SALT EXCHANGE");Hall(97,45,34,44,16,"TIDAL FREIGHT / 06");Hall(146,-65,31,47,20,"ARCHIVE ANNEX");Hall(75,-95,24,29,11,"SIGNAL WORKS");
// Freight docks with cranes and containers.
for(int i=0;i<5;i++){float x=80+i*23;B("Dock foot",x,1,108,5,2,6,stone,true);B("Crane mast",x,11,108,1,20,1,bronze,true);Beam("Crane jib",P(x,20,108),P(x-14,20,108),.8f,.8f,bronze);Beam("Crane diagonal",P(x,12,108),P(x-13,20,108),.25f,.25f,bronze);Beam("Hanging chain",P(x-13,20,108),P(x-13,5,108),.07f,.07f,dark);Arc("Crane hook",P(x-13,4.5f,108),.6f,.1f,.12f,200,220,bronze,Facing);for(int c=0;c<3;c++){float z=90+c*5;B("Cargo crate",x,1.5f,z,3,3,3,bronze,true);for(int b=-1;b<=1;b++)B("Crate band",x+b*1.1f,1.5f,z-1.52f,.1f,3,.08f,trim);}}
// A long cloister court to the north, around a fallen celestial wheel.
B("Cloister court",0,.08f,130,70,.12f,65,floor);for(int side=-1;side<=1;side+=2)for(int i=0;i<6;i++){float z=101+i*11;B("Cloister column",side*31,6,z,1.5f,12,1.5f,stone,true);B("Cloister base",side*31,.5f,z,2.3f,1,2.3f,trim,true);Arc("Cloister arch",P(side*31,7,z+5.5f),5.5f,.8f,1.4f,0,180,stone,Facing*Quaternion.Euler(0,90,0));B("Cloister roof",side*31,13,z,8,.5f,11,bronze);}
// The wheel and its inner ring tilt in different directions to look fallen.
Arc("Fallen celestial wheel",P(0,15,140),14,1.3f,3,0,360,stone,Facing*Quaternion.Euler(0,20,20));Arc("Inner celestial wheel",P(0,15,140),11,.3f,.5f,0,360,cyan,Facing*Quaternion.Euler(35,-25,0));B("Instrument pedestal",0,1,140,17,2,10,stone,true);Label("THE SEA REMEMBERS",0,2.7f,134,5,new Color(.75f,.83f,.72f));
Refuge(0,115);Refuge(-25,145);Refuge(25,145);
// Residences on both sides of the southern avenue.
for(int i=0;i<3;i++)for(int side=-1;side<=1;side+=2)Hall(side*(40+i*34),-135,21,30,12+i*5,"RESIDENCE / "+(i+1));
// Maritime rim: a masonry seawall with buttresses and dark masses beyond it.
for(int side=-1;side<=1;side+=2){
// The walls stand at ±215 with 434 m spans, so they close the corners.
B("Seawall north south",side*215,3,0,4,6,434,stone,true);B("Seawall east west",0,3,side*215,434,6,4,stone,true);
B("Seawall coping",side*215,6.2f,0,4.8f,.6f,434,trim);B("Seawall coping",0,6.2f,side*215,434,.6f,4.8f,trim);
for(int i=0;i<15;i++){float a=-196+i*28;B("Retaining buttress",side*211,4,a,5,8,3,stone,true);B("Retaining buttress",a,4,side*211,3,8,5,stone,true);float h=32+i*17%38;B("Beyond the seawall",side*229,h/2,a,19,h,18,dark);B("Beyond the seawall",a,h/2,side*229,18,h,19,dark);}
}
// Scattered broken paving and debris away from the main roads.
GroundWear();
}
/// <summary>
/// Each front and rear half-wall is width/2-3 wide, centred width/4+1.5 out, leaving a 6 m central
/// opening: width 26 puts the halves from ±3 to ±13. The head over each opening spans 0.4 to 1.0 of
/// height.
/// </summary>
void Hall(float x,float z,float width,float length,float height,string name){
for(int side=-1;side<=1;side+=2){
 // Side walls, and front and rear walls around a central opening.
 B(name+" side wall",x+side*width/2,height/2,z,1.2f,height,length,stone,true);B(name+" front wall",x+side*(width/4+1.5f),height/2,z-length/2,width/2-3,height,1.2f,stone,true);B(name+" rear wall",x+side*(width/4+1.5f),height/2,z+length/2,width/2-3,height,1.2f,stone,true);
 B("Hall cornice",x+side*width/2,height,z,2,.6f,length+1,trim);
 for(int i=0;i<4;i++){float a=z-length/2+4+i*(length-8)/3;B("Hall buttress",x+side*(width/2+.65f),height*.5f,a,1.3f,height,1.4f,trim,true);B("Inner pilaster",x+side*(width/2-.8f),height*.45f,a,.5f,height*.9f,1,bronze);}
}
B(name+" floor",x,.06f,z,width,.12f,length,floor);B("Hall entrance head",x,height*.7f,z-length/2,6,height*.6f,1.2f,stone,true);B("Hall rear head",x,height*.7f,z+length/2,6,height*.6f,1.2f,stone,true);
// Pitched bronze roof trusses make the silhouette less box-like.
for(int i=0;i<5;i++){float a=z-length/2+i*length/4;Beam("Roof truss left",P(x-width/2,height,a),P(x,height+4,a),.5f,.6f,bronze);Beam("Roof truss right",P(x,height+4,a),P(x+width/2,height,a),.5f,.6f,bronze);Beam("Roof tie",P(x-width/2,height,a),P(x+width/2,height,a),.25f,.25f,bronze);}
// A refuge is placed 5 m in front of each hall's entrance.
Label(name,x,height*.63f,z-length/2-.7f,4,new Color(.8f,.75f,.55f));Lamp(x-4,3,z-length/2-1,true,700);Lamp(x+4,3,z-length/2-1,true,700);Refuge(x,z-length/2-5);
}
/// <summary>
/// The fixed seed fixes the debris. Positions are whole metres in [-200,200], skipping the central
/// strips, the 40×45 core and 10 m bands around the outer ring roads at ±160. Rotations draw from
/// the same rng only for placed pieces, and every fifth index adds a solid debris block.
/// </summary>
void GroundWear(){System.Random r=new System.Random(749);
 for(int i=0;i<270;i++){float x=r.Next(-200,201),z=r.Next(-200,201);if(Mathf.Abs(x)<20||Mathf.Abs(z)<23||(Mathf.Abs(x)<40&&Mathf.Abs(z)<45)||Mathf.Abs(Mathf.Abs(x)-160)<10||Mathf.Abs(Mathf.Abs(z)-160)<10)continue;float s=.4f+(float)r.NextDouble()*2f;Box("Broken paving",P(x,.08f,z),new Vector3(s,.12f,s*.65f),i%3==0?trim:stone,false,Facing*Quaternion.Euler(0,r.Next(180),0));if(i%5==0)Box("Salt debris",P(x,.25f,z),new Vector3(.7f,.5f,1.2f),stone,true,Facing*Quaternion.Euler(0,r.Next(180),0));}
}
}}
