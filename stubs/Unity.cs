// Stand-in for the Unity engine (UnityEngine with SceneManagement, AI, Rendering, HDRP, TextMeshPro and Netcode): a plain stand-in, not Unity, that lets Palinode's code run.
// Live objects are tracked, the maths is real, Engine.Frame advances one frame; the rest stores what it is given.
using System;using System.Collections.Generic;using System.Linq;using System.Reflection;
namespace UnityEngine{
public struct Vector2{public float x,y;public Vector2(float x,float y){this.x=x;this.y=y;}public static Vector2 zero=>default;}
public struct Vector3{public float x,y,z;public Vector3(float x,float y,float z){this.x=x;this.y=y;this.z=z;}
public static Vector3 zero=>default;public static Vector3 one=>new Vector3(1,1,1);public static Vector3 up=>new Vector3(0,1,0);public static Vector3 right=>new Vector3(1,0,0);public static Vector3 forward=>new Vector3(0,0,1);public static Vector3 back=>new Vector3(0,0,-1);
public static Vector3 operator+(Vector3 a,Vector3 b)=>new Vector3(a.x+b.x,a.y+b.y,a.z+b.z);public static Vector3 operator-(Vector3 a,Vector3 b)=>new Vector3(a.x-b.x,a.y-b.y,a.z-b.z);public static Vector3 operator-(Vector3 a)=>new Vector3(-a.x,-a.y,-a.z);
public static Vector3 operator*(Vector3 a,float d)=>new Vector3(a.x*d,a.y*d,a.z*d);public static Vector3 operator/(Vector3 a,float d)=>new Vector3(a.x/d,a.y/d,a.z/d);
public float sqrMagnitude=>x*x+y*y+z*z;public float magnitude=>(float)Math.Sqrt(sqrMagnitude);public Vector3 normalized=>magnitude>1e-5f?this/magnitude:zero;
public static float Dot(Vector3 a,Vector3 b)=>a.x*b.x+a.y*b.y+a.z*b.z;public static Vector3 Cross(Vector3 a,Vector3 b)=>new Vector3(a.y*b.z-a.z*b.y,a.z*b.x-a.x*b.z,a.x*b.y-a.y*b.x);
public static Vector3 Scale(Vector3 a,Vector3 b)=>new Vector3(a.x*b.x,a.y*b.y,a.z*b.z);public static float Distance(Vector3 a,Vector3 b)=>(a-b).magnitude;public static Vector3 ProjectOnPlane(Vector3 v,Vector3 n)=>v-n*(Dot(v,n)/Dot(n,n));
internal static Vector3 Min(Vector3 a,Vector3 b)=>new Vector3(Math.Min(a.x,b.x),Math.Min(a.y,b.y),Math.Min(a.z,b.z));internal static Vector3 Max(Vector3 a,Vector3 b)=>new Vector3(Math.Max(a.x,b.x),Math.Max(a.y,b.y),Math.Max(a.z,b.z));
public override string ToString()=>$"({x:F2}, {y:F2}, {z:F2})";}
public struct Quaternion{public float x,y,z,w;public Quaternion(float x,float y,float z,float w){this.x=x;this.y=y;this.z=z;this.w=w;}public static Quaternion identity=>new Quaternion(0,0,0,1);
public static Quaternion operator*(Quaternion a,Quaternion b)=>new Quaternion(a.w*b.x+a.x*b.w+a.y*b.z-a.z*b.y,a.w*b.y-a.x*b.z+a.y*b.w+a.z*b.x,a.w*b.z+a.x*b.y-a.y*b.x+a.z*b.w,a.w*b.w-a.x*b.x-a.y*b.y-a.z*b.z);
public static Quaternion AngleAxis(float degrees,Vector3 axis){axis=axis.normalized;float h=degrees*Mathf.Deg2Rad/2,s=(float)Math.Sin(h);return new Quaternion(axis.x*s,axis.y*s,axis.z*s,(float)Math.Cos(h));}
public static Quaternion Euler(float x,float y,float z)=>AngleAxis(y,Vector3.up)*AngleAxis(x,Vector3.right)*AngleAxis(z,Vector3.forward);public static Quaternion Euler(Vector3 e)=>Euler(e.x,e.y,e.z);
public static Quaternion FromToRotation(Vector3 from,Vector3 to){Vector3 a=from.normalized,b=to.normalized,c=Vector3.Cross(a,b);float d=Vector3.Dot(a,b);if(d<-.99999f){c=Vector3.Cross(a,Vector3.up);return AngleAxis(180,c.sqrMagnitude<1e-6f?Vector3.right:c);}float n=(float)Math.Sqrt(c.sqrMagnitude+(1+d)*(1+d));return new Quaternion(c.x/n,c.y/n,c.z/n,(1+d)/n);}
public static Quaternion LookRotation(Vector3 forward)=>LookRotation(forward,Vector3.up);
public static Quaternion LookRotation(Vector3 forward,Vector3 upwards){Vector3 f=forward.normalized,r=Vector3.Cross(upwards,f);if(f.sqrMagnitude==0)return identity;r=r.sqrMagnitude<1e-9f?Vector3.right:r.normalized;Vector3 u=Vector3.Cross(f,r);float t=r.x+u.y+f.z,s;
if(t>0){s=(float)Math.Sqrt(t+1)*2;return new Quaternion((u.z-f.y)/s,(f.x-r.z)/s,(r.y-u.x)/s,s/4);}
if(r.x>u.y&&r.x>f.z){s=(float)Math.Sqrt(1+r.x-u.y-f.z)*2;return new Quaternion(s/4,(u.x+r.y)/s,(f.x+r.z)/s,(u.z-f.y)/s);}
if(u.y>f.z){s=(float)Math.Sqrt(1+u.y-r.x-f.z)*2;return new Quaternion((u.x+r.y)/s,s/4,(f.y+u.z)/s,(f.x-r.z)/s);}
s=(float)Math.Sqrt(1+f.z-r.x-u.y)*2;return new Quaternion((f.x+r.z)/s,(f.y+u.z)/s,s/4,(r.y-u.x)/s);}}
public struct Matrix4x4{public float m00,m01,m02,m03,m10,m11,m12,m13,m20,m21,m22,m23,m33;
public static Matrix4x4 TRS(Vector3 p,Quaternion q,Vector3 s){float x=q.x,y=q.y,z=q.z,w=q.w;return new Matrix4x4{m00=(1-2*(y*y+z*z))*s.x,m01=2*(x*y-z*w)*s.y,m02=2*(x*z+y*w)*s.z,m03=p.x,m10=2*(x*y+z*w)*s.x,m11=(1-2*(x*x+z*z))*s.y,m12=2*(y*z-x*w)*s.z,m13=p.y,m20=2*(x*z-y*w)*s.x,m21=2*(y*z+x*w)*s.y,m22=(1-2*(x*x+y*y))*s.z,m23=p.z,m33=1};}
public Vector3 MultiplyPoint3x4(Vector3 v)=>new Vector3(m00*v.x+m01*v.y+m02*v.z+m03,m10*v.x+m11*v.y+m12*v.z+m13,m20*v.x+m21*v.y+m22*v.z+m23);}
public struct Color{public float r,g,b,a;public Color(float r,float g,float b,float a=1){this.r=r;this.g=g;this.b=b;this.a=a;}
public static Color operator*(Color c,float d)=>new Color(c.r*d,c.g*d,c.b*d,c.a*d);public static Color Lerp(Color a,Color b,float t){t=Math.Clamp(t,0,1);return new Color(a.r+(b.r-a.r)*t,a.g+(b.g-a.g)*t,a.b+(b.b-a.b)*t,a.a+(b.a-a.a)*t);}}
public struct Bounds{public Vector3 center,size;public Bounds(Vector3 center,Vector3 size){this.center=center;this.size=size;}public Vector3 min=>center-size*.5f;public Vector3 max=>center+size*.5f;
public void Encapsulate(Bounds b){Vector3 lo=Vector3.Min(min,b.min),hi=Vector3.Max(max,b.max);center=(lo+hi)*.5f;size=hi-lo;}
public bool Contains(Vector3 p){Vector3 lo=min,hi=max;return p.x>=lo.x&&p.y>=lo.y&&p.z>=lo.z&&p.x<=hi.x&&p.y<=hi.y&&p.z<=hi.z;}}
public static class Mathf{public const float PI=(float)Math.PI,Deg2Rad=PI/180;public static float Sin(float f)=>(float)Math.Sin(f);public static float Cos(float f)=>(float)Math.Cos(f);public static float Abs(float f)=>Math.Abs(f);public static float Max(float a,float b)=>Math.Max(a,b);public static int Max(int a,int b)=>Math.Max(a,b);
static float Gradient(int i,int j,float dx,float dy){uint h=(uint)(i*374761393+j*668265263);h=(h^(h>>13))*1274126177;double a=(h>>16)*(Math.PI*2/65536);return (float)(Math.Cos(a)*dx+Math.Sin(a)*dy);}
/// <summary>
/// Uses its own hashed gradient noise, clamped to 0..1, so values differ from Unity's PerlinNoise
/// for the same input.
/// </summary>
public static float PerlinNoise(float x,float y){int i=(int)Math.Floor(x),j=(int)Math.Floor(y);float fx=x-i,fy=y-j,u=fx*fx*(3-2*fx),v=fy*fy*(3-2*fy);
float a=Gradient(i,j,fx,fy)+(Gradient(i+1,j,fx-1,fy)-Gradient(i,j,fx,fy))*u,b=Gradient(i,j+1,fx,fy-1)+(Gradient(i+1,j+1,fx-1,fy-1)-Gradient(i,j+1,fx,fy-1))*u;return Math.Clamp(.5f+(a+(b-a)*v)*.7f,0,1);}}
public struct Keyframe{public float time,value;public Keyframe(float time,float value){this.time=time;this.value=value;}}
public class AnimationCurve{public Keyframe[]keys;public AnimationCurve(params Keyframe[]keys){this.keys=keys;}}
public class Object{internal static readonly List<Object>live=new List<Object>();internal bool destroyed;public virtual string name{get;set;}public Object(){live.Add(this);}
public static bool operator==(Object a,Object b)=>(object)a==null||a.destroyed?(object)b==null||b.destroyed:(object)a==b;public static bool operator!=(Object a,Object b)=>!(a==b);
/// <summary>
/// Copies only the object's own fields, shallowly, so a cloned GameObject shares the original's
/// component list and transform. Unity's Instantiate clones the whole hierarchy with new
/// components.
/// </summary>
public static T Instantiate<T>(T original)where T:Object{var copy=(T)original.MemberwiseClone();live.Add(copy);return copy;}
/// <summary>
/// Does nothing here. Unity moves the object's root into a scene that survives scene unloads.
/// </summary>
public static void DontDestroyOnLoad(Object target){}
public static T[]FindObjectsOfType<T>()where T:Object=>Resources.FindObjectsOfTypeAll<T>().Where(o=>o is Component c?c.gameObject.activeInHierarchy:!(o is GameObject g)||g.activeInHierarchy).ToArray();
/// <summary>
/// Destroys at once, so the object compares equal to null right after the call. Unity defers
/// destruction to the end of the current frame.
/// </summary>
public static void Destroy(Object o){if(o==null)return;o.destroyed=true;
if(o is GameObject g){foreach(var c in g.components.ToArray())Destroy(c);foreach(var t in g.transform.children.ToArray())Destroy(t.gameObject);g.transform.SetParent(null);}
else if(o is Component c){c.gameObject.components.Remove(c);(c as MonoBehaviour)?.Call("OnDestroy");}}}
public class ScriptableObject:Object{public static T CreateInstance<T>()where T:ScriptableObject,new()=>new T();}
public static class Resources{public static T[]FindObjectsOfTypeAll<T>()where T:Object=>Object.live.OfType<T>().Where(o=>!o.destroyed).ToArray();}
public static class Time{public static float time{get;internal set;}public static float deltaTime{get;internal set;}}
public static class Engine{public static void Frame(float deltaTime){Object.live.RemoveAll(o=>o.destroyed);Time.deltaTime=deltaTime;Time.time+=deltaTime;
foreach(var b in Resources.FindObjectsOfTypeAll<MonoBehaviour>())if(!b.destroyed&&b.enabled&&b.gameObject.activeInHierarchy)b.Call("Update");}}
public sealed class GameObject:Object{internal readonly List<Component>components=new List<Component>();internal SceneManagement.Scene home=SceneManagement.SceneManager.active;bool active=true;public int layer;public string tag="Untagged";
public Transform transform{get;}public GameObject(string name){this.name=name;transform=AddComponent<Transform>();}
public SceneManagement.Scene scene{get{var t=transform;while(t.parent!=null)t=t.parent;return t.gameObject.home;}}
/// <summary>
/// Only flips the flag. Unity also calls OnEnable or OnDisable on the object's behaviours.
/// </summary>
public bool activeSelf=>active;public bool activeInHierarchy=>active&&(transform.parent==null||transform.parent.gameObject.activeInHierarchy);public void SetActive(bool value)=>active=value;
/// <summary>
/// Calls Awake only. Unity also calls OnEnable at once and Start before the first Update, while
/// Engine.Frame here calls only Update.
/// </summary>
public T AddComponent<T>()where T:Component=>(T)AddComponent(typeof(T));public Component AddComponent(Type type){var c=(Component)Activator.CreateInstance(type);c.gameObject=this;components.Add(c);(c as MonoBehaviour)?.Call("Awake");return c;}
public T GetComponent<T>()=>components.OfType<T>().FirstOrDefault();public T[]GetComponentsInChildren<T>(bool includeInactive=false){var found=new List<T>();Collect(found,includeInactive);return found.ToArray();}
void Collect<T>(List<T>found,bool includeInactive){if(!includeInactive&&!activeInHierarchy)return;found.AddRange(components.OfType<T>());foreach(var t in transform.children)t.gameObject.Collect(found,includeInactive);}
/// <summary>
/// A tag used by no object gives an empty array here, whereas Unity throws for a tag that is not
/// defined.
/// </summary>
public static GameObject[]FindGameObjectsWithTag(string tag)=>FindObjectsOfType<GameObject>().Where(g=>g.tag==tag).ToArray();}
public class Component:Object{public GameObject gameObject{get;internal set;}public Transform transform=>gameObject.transform;public override string name{get=>gameObject.name;set=>gameObject.name=value;}
public T GetComponent<T>()=>gameObject.GetComponent<T>();public T GetComponentInChildren<T>(bool includeInactive=false)=>gameObject.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();public T[]GetComponentsInChildren<T>(bool includeInactive=false)=>gameObject.GetComponentsInChildren<T>(includeInactive);}
public class Behaviour:Component{public bool enabled=true;}
public class MonoBehaviour:Behaviour{internal void Call(string method)=>GetType().GetMethod(method,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic)?.Invoke(this,BindingFlags.DoNotWrapExceptions,null,null,null);}
/// <summary>
/// position and rotation are world values that a parent never changes, and lossyScale ignores
/// parent scale. In Unity, a child moves, turns and scales with its parent.
/// </summary>
public class Transform:Component{internal Transform parent;internal readonly List<Transform>children=new List<Transform>();public Vector3 position,localScale=Vector3.one;public Quaternion rotation=Quaternion.identity;
public Quaternion localRotation{get=>rotation;set=>rotation=value;}public Vector3 lossyScale=>localScale;public void SetPositionAndRotation(Vector3 p,Quaternion q){position=p;rotation=q;}
/// <summary>
/// worldPositionStays is ignored and no pose is recomputed. Unity keeps the world pose when it is
/// true and the local pose when it is false.
/// </summary>
public void SetParent(Transform p)=>SetParent(p,true);public void SetParent(Transform p,bool worldPositionStays){parent?.children.Remove(this);parent=p;p?.children.Add(this);}}
public class RectTransform{public Vector2 sizeDelta;}
public class Renderer:Behaviour{public Bounds bounds;public Material[]sharedMaterials=new Material[0];public Rendering.ShadowCastingMode shadowCastingMode;public Material sharedMaterial{get=>sharedMaterials.FirstOrDefault();set=>sharedMaterials=new[]{value};}}
public class MeshRenderer:Renderer{}public class MeshFilter:Component{public Mesh sharedMesh;}
public class Collider:Behaviour{public bool isTrigger;public virtual Bounds bounds=>new Bounds(transform.position,Vector3.zero);}
public class BoxCollider:Collider{public Vector3 center,size=Vector3.one;public override Bounds bounds=>new Bounds(transform.position+Vector3.Scale(center,transform.lossyScale),Vector3.Scale(size,transform.lossyScale));}
public class Terrain:Behaviour{public bool drawHeightmap=true,drawTreesAndFoliage=true;}
public enum LightType{Directional,Point}public enum LightShadows{None,Soft}
public class Light:Behaviour{public LightType type;public Color color;public float range;public LightShadows shadows;}
public static class LayerMask{static readonly List<string>layers=new List<string>{"Default","Room"};public static int NameToLayer(string layerName)=>layers.IndexOf(layerName);}
public class Mesh:Object{public Rendering.IndexFormat indexFormat;List<Vector3>vertices=new List<Vector3>();List<Vector2>uv=new List<Vector2>();List<int>triangles=new List<int>();
/// <summary>
/// RecalculateNormals and RecalculateTangents are empty here, whereas Unity computes them from the
/// triangles.
/// </summary>
public void SetVertices(List<Vector3>v)=>vertices=new List<Vector3>(v);public void SetUVs(int channel,List<Vector2>u)=>uv=new List<Vector2>(u);public void SetTriangles(List<int>t,int submesh)=>triangles=new List<int>(t);public void RecalculateNormals(){}public void RecalculateTangents(){}
public void CombineMeshes(CombineInstance[]parts,bool mergeSubMeshes,bool useMatrices){foreach(var p in parts){int o=vertices.Count;vertices.AddRange(p.mesh.vertices.Select(v=>useMatrices?p.transform.MultiplyPoint3x4(v):v));uv.AddRange(p.mesh.uv);triangles.AddRange(p.mesh.triangles.Select(t=>t+o));}}}
public struct CombineInstance{public Mesh mesh;public Matrix4x4 transform;}
/// <summary>
/// Any name gives a new shader here, whereas Unity returns null for a shader it cannot find.
/// </summary>
public class Shader:Object{public static Shader Find(string name)=>new Shader{name=name};}
public class Material:Object{readonly Dictionary<string,object>values;public Material(Shader shader){values=new Dictionary<string,object>{["shader"]=shader};}public Material(Material source){name=source.name;values=new Dictionary<string,object>(source.values);}
public void SetColor(string n,Color c)=>values[n]=c;public void SetFloat(string n,float f)=>values[n]=f;public void SetTexture(string n,Texture2D t)=>values[n]=t;public void SetTextureOffset(string n,Vector2 o)=>values[n+"_ST"]=o;public void EnableKeyword(string k)=>values[k]=true;}
public enum TextureFormat{RGBA32}public enum TextureWrapMode{Repeat}
public class Texture2D:Object{public TextureWrapMode wrapMode;public int anisoLevel;Color[]pixels;public Texture2D(int width,int height,TextureFormat format,bool mipChain):this(width,height,format,mipChain,false){}
public Texture2D(int width,int height,TextureFormat format,bool mipChain,bool linear){pixels=new Color[width*height];}public void SetPixels(Color[]colors)=>pixels=colors;public void Apply(bool updateMipmaps,bool makeNoLongerReadable){}}
public class AudioClip:Object{float[]samples;public static AudioClip Create(string name,int lengthSamples,int channels,int frequency,bool stream)=>new AudioClip{name=name,samples=new float[lengthSamples*channels]};public bool SetData(float[]data,int offset){Array.Copy(data,0,samples,offset,data.Length);return true;}}
public class AudioSource:Behaviour{public AudioClip clip;public bool loop;public float spatialBlend,volume=1;public void Play(){}}}
namespace UnityEngine.SceneManagement{
public struct Scene{internal sealed class State{public string name;public bool loaded=true;}internal State state;public string name=>state?.name;public bool IsValid()=>state!=null;public bool isLoaded=>state!=null&&state.loaded;
public GameObject[]GetRootGameObjects(){var s=state;return Resources.FindObjectsOfTypeAll<GameObject>().Where(g=>g.transform.parent==null&&g.scene.state==s).ToArray();}
public static bool operator==(Scene a,Scene b)=>a.state==b.state;public static bool operator!=(Scene a,Scene b)=>a.state!=b.state;}
public static class SceneManager{static readonly List<Scene>scenes=new List<Scene>();internal static Scene active;
public static Scene CreateScene(string sceneName){var s=new Scene{state=new Scene.State{name=sceneName}};scenes.Add(s);if(!active.IsValid())active=s;return s;}
public static Scene GetSceneByName(string name)=>scenes.LastOrDefault(s=>s.name==name);public static void MoveGameObjectToScene(GameObject go,Scene scene)=>go.home=scene;
/// <summary>
/// Unloads at once and returns nothing. Unity's UnloadSceneAsync returns an AsyncOperation and
/// finishes over later frames.
/// </summary>
public static void UnloadSceneAsync(Scene scene){foreach(var root in scene.GetRootGameObjects())Object.Destroy(root);scene.state.loaded=false;scenes.Remove(scene);}}}
namespace UnityEngine.AI{
public struct NavMeshBuildSettings{public int agentTypeID;}public enum NavMeshBuildSourceShape{Box}
public struct NavMeshBuildSource{public NavMeshBuildSourceShape shape;public Matrix4x4 transform;public Vector3 size;public int area;}
public class NavMeshData:Object{internal Bounds bounds;internal NavMeshBuildSource[]sources;}public struct NavMeshHit{public Vector3 position;}
public struct NavMeshDataInstance{internal NavMeshData data;public bool valid=>NavMesh.added.Contains(data);public void Remove()=>NavMesh.added.Remove(data);}
public static class NavMesh{public const int AllAreas=-1;internal static readonly List<NavMeshData>added=new List<NavMeshData>();
public static int GetSettingsCount()=>1;public static NavMeshBuildSettings GetSettingsByIndex(int index)=>new NavMeshBuildSettings{agentTypeID=index};
public static NavMeshDataInstance AddNavMeshData(NavMeshData data){added.Add(data);return new NavMeshDataInstance{data=data};}
/// <summary>
/// Succeeds when the point lies inside the bounds of any added data and returns the point itself,
/// ignoring maxDistance and areaMask. Unity searches for the nearest point on the mesh within
/// maxDistance in the masked areas.
/// </summary>
public static bool SamplePosition(Vector3 sourcePosition,out NavMeshHit hit,float maxDistance,int areaMask){hit=new NavMeshHit{position=sourcePosition};return added.Any(d=>d.bounds.Contains(sourcePosition));}}
/// <summary>
/// Builds no mesh: it only stores the bounds and sources, and ignores settings, position and
/// rotation.
/// </summary>
public static class NavMeshBuilder{public static NavMeshData BuildNavMeshData(NavMeshBuildSettings settings,List<NavMeshBuildSource>sources,Bounds localBounds,Vector3 position,Quaternion rotation)=>new NavMeshData{bounds=localBounds,sources=sources.ToArray()};}}
namespace UnityEngine.Rendering{
public enum IndexFormat{UInt32}public enum ShadowCastingMode{Off,On}
public class VolumeParameter<T>{public T value;public bool overrideState;public void Override(T x){overrideState=true;value=x;}}
public class VolumeComponent:ScriptableObject{}
/// <summary>
/// The overrides argument is ignored. In Unity, true marks every parameter of the new component as
/// overridden.
/// </summary>
public class VolumeProfile:ScriptableObject{public readonly List<VolumeComponent>components=new List<VolumeComponent>();public T Add<T>(bool overrides=false)where T:VolumeComponent,new(){var c=new T();components.Add(c);return c;}}
public class Volume:Behaviour{public bool isGlobal;public float priority;public VolumeProfile sharedProfile;}}
namespace UnityEngine.Rendering.HighDefinition{
public enum ExposureMode{Fixed,Automatic}public enum LightUnit{Lumen,Lux}
public class VisualEnvironment:VolumeComponent{public VolumeParameter<int>skyType=new VolumeParameter<int>();}
public class GradientSky:VolumeComponent{public VolumeParameter<Color>top=new VolumeParameter<Color>(),middle=new VolumeParameter<Color>(),bottom=new VolumeParameter<Color>();public VolumeParameter<float>gradientDiffusion=new VolumeParameter<float>(),exposure=new VolumeParameter<float>();}
public class Fog:VolumeComponent{public VolumeParameter<bool>enabled=new VolumeParameter<bool>(),enableVolumetricFog=new VolumeParameter<bool>();public VolumeParameter<float>meanFreePath=new VolumeParameter<float>(),baseHeight=new VolumeParameter<float>(),maximumHeight=new VolumeParameter<float>();public VolumeParameter<Color>color=new VolumeParameter<Color>(),albedo=new VolumeParameter<Color>();}
public class Exposure:VolumeComponent{public VolumeParameter<ExposureMode>mode=new VolumeParameter<ExposureMode>();public VolumeParameter<float>fixedExposure=new VolumeParameter<float>();}
public class Bloom:VolumeComponent{public VolumeParameter<float>intensity=new VolumeParameter<float>(),threshold=new VolumeParameter<float>();}
public class ColorAdjustments:VolumeComponent{public VolumeParameter<float>saturation=new VolumeParameter<float>(),contrast=new VolumeParameter<float>();}
public class HDAdditionalLightData:MonoBehaviour{public float intensity;public LightUnit unit;public void SetIntensity(float intensity,LightUnit unit){this.intensity=intensity;this.unit=unit;}}
public class LocalVolumetricFog:Behaviour{}}
namespace TMPro{using UnityEngine;
public enum TextAlignmentOptions{Center}
public class TextMeshPro:MonoBehaviour{static readonly Material font=new Material(Shader.Find("TextMeshPro/Distance Field")){name="Font material"};public string text;public float fontSize;public TextAlignmentOptions alignment;public Color color;public bool enableWordWrapping=true;public RectTransform rectTransform=new RectTransform();public Material fontSharedMaterial=font;}}
namespace Unity.Netcode{using UnityEngine;
public struct NetworkTime{public double Time;}
public class NetworkManager:MonoBehaviour{public static NetworkManager Singleton;public NetworkTime ServerTime;void Awake()=>Singleton=this;void Update()=>ServerTime.Time+=UnityEngine.Time.deltaTime;}
public class NetworkBehaviour:MonoBehaviour{public bool IsOwner;}}
