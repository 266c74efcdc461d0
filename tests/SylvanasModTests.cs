/*
 * Builds a catalog of two bodies, Commando then an Engineer whose model has twelve renderer parts
 * and one default skin. It then loads the plugin and runs survivor init, which fires the plugin's
 * hook, and checks the skin that ends up appended to the Engineer.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

public class SylvanasModTests
{
    // Both jobs in one run: Awake adds a static hook, so a second plugin load would add the skin twice.
    [Fact]
    public void PluginLoadAddsTheSylvanasSkinToTheEngineerInBodyCatalog()
    {
        var engi = new GameObject("EngiBody");
        var model = new GameObject("mdlEngi");
        engi.children.Add(model);
        for (var i = 0; i < 12; i++)
            model.children.Add(new GameObject("Part" + i).AddComponent<Renderer>().gameObject);
        var defaultSkin = new SkinDef();
        model.AddComponent<ModelSkinController>().skins = [defaultSkin];
        BodyCatalog.Init(new GameObject("CommandoBody"), engi);

        new GameObject("SylvanasMod").AddComponent<SylvanasMod.SylvanasMod>();
        SurvivorCatalog.Init();

        // Index 1 is the Engineer, because Init was given CommandoBody first.
        var skins = BodyCatalog.GetBodySkins(1);
        // The default skin stays first and the added skin follows it.
        Assert.Equal(2, skins.Length);
        var skin = skins[1];
        Assert.Equal([defaultSkin], skin.baseSkins);
        Assert.Same(model, skin.rootObject);
        // The second mesh swap must target the renderer under Part10, the eleventh child of the
        // model.
        var swap = skin.meshReplacements[1];
        Assert.Same(model.children[10].GetComponentInChildren<Renderer>(), swap.renderer);
        Assert.Equal("Assets/Sylvanas.mesh", swap.mesh.name);
        Assert.Equal("Assets/SylvanasMat.mat", skin.rendererInfos.Single(info => info.renderer == swap.renderer).defaultMaterial.name);
        Assert.Equal(new Color(0.56f, 0.2196f, 0.929f), skin.icon.pixels[0, 64]);
    }
}
