/*
 * Checks the cat-model scripts directly, without the game scene. Each test builds the art asset
 * and spawns a model from a cat set up by NewCat, then reads back materials, blend shapes, parts,
 * states and logged messages. Engine time is stepped to end timed states. A private partner field
 * is reached through reflection to link couples and inspect them.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class SolvaDorTests
{
    /// <summary>
    /// xUnit makes a new instance of this class for each test, so every test builds the asset
    /// afresh.
    /// </summary>
    readonly Interface Art = SolvaDorAssets.Build();

    /// <summary>
    /// Every look field gets a known value for the assertions to compare against: head zone, a
    /// shape at 0.6 alpha, and the third tail.
    /// </summary>
    static Cat NewCat(float morpho = 0.5f, CAT_SHAPE shape = CAT_SHAPE.SPOTS)
    {
        var cat = new Cat();
        cat.Apparence.Morpho = morpho;
        cat.Apparence.Shape = shape;
        cat.Apparence.ShapeAlpha = 0.6f;
        cat.Apparence.Zone = CAT_ZONE.HEAD;
        cat.Apparence.Tail = 2;
        cat.Apparence.Color = new Vector3(0.2f, 0.4f, 0.6f);
        cat.Apparence.TruffeColor = new Vector3(1, 0, 0);
        cat.Apparence.EyesColor = new Vector3(0, 1, 0);
        return cat;
    }

    /// <summary>
    /// The partner field is private, so couples are linked and read through reflection.
    /// </summary>
    static readonly FieldInfo Partenaire = typeof(CatModel).GetField("partenaire", BindingFlags.Instance | BindingFlags.NonPublic);

    static void SetPartner(CatModel a, CatModel b) => Partenaire.SetValue(a, b);

    static CatModel Partner(CatModel a) => (CatModel)Partenaire.GetValue(a);

    [Fact]
    public void TheInterfaceAssetGivesItsArtAndRefusesOutOfRange()
    {
        // Building the asset makes it Interface.Instance; index 2 of the shape list holds the
        // STRIPES texture and index 1 of the zone list holds the BACK texture.
        Assert.Same(Art, Interface.Instance);
        Assert.Same(Art.shapeTextureList[2], Art.GetShapeTexture(CAT_SHAPE.STRIPES));
        Assert.Same(Art.zoneTextureList[1], Art.GetZoneTexture(CAT_ZONE.BACK));
        Assert.NotNull(Art.GetBulle(SPRITE_BULLE.SLEEPY));
        // Each out-of-range lookup returns null and logs a message that names the bad value.
        Assert.Contains("GetBulle 7", Log.Of(() => Assert.Null(Art.GetBulle((SPRITE_BULLE)7))));
        Assert.Contains("GetBulle INVALID", Log.Of(() => Assert.Null(Art.GetBulle(SPRITE_BULLE.INVALID))));
        Assert.Contains("GetTextureShape out of range INVALID", Log.Of(() => Assert.Null(Art.GetShapeTexture(CAT_SHAPE.INVALID))));
        Assert.Contains("GetTextureZone out of range 3", Log.Of(() => Assert.Null(Art.GetZoneTexture((CAT_ZONE)3))));
    }

    [Fact]
    public void AMissingInterfaceLeavesTheCoatWithoutZone()
    {
        // The asset is removed from Resources and the static cache is cleared, so
        // Interface.Instance finds nothing during Refresh.
        FieldInfo cache = typeof(Interface).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
        CatModel model = SolvaDorAssets.Spawn(NewCat(shape: CAT_SHAPE.NONE));
        Resources.assets.Remove("Interface");
        cache.SetValue(null, null);
        try
        {
            Assert.Contains("ApplyMaterials: Interface.Instance is null", Log.Of(model.Refresh));
            Assert.Null(model.material.GetTexture("_ZoneShape"));
        }
        finally
        {
            // The asset goes back into Resources whatever happens, so later loads can find it.
            Resources.assets["Interface"] = Art;
        }
    }

    [Fact]
    public void ItemsCloneRandomizeWinAndKeepTheirDefaults()
    {
        Cat cat = NewCat();
        cat.State = Item.STATE.GARDEN;
        // The clone is a new Cat that shares the same Apparence object but keeps its own State:
        // Win moves the original to STOCK while the clone stays in GARDEN.
        var clone = (Cat)cat.Clone();
        Assert.NotSame(cat, clone);
        Assert.Same(cat.Apparence, clone.Apparence);
        Assert.Equal(Vector2.zero, cat.position);
        cat.RandomizePosition();
        Assert.InRange(cat.position.x, 0.1f, 0.9f);
        Assert.InRange(cat.rotation.eulerAngles.y, 69.9f, 110.1f);
        cat.Win();
        Assert.Equal(Item.STATE.STOCK, cat.State);
        Assert.Equal(Item.STATE.GARDEN, clone.State);
        // A plain Cat keeps the base Item defaults: price 1 shown as "0", white, not eaten, no 2D
        // material, and no random item.
        Assert.Equal((1, "0", Color.white, false), (cat.Price(), cat.PriceStr(), cat.GetColor(), cat.IsEat()));
        Assert.Null(cat.Get2DMaterial());
        Assert.Null(Item.GetRandom());
    }

    [Fact]
    public void ApplySetsTheLookOnMaterialsAndParts()
    {
        Cat cat = NewCat();
        cat.Apparence.BaseRatio = 0.25f;
        cat.Apparence.Male = true;
        CatModel model = SolvaDorAssets.Spawn(cat);
        Material coat = model.material;
        // Spawn gives the model its own coat material rather than the prefab's, and the head,
        // legs, balls and first tail all share that one instance.
        Assert.NotSame(Art.catPrefab.skinnedMeshBody.material, coat);
        Assert.All(new[] { model.skinnedMeshHead, model.skinnedMeshLegs, model.skinnedMeshBalls, model.skinnedMeshTails[0] }, m => Assert.Same(coat, m.material));
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), coat.color);
        Assert.Equal(0.25f, coat.GetFloat("_BaseRatio"));
        Assert.Same(Art.GetZoneTexture(CAT_ZONE.HEAD), coat.GetTexture("_ZoneShape"));
        Assert.Same(Art.GetShapeTexture(CAT_SHAPE.SPOTS), coat.GetTexture("_TexShape"));
        Assert.Equal(0.6f, coat.GetFloat("_ShapeAlpha"));
        // The nose colour goes both to the coat's _DetailColor and to the nose material.
        Assert.Equal(new Color(1, 0, 0), coat.GetColor("_DetailColor"));
        Assert.Equal(new Color(1, 0, 0), model.truffeMaterial.GetColor("_Color"));
        Assert.Equal(new Color(0, 1, 0), model.eyesMaterial.GetColor("_FresnelColor"));
        // Morpho 0.5 puts 50 on body shape 0 and head shape 4, and leaves body shape 1 and legs
        // shape 1 at 0.
        Assert.Equal((50f, 0f, 50f, 0f), (model.skinnedMeshBody.GetBlendShapeWeight(0), model.skinnedMeshBody.GetBlendShapeWeight(1),
            model.skinnedMeshHead.GetBlendShapeWeight(4), model.skinnedMeshLegs.GetBlendShapeWeight(1)));
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(model.Tails, t => t.activeSelf));
        Assert.True(model.Testiboules.activeSelf);

        cat.Apparence.Morpho = -0.3f;
        cat.Apparence.Male = false;
        model.Refresh();
        // With Morpho -0.3 the weight moves to the other shapes: body 0 drops to 0 while body 1,
        // head 5 and legs 1 get 30. A female cat also hides the male parts.
        Assert.Equal(0, model.skinnedMeshBody.GetBlendShapeWeight(0));
        Assert.Equal(30, model.skinnedMeshBody.GetBlendShapeWeight(1), 0.001f);
        Assert.Equal(30, model.skinnedMeshHead.GetBlendShapeWeight(5), 0.001f);
        Assert.Equal(30, model.skinnedMeshLegs.GetBlendShapeWeight(1), 0.001f);
        Assert.False(model.Testiboules.activeSelf);
    }

    [Theory]
    [InlineData(CAT_SHAPE.NONE)]
    [InlineData(CAT_SHAPE.INVALID)]
    public void NoShapeClearsTheShapeTexture(CAT_SHAPE shape)
    {
        // NONE and INVALID both zero the shape alpha and clear the shape texture that NewCat's
        // spots had set.
        CatModel model = SolvaDorAssets.Spawn(NewCat());
        model.Cat.Apparence.Shape = shape;
        model.Refresh();
        Assert.Equal(0, model.material.GetFloat("_ShapeAlpha"));
        Assert.Null(model.material.GetTexture("_TexShape"));
    }

    [Fact]
    public void TimedStatesChangeWithTime()
    {
        CatModel model = SolvaDorAssets.Spawn(NewCat());
        model.SetState(CAT_STATE.POSE, 1);
        // A pose plays an animation whose name starts with POSE_, and after its 1 second the model
        // is IDLE and plays Idle.
        Assert.StartsWith("POSE_", model.animator.state);
        Engine.Run(1.1f);
        Assert.Equal((CAT_STATE.IDLE, "Idle"), (model.State, model.animator.state));

        model.SetState(CAT_STATE.HIDE, 1);
        Assert.False(model.model.gameObject.activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(CAT_STATE.IDLE, model.State);
        Assert.True(model.model.gameObject.activeSelf);

        model.Kill(true);
        Assert.Equal((CAT_STATE.DEAD, "DEAD"), (model.State, model.animator.state));
        // Ten seconds after death a Tomb child appears and the model is hidden; another ten
        // seconds add no further child, so only one tomb is made.
        Engine.Run(10.1f);
        Assert.NotNull(model.transform.Find("Tomb"));
        Assert.False(model.model.gameObject.activeSelf);
        int children = model.transform.childCount;
        Engine.Run(10.1f);
        Assert.Equal(children, model.transform.childCount);

        model.Destroy();
        Engine.Frame();
        Assert.True(model == null);
    }

    [Fact]
    public void TakeReleaseAndWalk()
    {
        CatModel model = SolvaDorAssets.Spawn(NewCat());
        model.Take();
        Assert.Equal((CAT_STATE.TAKING, "grab"), (model.State, model.animator.state));
        model.transform.rotation = Quaternion.Euler(30, 90, 20);
        model.transform.localPosition = new Vector3(1, 2, 3);
        // Release keeps only the yaw of a tilted rotation, sets the local y to 0 and sets the
        // scale to CAT_SIZE on every axis.
        model.Release();
        Assert.Equal((CAT_STATE.IDLE, "Idle"), (model.State, model.animator.state));
        Assert.True(model.transform.eulerAngles == new Vector3(0, 90, 0));
        Assert.Equal(new Vector3(1, 0, 3), model.transform.localPosition);
        Assert.Equal(Vector3.one * CatModel.CAT_SIZE, model.transform.localScale);

        model.destination = model.transform.position + new Vector3(0, 0, -5);
        // A destination 5 units along -z sets the cat walking with yaw 180, which faces it.
        model.MoveRandom();
        Assert.Equal((CAT_STATE.WALKING, "Walk2"), (model.State, model.animator.state));
        Assert.Equal(180, model.transform.eulerAngles.y, 0.01f);
    }

    [Fact]
    public void LeavingACoupleStateFreesThePartner()
    {
        CatModel a = SolvaDorAssets.Spawn(NewCat()), b = SolvaDorAssets.Spawn(NewCat());
        SetPartner(a, b);
        SetPartner(b, a);
        a.SetState(CAT_STATE.SEDUCE);
        a.SetState(CAT_STATE.FUCK);
        Assert.Same(a, Partner(b));
        // Leaving the couple states for IDLE clears b's link and sets b walking.
        a.SetState(CAT_STATE.IDLE);
        Assert.Null(Partner(b));
        Assert.Equal(CAT_STATE.WALKING, b.State);

        SetPartner(a, b);
        SetPartner(b, a);
        b.SetState(CAT_STATE.IDLE);
        // Leaving SEDUCE for SIT clears both links, and b, already IDLE, stays IDLE.
        a.SetState(CAT_STATE.SEDUCE);
        a.SetState(CAT_STATE.SIT);
        Assert.Null(Partner(a));
        Assert.Null(Partner(b));
        Assert.Equal(CAT_STATE.IDLE, b.State);
    }

    [Fact]
    public void SelectShowsTheMarkAndTheMenuBarsFirstPage()
    {
        CatModel model = SolvaDorAssets.Spawn(NewCat());
        // The first page is hidden beforehand, so the check shows that Select brings it back; only
        // the first page ends up shown, the same layout MenuBar.Back leaves.
        model.menuBar.transform.GetChild(0).gameObject.SetActive(false);
        model.Select(true);
        Assert.True(model.Selected());
        Assert.True(model.menuBar.gameObject.activeSelf);
        Assert.Same(model, model.menuBar.catModel);
        Assert.True(model.menuBar.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(model.menuBar.transform.GetChild(1).gameObject.activeSelf);
        model.Select(false);
        Assert.False(model.Selected() || model.menuBar.gameObject.activeSelf);
    }

    [Fact]
    public void BeginApplyRefusesNullAndWhatCanApplyRefuses()
    {
        CatModel model = SolvaDorAssets.Spawn(NewCat());
        bool applied = true;
        // A null item is logged and gives false, and a cat is refused as well.
        Assert.Contains("Cannot eat NULL item", Log.Of(() => applied = model.BeginApply(null)));
        Assert.False(applied);
        Assert.False(model.BeginApply(NewCat()));
    }
}
