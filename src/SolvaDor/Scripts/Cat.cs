/*
 * CatApparence holds a cat's look as plain values, with colours kept as Vector3 triples that
 * GetColor turns into opaque Colors. Cat carries one, created with it, beside age and flags, and
 * answers each Item query with a fixed value.
 */
using UnityEngine;

public class CatApparence
{
    public float Morpho;
    public int Tail;
    public bool Male;
    public Vector3 Color;
    public float BaseRatio;
    public CAT_ZONE Zone;
    public Vector3 TruffeColor;
    public CAT_SHAPE Shape;
    public float ShapeAlpha;
    public Vector3 EyesColor;
}

public class Cat : Item
{
    public CatApparence Apparence = new CatApparence();
    public bool IsChild;
    public double Age;
    public bool IsLocked;

    public Color GetColor(Vector3 values)
    {
        return new Color(values.x, values.y, values.z);
    }

    public override Sprite GetSprite()
    {
        return null;
    }

    public override string GetName()
    {
        return "Cat";
    }

    public override string GetDesc()
    {
        return "";
    }

    public override int GetInternalType()
    {
        return 0;
    }
}
