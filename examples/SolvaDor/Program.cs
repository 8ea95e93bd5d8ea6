/*
 * Builds the art asset, gives one cat a full look and spawns its model, then prints what that look
 * set on the materials, blend shapes and parts. It then takes the model through selection, a timed
 * pose, being taken and released, walking and death, stepping engine time so that timed states end
 * and the tomb appears. It ends by cloning the cat and destroying the model.
 */
using UnityEngine;

// Runs the SolvaDor cat-model scripts: a cat's look, its states over time, and the Interface asset.
public static class Program
{
    static void Print(string what) => System.Console.WriteLine("> " + what);

    static void PrintState(CatModel model) => Print($"state {model.State}, animation {model.animator.state}");

    public static void Main()
    {
        Interface art = SolvaDorAssets.Build();
        var cat = new Cat { Age = 2 };
        cat.Apparence.Morpho = 0.4f;
        cat.Apparence.Tail = 1;
        cat.Apparence.Male = true;
        cat.Apparence.Color = new Vector3(0.9f, 0.5f, 0.2f);
        cat.Apparence.BaseRatio = 0.3f;
        cat.Apparence.Zone = CAT_ZONE.BACK;
        cat.Apparence.TruffeColor = new Vector3(0.8f, 0.3f, 0.4f);
        cat.Apparence.Shape = CAT_SHAPE.STRIPES;
        cat.Apparence.ShapeAlpha = 0.7f;
        cat.Apparence.EyesColor = new Vector3(0.1f, 0.8f, 0.2f);

        // Spawn applies the look at once, so the coat, nose and eye materials read below already
        // carry these values.
        CatModel model = SolvaDorAssets.Spawn(cat);
        Material coat = model.material;
        Print($"coat {coat.color}, base ratio {coat.GetFloat("_BaseRatio")}, detail {coat.GetColor("_DetailColor")}");
        Print($"zone texture is BACK's: {coat.GetTexture("_ZoneShape") == art.GetZoneTexture(CAT_ZONE.BACK)}, "
            + $"shape texture is STRIPES's: {coat.GetTexture("_TexShape") == art.GetShapeTexture(CAT_SHAPE.STRIPES)}, shape alpha {coat.GetFloat("_ShapeAlpha")}");
        Print($"nose {model.truffeMaterial.GetColor("_Color")}, eyes {model.eyesMaterial.GetColor("_FresnelColor")}");
        Print($"body blend shapes {model.skinnedMeshBody.GetBlendShapeWeight(0)} / {model.skinnedMeshBody.GetBlendShapeWeight(1)}, "
            + $"tails shown {model.Tails[0].activeSelf} {model.Tails[1].activeSelf} {model.Tails[2].activeSelf}, male parts {model.Testiboules.activeSelf}");

        model.Select(true);
        Print($"selected {model.Selected()}, menu bar for this cat {model.menuBar.catModel == model}, first page shown {model.menuBar.transform.GetChild(0).gameObject.activeSelf}");

        model.SetState(CAT_STATE.POSE, 2);
        PrintState(model);
        // The pose was set for 2 seconds, so 2.5 seconds of engine time take it past its end.
        Engine.Run(2.5f);
        PrintState(model);
        model.Take();
        PrintState(model);
        model.Release();
        // Release sets the scale back to CatModel.CAT_SIZE on every axis.
        Print($"released, scale {model.transform.localScale}");
        PrintState(model);
        model.destination = new Vector3(3, 0, 3);
        model.MoveRandom();
        PrintState(model);
        model.Kill(false);
        PrintState(model);
        // About ten seconds after death the tomb appears and the model is hidden, so 10.5 seconds
        // is enough to see both.
        Engine.Run(10.5f);
        Print($"tomb {model.transform.Find("Tomb") != null}, model shown {model.model.gameObject.activeSelf}");

        Print($"zone texture 7 is null: {art.GetZoneTexture((CAT_ZONE)7) == null}");
        Item copy = cat.Clone();
        // The clone shares the original's Apparence object, so this comparison is true by
        // reference.
        Print($"clone is a {copy.GetName()}, same look {((Cat)copy).Apparence == cat.Apparence}");
        model.Destroy();
        // Destruction takes effect on the next frame, and after it Unity's equality operator
        // reports the model as null.
        Engine.Frame();
        Print($"destroyed {model == null}");
    }
}
