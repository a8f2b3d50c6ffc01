// Stand-in for Unity's animation, audio, light, particle, mesh, material, sprite and texture
// types: plain objects holding what the scripts set. An Animator keeps its triggers and bools and
// its state is always "Idle". Also AndroidJavaClass/Object (a device on which no package is
// installed) and the legacy Network API (never connected).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal HashSet<string> triggers = new HashSet<string>();
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
    }

    public struct AnimatorStateInfo
    {
        public bool IsName(string name) { return name == "Idle"; }
    }

    public class AnimationState
    {
        public float speed = 1f;
        public float time;
        public float length;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public int playCount;

        public AnimationState this[string clip]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(clip, out s)) states[clip] = s = new AnimationState();
                return s;
            }
        }

        public bool Play() { playCount++; return true; }
    }

    public class AnimationCurve
    {
        float t0, v0, t1, v1;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { t0 = timeStart, v0 = valueStart, t1 = timeEnd, v1 = valueEnd };
        }

        public float Evaluate(float time) { return Mathf.Lerp(v0, v1, (time - t0) / (t1 - t0)); }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until Stop or an assignment clears it, and PlayDelayed ignores its
        /// delay. In Unity, isPlaying turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MaterialPropertyBlock
    {
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Mesh : Object
    {
        public int vertexCount;
        public List<Color> colors = new List<Color>();
        public void SetColors(List<Color> inColors) { colors = inColors; }

        public void CombineMeshes(CombineInstance[] combine)
        {
            // Only vertex counts are summed; each mesh's geometry and each instance's transform
            // are ignored. Unity merges the transformed vertices.
            vertexCount = 0;
            foreach (var c in combine) vertexCount += c.mesh.vertexCount;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// The mesh getter returns the shared mesh itself, as Renderer.material does, so changes
        /// reach every user of the shared asset. In Unity, both getters first make a per-object
        /// copy.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            foreach (var pair in propertyBlock.colors) dest.colors[pair.Key] = pair.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            propertyBlock = new MaterialPropertyBlock();
            foreach (var pair in properties.colors) propertyBlock.colors[pair.Key] = pair.Value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return (T)(methodName == "size" ? (object)0 : new AndroidJavaObject(methodName)); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(fieldName); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public struct NetworkPlayer
    {
    }

    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

    public static class Network
    {
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
    }
}
