#:project src/SylvanasMod.csproj
// Plays the host: the game builds the Engineer's body and its catalog, BepInEx loads the plugin,
// the game inits its survivors; then it prints the Engineer's skins as BodyCatalog holds them.
using RoR2;
using UnityEngine;

var engi = new GameObject("EngiBody");
var model = new GameObject("mdlEngi");
engi.children.Add(model);
for (var i = 0; i < 12; i++)
    model.children.Add(new GameObject("Part" + i).AddComponent<Renderer>().gameObject);
model.AddComponent<ModelSkinController>().skins = [new SkinDef { name = "Default", nameToken = "ENGI_DEFAULT_SKIN_NAME" }];
BodyCatalog.Init(engi);

new GameObject("SylvanasMod").AddComponent<SylvanasMod.SylvanasMod>();
SurvivorCatalog.Init();

foreach (var skin in BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(engi)))
{
    Console.WriteLine($"{skin.name} ({skin.nameToken})");
    foreach (var swap in skin.meshReplacements ?? [])
        Console.WriteLine($"  {swap.renderer.name}: {swap.mesh.name}, {skin.rendererInfos.First(info => info.renderer == swap.renderer).defaultMaterial.name}");
}
