/*
 * Base class for items that are either in stock or placed in the garden. Each item has a
 * normalized garden position and a yaw rotation. Subclasses supply the sprite, name, description
 * and internal type number, while virtual members give defaults for price, color, 2D material and
 * whether the item is eaten.
 */
using System;
using UnityEngine;

public abstract class Item
{
    public STATE State = STATE.STOCK;
    public Vector2 position;
    public Quaternion rotation;
    public enum STATE
    {
        STOCK = 0,
        GARDEN = 1,
        INVALID = 2,
    }
    public abstract Sprite GetSprite();

    /// <summary>
    /// Cat instances skip random placement and keep the struct defaults: a zero position and an
    /// all-zero quaternion rather than identity. If the Unity random calls throw, as they can off
    /// the main thread, the item falls back to a zero position and identity rotation.
    /// </summary>
    public Item()
    {
        if (this is Cat)
            return;
        try
        {
            // x stays within 0.1–0.9 while y spans the full 0–1 range, and the yaw is picked
            // between 70 and 110 degrees.
            position = new Vector2(UnityEngine.Random.Range(0.1f, 0.9f), UnityEngine.Random.value);
            rotation = UnityEngine.Quaternion.Euler(0, UnityEngine.Random.Range(70f, 110f), 0);
        }
        catch
        {
            position = Vector2.zero;
            rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// MemberwiseClone is shallow, so reference-type fields in subclasses end up shared between the
    /// original and the copy.
    /// </summary>
    public Item Clone()
    {
        return this.MemberwiseClone() as Item;
    }

  
    public void RandomizePosition()
    {
        position = new Vector2(UnityEngine.Random.Range(0.1f, 0.9f), UnityEngine.Random.value);
        rotation = UnityEngine.Quaternion.Euler(0, UnityEngine.Random.Range(70f, 110f), 0);
    }
   
    public static Item GetRandom(bool linear = false)
    {
        int r = UnityEngine.Random.Range(0, 8);   
        return null;
    }
    public abstract string GetName();
    public abstract string GetDesc();
    public virtual Material Get2DMaterial()
    {
        return null;
    }
    public virtual int Price()
    {
        return 1;
    }
    public string PriceStr()
    {
        return "0";
    }

    public virtual Color GetColor()
    {
        return Color.white;
    }

    public virtual bool IsEat()
    {
        return false;
    }

    public abstract int GetInternalType();


    /// <summary>
    /// Winning an item puts it back into stock.
    /// </summary>
    public virtual void Win()
    {
        State = STATE.STOCK;
    }
}
