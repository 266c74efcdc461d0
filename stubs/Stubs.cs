// Stand-ins for Unity, BepInEx, R2API and the game (RoR2), which no registry serves here:
// only the members that the mod and its host call, each doing that work plainly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using R2API;
using RoR2;
using UnityEngine;

namespace UnityEngine
{
    public class Object { public string name; }
    public class Component : Object { public GameObject gameObject; }
    public class MonoBehaviour : Component { }
    public class Renderer : Component { }
    public class Mesh : Object { }
    public class Material : Object { }
    /// <summary>
    /// Unity's Sprite keeps no public pixel array; here the colours an icon would show are held
    /// directly in pixels, indexed [x, y].
    /// </summary>
    public class Sprite : Object { public Color[,] pixels; }
    public record struct Color(float r, float g, float b, float a = 1);

    public struct Color32(byte r, byte g, byte b, byte a)
    {
        readonly Color color = new(r / 255f, g / 255f, b / 255f, a / 255f);
        public static implicit operator Color(Color32 c) => c.color;
    }

    public class GameObject : Object
    {
        public GameObject(string name) { this.name = name; }
        public List<GameObject> children = new();
        readonly List<Component> components = new();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            // As in the engine, the new component's Awake runs at once.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        /// <summary>
        /// includeInactive is ignored, unlike Unity, which skips inactive objects when it is false;
        /// nothing in this stub can be inactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Search().OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => Search().OfType<T>().FirstOrDefault();
        IEnumerable<Component> Search() => components.Concat(children.SelectMany(c => c.Search()));
    }

    public class AssetBundle : Object
    {
        // As in the engine, assets are read from the stream when they load, so it must stay open while the bundle is loaded.
        Stream stream;
        /// <summary>
        /// Unlike a real bundle, the stream is read as plain text, one asset path per line, and
        /// rewound on every read.
        /// </summary>
        internal string[] paths { get { stream.Position = 0; return new StreamReader(stream).ReadToEnd().Split('\n'); } }
        public static AssetBundle LoadFromStream(Stream stream) => new() { stream = stream };
    }

    public static class Resources
    {
        // R2API hooks this in: "@Prefix:Assets/x" gives a blank Assets/x from the bundle registered under @Prefix.
        public static T Load<T>(string path) where T : Object, new()
        {
            var parts = path.Split(':');
            return parts.Length == 2 && ResourcesAPI.bundles.TryGetValue(parts[0], out var bundle) && bundle.paths.Contains(parts[1]) ? new T { name = parts[1] } : null;
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Only On is defined here; Unity's enum also has Off, TwoSided and ShadowsOnly.
    /// </summary>
    public enum ShadowCastingMode { On }
}

namespace BepInEx
{
    public class BepInPlugin(string guid, string name, string version) : Attribute;
    public class BepInDependency(string guid) : Attribute;
    public class BaseUnityPlugin : MonoBehaviour { }
}

namespace R2API
{
    /// <summary>
    /// Both are empty here, unlike the R2API submodules of these names, which carry members.
    /// </summary>
    public static class PrefabAPI { }
    public static class SurvivorAPI { }

    public class AssetBundleResourcesProvider(string prefix, AssetBundle bundle)
    {
        internal readonly string prefix = prefix;
        internal readonly AssetBundle bundle = bundle;
    }

    public static class ResourcesAPI
    {
        internal static readonly Dictionary<string, AssetBundle> bundles = new();
        public static void AddProvider(AssetBundleResourcesProvider provider) => bundles[provider.prefix] = provider.bundle;
    }

    public static class LoadoutAPI
    {
        public struct SkinDefInfo
        {
            public SkinDef[] BaseSkins;
            public Sprite Icon;
            public string Name, NameToken, UnlockableName;
            public GameObject RootObject;
            public CharacterModel.RendererInfo[] RendererInfos;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
        }

        public static SkinDef CreateNewSkinDef(SkinDefInfo info)
        {
            // Each field goes to the skin's field of the same name in camel case (BaseSkins to baseSkins), where it has one.
            var skin = new SkinDef();
            foreach (var field in typeof(SkinDefInfo).GetFields())
                typeof(SkinDef).GetField(char.ToLower(field.Name[0]) + field.Name.Substring(1))?.SetValue(skin, field.GetValue(info));
            return skin;
        }

        // The square cut along both diagonals, each quarter in the colour of its side; y counts up from the bottom.
        public static Sprite CreateSkinIcon(Color top, Color right, Color bottom, Color left)
        {
            var icon = new Sprite { pixels = new Color[128, 128] };
            for (var x = 0; x < 128; x++)
                for (var y = 0; y < 128; y++)
                    icon.pixels[x, y] = x + y >= 127 ? (y >= x ? top : right) : (y >= x ? left : bottom);
            return icon;
        }
    }
}

namespace R2API.Utils
{
    public class R2APISubmoduleDependency(params string[] submodules) : Attribute;

    public static class FieldExtensions
    {
        const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        public static T GetFieldValue<T>(this Type type, string name) => (T)type.GetField(name, Static).GetValue(null);
        public static void SetFieldValue<T>(this Type type, string name, T value) => type.GetField(name, Static).SetValue(null, value);
    }
}

namespace RoR2
{
    /// <summary>
    /// Only the Engineer is listed, where the game has many survivors; Init builds one SurvivorDef
    /// per name here.
    /// </summary>
    public enum SurvivorIndex { Engi }
    public class SurvivorDef { public GameObject bodyPrefab; }
    public class ModelSkinController : MonoBehaviour { public SkinDef[] skins; }

    public class SkinDef : UnityEngine.Object
    {
        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;

        public struct GameObjectActivation { }
        public struct MeshReplacement { public Renderer renderer; public Mesh mesh; }
        public struct ProjectileGhostReplacement { }
        public struct MinionSkinReplacement { }
    }

    public class CharacterModel
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public UnityEngine.Rendering.ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }
    }

    public static class BodyCatalog
    {
        static GameObject[] bodyPrefabs;
        static SkinDef[][] skins;

        public static void Init(params GameObject[] bodyPrefabs)
        {
            BodyCatalog.bodyPrefabs = bodyPrefabs;
            skins = bodyPrefabs.Select(body => body.GetComponentInChildren<ModelSkinController>()?.skins).ToArray();
        }

        public static int FindBodyIndex(GameObject bodyPrefab) => Array.IndexOf(bodyPrefabs, bodyPrefab);
        public static GameObject FindBodyPrefab(string name) => bodyPrefabs.FirstOrDefault(body => body.name == name);
        public static SkinDef[] GetBodySkins(int bodyIndex) => skins[bodyIndex];
    }

    public static class SurvivorCatalog
    {
        static SurvivorDef[] survivorDefs;

        public static SurvivorDef GetSurvivorDef(SurvivorIndex index) => survivorDefs[(int)index];

        public static void Init() => On.RoR2.SurvivorCatalog.Run(() => survivorDefs = Enum.GetNames(typeof(SurvivorIndex))
            .Select(name => new SurvivorDef { bodyPrefab = BodyCatalog.FindBodyPrefab(name + "Body") }).ToArray());
    }
}

namespace On.RoR2
{
    public static class SurvivorCatalog
    {
        public delegate void orig_Init();
        public delegate void hook_Init(orig_Init orig);
        public static event hook_Init Init;

        // Runs the original through the hooks, each handed the one before it as orig.
        internal static void Run(orig_Init orig)
        {
            foreach (hook_Init hook in Init?.GetInvocationList() ?? new Delegate[0])
            {
                var next = orig;
                orig = () => hook(next);
            }
            orig();
        }
    }
}
