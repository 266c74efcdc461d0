/*
 * Adds an extra skin to the Engi survivor. Awake loads an asset bundle embedded in the assembly
 * and registers it with ResourcesAPI under the "@SylvanasMod" prefix, so later Resources.Load
 * paths with that prefix resolve into the bundle. It also hooks SurvivorCatalog.Init. Once the
 * original init has run, AddSylvanas builds a SkinDef that swaps meshes and materials on four of
 * Engi's renderers. It appends that SkinDef to the body's ModelSkinController, then writes the
 * enlarged array into BodyCatalog's private skin table through reflection.
 */
using BepInEx;
using RoR2;
using R2API;
using System;
using R2API.Utils;
using UnityEngine;

namespace SylvanasMod
{
    /// <summary>
    /// BepInDependency makes BepInEx load R2API before this plugin, and the submodule attribute
    /// asks R2API to enable the four APIs used here.
    /// </summary>
    [BepInDependency("com.bepis.r2api")]
    [BepInPlugin("com.Garterio.SylvanasMod", "SylvanasMod", "1.0.0")]

    [R2APISubmoduleDependency(nameof(PrefabAPI), nameof(LoadoutAPI), nameof(SurvivorAPI), nameof(ResourcesAPI))]

    public class SylvanasMod : BaseUnityPlugin
    {
        void Awake()
        {
            // Load asset bundle
            var assetStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SylvanasMod.sylv");
            {
                // The stream is not disposed: the bundle reads its assets from it (in AddSylvanas,
                // long after Awake) for as long as the bundle is loaded.
                var bundle = AssetBundle.LoadFromStream(assetStream);
                // The provider prefix must match the "@SylvanasMod:" prefix in every
                // Resources.Load path in AddSylvanas, or those loads will not find the bundle's
                // assets.
                ResourcesAPI.AddProvider(new AssetBundleResourcesProvider("@SylvanasMod", bundle));
            }

            // The hook wraps the game's method, and orig is the original implementation.
            On.RoR2.SurvivorCatalog.Init += (orig) =>
            {
                // orig runs first so the survivor definitions exist when AddSylvanas looks up
                // Engi.
                orig();
                AddSylvanas();
            };
        }

        /// <summary>
        /// The changes go onto the shared body prefab and its skin controller, so Engi bodies
        /// created from the prefab afterwards carry the new skin.
        /// </summary>
        private void AddSylvanas()
        {
        // Find survivor and mesh
        var survivorDef = SurvivorCatalog.GetSurvivorDef(SurvivorIndex.Engi);

    var bodyPrefab = survivorDef.bodyPrefab;
        // Passing true includes inactive renderers. The indices 0, 1, 10 and 11 used below count
        // positions in this array, so any change to the model's hierarchy shifts them.
        var renderers = bodyPrefab.GetComponentsInChildren<Renderer>(true);

         // First we need the ModelSkinController from the engi body
         var modelSkinController = bodyPrefab.GetComponentInChildren<ModelSkinController>();

        // then the gameObject the skincontroller is attached to, we need this for rootobject
        var rootObject = modelSkinController.gameObject;
 // SkinDef info
        var skinDefInfo = new LoadoutAPI.SkinDefInfo
         {
             BaseSkins = new SkinDef[]
             {
                      modelSkinController.skins[0]
             },
             GameObjectActivations = new SkinDef.GameObjectActivation[0],
             RootObject = rootObject,
             Icon = LoadoutAPI.CreateSkinIcon(new Color32(24, 8, 24, 255), new Color32(22, 110, 142, 255), new Color32(24, 8, 24, 255), new Color(0.56f, 0.2196f, 0.929f)),
             MeshReplacements = new SkinDef.MeshReplacement[]
             {
                 new SkinDef.MeshReplacement
                 {
                     // Each mesh replacement pairs with a RendererInfo for the same renderer. For
                     // example, renderers[1] gets the SylvanasBow mesh and SylvanasMat, while
                     // renderers[0] gets BowMesh and InvMat.
                     mesh = Resources.Load<Mesh>("@SylvanasMod:Assets/SylvanasBow.mesh"),
                     renderer = renderers[1]
                 },
 new SkinDef.MeshReplacement
                 {
                     mesh = Resources.Load<Mesh>("@SylvanasMod:Assets/Sylvanas.mesh"),
                     renderer = renderers[10]
                 },
 new SkinDef.MeshReplacement
                 {
                     mesh = Resources.Load<Mesh>("@SylvanasMod:Assets/CloakMesh.mesh"),
                     renderer = renderers[11]
                 },
 new SkinDef.MeshReplacement
                 {
                     mesh = Resources.Load<Mesh>("@SylvanasMod:Assets/BowMesh.mesh"),
                     renderer = renderers[0]
                 },
             },
             Name = "SylvanasMod",
             NameToken = "Sylvanas",
             ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
             MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
             RendererInfos = new CharacterModel.RendererInfo[]
             {
                 new CharacterModel.RendererInfo
                 {
                     defaultMaterial = Resources.Load<Material>("@SylvanasMod:Assets/SylvanasMat.mat"),
                     defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                     ignoreOverlays = false,
                     renderer = renderers[1]
                 },
 new CharacterModel.RendererInfo
                 {
                     defaultMaterial = Resources.Load<Material>("@SylvanasMod:Assets/SylvanasMat.mat"),
                     defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                     ignoreOverlays = false,
                     renderer = renderers[10]
                 },
 new CharacterModel.RendererInfo
                 {
                     defaultMaterial = Resources.Load<Material>("@SylvanasMod:Assets/SylvanasMat.mat"),
                     defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                     ignoreOverlays = false,
                     renderer = renderers[11]
                 },
 new CharacterModel.RendererInfo
                 {
                     defaultMaterial = Resources.Load<Material>("@SylvanasMod:Assets/InvMat.mat"),
                     defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                     ignoreOverlays = false,
                     renderer = renderers[0]
                 }
             },
             UnlockableName = "",
 };

// Array.Resize allocates a new, longer array, for example growing length 2 to 3. BodyCatalog still
// holds the old array, which is why Engi's entry there is overwritten below.
Array.Resize<SkinDef>(ref modelSkinController.skins, modelSkinController.skins.Length + 1);

         // The new skin takes the last slot, index Length - 1, which is 2 in the example above.
         modelSkinController.skins[modelSkinController.skins.Length  - 1] = LoadoutAPI.CreateNewSkinDef(skinDefInfo);

 // Get current known skin lists
         var skins = typeof(BodyCatalog).GetFieldValue<SkinDef[][]>("skins");
 // Replace the array at the bodycatalog index for engi
         skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = modelSkinController.skins;
 // Apply skins
         typeof(BodyCatalog).SetFieldValue("skins", skins);
        }



}
}
