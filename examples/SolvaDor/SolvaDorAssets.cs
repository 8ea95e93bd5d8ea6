/*
 * Builds the Interface asset once: blank 4 by 4 textures for shapes, zones and bulleList sprites,
 * plus a cat prefab and a tomb prefab under an inactive root. It then registers the asset in
 * Resources.assets. Spawn copies the cat prefab of Interface.Instance and gives the copy the
 * static tombPrefab, which only Build sets, so Build must run before Spawn.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

// What the SolvaDor game and the Unity editor give the cat-model scripts: the Interface asset
// with blank placeholder art, its cat prefab and a tomb prefab.
public static class SolvaDorAssets
{
    public static GameObject tombPrefab;

    /// <summary>
    /// Each texture is a new 4 by 4 object, so no two entries share one, and a count of 0 gives an
    /// empty array.
    /// </summary>
    static Texture2D[] Blanks(int count) => Enumerable.Range(0, count).Select(_ => new Texture2D(4, 4)).ToArray();

    static GameObject Make(string name, Transform parent, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    static SkinnedMeshRenderer Mesh(string name, Transform parent, Material material)
    {
        var mesh = Make(name, parent, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        mesh.material = material;
        return mesh;
    }

    /// <summary>
    /// Looks the field up on the runtime type, instance and non-public only, so a private field
    /// declared in a base class is not found. A wrong name makes GetField return null, and SetValue
    /// then throws.
    /// </summary>
    static void SetPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Every skinned mesh hangs under Model. Body, head, legs, tails, Surcils and Testiboules share
    /// one coat material, while Eyes and Truffe each get their own. Testiboules and Tails name the
    /// same objects as their mesh fields.
    /// </summary>
    static CatModel CatPrefab(Transform assets)
    {
        var cat = Make("Cat", assets, typeof(CatModel)).GetComponent<CatModel>();
        cat.model = Make("Model", cat.transform, typeof(Animator)).transform;
        var coat = new Material { name = "Coat" };
        cat.skinnedMeshBody = Mesh("Body", cat.model, coat);
        cat.skinnedMeshHead = Mesh("Head", cat.model, coat);
        cat.skinnedMeshLegs = Mesh("Legs", cat.model, coat);
        cat.skinnedMeshBalls = Mesh("Testiboules", cat.model, coat);
        cat.Testiboules = cat.skinnedMeshBalls.gameObject;
        cat.skinnedMeshTails = new[] { Mesh("Tail0", cat.model, coat), Mesh("Tail1", cat.model, coat), Mesh("Tail2", cat.model, coat) };
        cat.Tails = cat.skinnedMeshTails.Select(t => t.gameObject).ToArray();
        cat.skinnedMeshEyes = Mesh("Eyes", cat.model, new Material { name = "Eyes" });
        cat.skinnedMeshTruffe = Mesh("Truffe", cat.model, new Material { name = "Truffe" });
        cat.skinnedMeshSurcils = Mesh("Surcils", cat.model, coat);

        var selection = Make("Selection", cat.transform);
        selection.SetActive(false);
        SetPrivate(cat, "selection", selection.transform);
        cat.menuBar = Make("MenuBar", cat.transform, typeof(MenuBar)).GetComponent<MenuBar>();
        Make("Page1", cat.menuBar.transform);
        Make("Page2", cat.menuBar.transform);
        cat.menuBar.gameObject.SetActive(false);
        return cat;
    }

    // Builds the asset once and registers it as Resources/Interface.
    public static Interface Build()
    {
        // A second call gives back the registered asset. Anything else stored under that key makes
        // the cast throw.
        if (Resources.assets.TryGetValue("Interface", out var built))
            return (Interface)built;
        var asset = ScriptableObject.CreateInstance<Interface>();
        asset.name = "Interface";
        asset.shapeTextureList = Blanks(4);
        asset.zoneTextureList = Blanks(3);
        SetPrivate(asset, "bulleList", Blanks(3).Select(t => Sprite.Create(t, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))).ToArray());

        var assets = new GameObject("Assets");
        // Inactive, so the engine sends Awake, Start and Update to none of the prefabs.
        // DontDestroyOnLoad keeps them through scene loads.
        assets.SetActive(false);
        Object.DontDestroyOnLoad(assets);
        asset.catPrefab = CatPrefab(assets.transform);
        tombPrefab = Make("Tomb", assets.transform);
        Resources.assets["Interface"] = asset;
        return asset;
    }

    // A cat put in the world as the game does: its model instantiated, given its cat and its look.
    public static CatModel Spawn(Cat cat)
    {
        CatModel model = Object.Instantiate(Interface.Instance.catPrefab);
        model.tombPrefab = tombPrefab;
        model.Init(cat);
        model.Apply();
        return model;
    }
}
