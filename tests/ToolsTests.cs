/*
 * Exercises the CysaNiaExtensions helpers for transforms, geometry, lists, strings, JSON and
 * textures, checking each result against values worked out by hand. Child and Texture build small
 * fixtures: named children on chosen layers, and square textures whose first pixels are fully
 * transparent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolsTests
{
    static Transform Child(Transform parent, string name, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.SetParent(parent);
        return go.transform;
    }

    /// <summary>
    /// Fills size × size pixels with one colour, making the first `transparent` of them alpha 0 and
    /// the rest opaque.
    /// </summary>
    static Texture2D Texture(TextureFormat format, int transparent, int size = 100)
    {
        var texture = new Texture2D(size, size, format, false);
        texture.SetPixels32(Enumerable.Range(0, size * size).Select(i => new Color32(200, 100, 50, (byte)(i < transparent ? 0 : 255))).ToArray());
        return texture;
    }

    [Fact]
    public void TransformsMoveResetDestroyAndLayer()
    {
        var root = new GameObject("Root").transform;
        root.position = new Vector3(0, 10, 0);
        Transform a = Child(root, "A"), b = Child(root, "B"), c = Child(root, "C", 5);
        Transform grandChild = Child(c, "D", 5);
        a.SetLocalPositionX(1);
        a.SetLocalPositionY(2);
        a.SetLocalPositionZ(3);
        Assert.True(a.localPosition == new Vector3(1, 2, 3));
        a.SetPositionY(4);
        // Root sits at y 10, so a world y of 4 is a local y of -6.
        Assert.True(a.localPosition == new Vector3(1, -6, 3));
        a.localScale = Vector3.one * 2;
        a.ResetXForm();
        Assert.True(a.localPosition == Vector3.zero && a.localScale == Vector3.one);

        // The list names layers to leave alone, so C and its child keep 5 while Root and A take 8;
        // without a list, every object, the grandchild included, takes 9.
        CysaNiaExtensions.SetGameLayerRecursive(root.gameObject, 8, new List<int> { 5 });
        Assert.Equal((8, 8, 5, 5), (root.gameObject.layer, a.gameObject.layer, c.gameObject.layer, grandChild.gameObject.layer));
        CysaNiaExtensions.SetGameLayerRecursive(root.gameObject, 9);
        Assert.Equal(9, grandChild.gameObject.layer);

        // Destruction waits for the frame to end: C is gone only after Engine.Frame, and after
        // destroying all but A the child count is still 2 until the next frame.
        root.DestroyChildren(new List<Transform> { a, b });
        Engine.Frame();
        Assert.Equal(new[] { a, b }, root.Cast<Transform>());
        root.DestroyChildren(a);
        Assert.Equal(2, root.childCount);
        Engine.Frame();
        Assert.Equal(new[] { a }, root.Cast<Transform>());
        Child(root, "E");
        root.DestroyImmediateChildren(a);
        Assert.Equal(new[] { a }, root.Cast<Transform>());
        root.DestroyChildren();
        Engine.Frame();
        Assert.Equal(0, root.childCount);
    }

    [Fact]
    public void GeometryHelpers()
    {
        Assert.Equal(new Vector2(1, 2), new Vector3(1, 2, 3).GetVector2());
        var rect = new Rect(0, 0, 2, 2);
        // Add grows the rect just enough to hold the point: (1, 1) is already inside, (-1, 3)
        // moves the left edge to -1 and the top to 3, and (4, -2) then gives (-1, -2, 5, 5).
        rect.Add(new Vector2(1, 1));
        Assert.Equal(new Rect(0, 0, 2, 2), rect);
        rect.Add(new Vector2(-1, 3));
        Assert.Equal(new Rect(-1, 0, 3, 3), rect);
        rect.Add(new Vector2(4, -2));
        Assert.Equal(new Rect(-1, -2, 5, 5), rect);
        Vector2 inside = rect.Random();
        Assert.InRange(inside.x, -1, 4);
        Assert.InRange(inside.y, -2, 3);

        Assert.Equal(new Vector2(2, 6), new Vector2(1, 2).Scale(2, 3));
        Vector2 turned = new Vector2(1, 0).Rotate(Mathf.PI / 2);
        Assert.Equal(0, turned.x, 0.0001f);
        Assert.Equal(1, turned.y, 0.0001f);
        // AnglePositif shifts the negative angle up by 2π: -π/2 + 2π = 3π/2.
        Assert.Equal(-Mathf.PI / 2, new Vector2(-1, 0).Angle(), 0.0001f);
        Assert.Equal(3 * Mathf.PI / 2, new Vector2(-1, 0).AnglePositif(), 0.0001f);
        // (4 - 1)² + (5 - 2)² = 9 + 16 = 25.
        Assert.Equal(25, new Vector2(1, 1).DistanceSqr(new Vector2(4, 5)));
        // The 4 × 4 bounds span -2 to 2, so x 1 maps to (1 + 2) / 4 = 0.75, and y 9, above the
        // top, comes back as 1.
        Assert.Equal(new Vector2(0.75f, 1), new Bounds(Vector3.zero, new Vector3(4, 4, 0)).PointToNormalized(new Vector2(1, 9)));

        var cameraObject = new GameObject("Camera", typeof(Camera));
        cameraObject.transform.position = new Vector3(0, 0, -10);
        var panel = new GameObject("Panel", typeof(RectTransform));
        panel.transform.position = new Vector3(1, 0, 0);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(2, 1);
        Screen.SetResolution(540, 1024, FullScreenMode.Windowed);
        // The width is 2 × 102.4 = 204.8 and the height is 1 × 102.4; the left edge at world x 0
        // falls on the screen centre, 540 / 2 = 270; and 460.8 = 1024 - 563.2.
        Rect screen = ((RectTransform)panel.transform).GetScreenRect(cameraObject.GetComponent<Camera>());
        // 102.4 pixels a unit: the rect's top left corner (0, 0.5) is at (270, 563.2) on screen.
        Assert.Equal(270, screen.x, 0.01f);
        Assert.Equal(460.8f, screen.y, 0.01f);
        Assert.Equal(204.8f, screen.width, 0.01f);
        Assert.Equal(102.4f, screen.height, 0.01f);
    }

    [Fact]
    public void ListHelpers()
    {
        var empty = new List<string>();
        // On an empty list, each random picker returns null.
        Assert.Null(empty.Random());
        Assert.Null(empty.RandomPow());
        Assert.Null(empty.RandomRemove());

        var list = new List<int> { 1, 2, 3, 4, 5 };
        Assert.Contains(list.Random(), list);
        // A negative count gives null; a count above the list's size gives a new list with every
        // item in order; a count within the size gives that many distinct items.
        Assert.Null(list.Random(-1));
        List<int> all = list.Random(7);
        Assert.NotSame(list, all);
        Assert.Equal(list, all);
        List<int> three = list.Random(3);
        Assert.Equal(3, three.Distinct().Count());
        Assert.Subset(new HashSet<int>(list), new HashSet<int>(three));
        // With exponent 1.1 the pick is the first item; with the default exponent, fifty picks all
        // come from the list.
        Assert.Equal(1, list.RandomPow(1.1f));
        Assert.All(Enumerable.Range(0, 50), _ => Assert.Contains(list.RandomPow(), list));

        list.Randomize();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, list.OrderBy(i => i));
        int removed = list.RandomRemove();
        Assert.DoesNotContain(removed, list);
        // Adding the removed item twice puts it back only once, leaving five items.
        list.AddIfNotExist(removed);
        list.AddIfNotExist(removed);
        Assert.Equal(5, list.Count);
        list.RemoveRange(new List<int> { 1, 2 });
        Assert.Equal(new[] { 3, 4, 5 }, list.OrderBy(i => i));
        // NextInt's upper bound is exclusive, so (2, 4) gives 2 or 3.
        Assert.InRange(CysaNiaExtensions.NextInt(2, 4), 2, 3);
    }

    [Fact]
    public void StringHelpers()
    {
        // Both helpers lowercase everything after the first letter; an empty string stays empty,
        // and a null string capitalizes to null and counts zero.
        Assert.Equal("Miaou", "mIAOU".FirstCharToUpper());
        Assert.Equal("", "".FirstCharToUpper());
        Assert.Equal("Ronron", "rONRON".Capitalize());
        Assert.Equal("A", "a".Capitalize());
        Assert.Null(((string)null).Capitalize());
        Assert.Equal(2, "caramel".Count('a'));
        Assert.Equal(0, ((string)null).Count('a'));
    }

    [Fact]
    public void JsonListsGoOutAndBack()
    {
        var names = new List<string> { "Tigrou", "Minou" };
        Assert.Equal("[\"Tigrou\",\"Minou\"]", names.ToJson());
        Assert.Equal("[1,2]", new List<int> { 1, 2 }.ToJson(false));
        Assert.Equal("[]", new List<int>().ToJson());

        var back = new List<string> { "old" };
        // FromJson replaces the list's contents, so "old" is gone.
        back.FromJson(names.ToJson());
        Assert.Equal(names, back);
        // An unquoted item fails with a log naming it and keeps the items read before it; text
        // that is not JSON leaves the list empty.
        Assert.Contains("Failed to parse List<string> Minou", Log.Of(() => back.FromJson("[\"Tigrou\",Minou]")));
        Assert.Equal(new[] { "Tigrou" }, back);
        back.FromJson("not json");
        Assert.Empty(back);

        // Load skips the empty string and accepts the unquoted Caramel.
        back.Load("[\"Pacha\",\"\",Caramel]");
        Assert.Equal(new[] { "Pacha", "Caramel" }, back);
    }

    [Fact]
    public void TexturesEncodeBlurAndScreenshot()
    {
        // RGBA32 and ARGB32 textures encode as PNG, whose files start with byte 0x89 and "PNG"; an
        // RGB24 texture encodes as JPEG, which starts with FF D8.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, Texture(TextureFormat.RGBA32, 0).Encode().Take(4));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, Texture(TextureFormat.ARGB32, 0).Encode().Take(4));
        // The ETC2 texture comes back as 40000 bytes: 100 × 100 pixels × 4.
        Assert.Equal(40000, Texture(TextureFormat.ETC2_RGBA8, 0).Encode().Length);
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, Texture(TextureFormat.RGB24, 0).Encode().Take(2));

        // Ten transparent pixels out of 10000 do not count as alpha but eleven do; an RGB24
        // texture reports none even with 5000 written transparent.
        Assert.False(Texture(TextureFormat.RGBA32, 10).HasAlpha());
        Assert.True(Texture(TextureFormat.RGBA32, 11).HasAlpha());
        Assert.False(Texture(TextureFormat.RGB24, 5000).HasAlpha());

        var halves = new Texture2D(4, 1);
        halves.SetPixels32(new[] { new Color32(0, 0, 0, 255), new Color32(0, 0, 0, 255), new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255) });
        // The mean colour averages two black and two white pixels to 0.5, and the blurred red
        // values are the same with or without the mean output.
        Texture2D blurred = halves.Blur(1, out Color mean);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), mean);
        Assert.Equal(new byte[] { 0, 0, 127, 255 }, blurred.GetPixels32().Select(p => p.r));
        Assert.Equal(new byte[] { 0, 0, 127, 255 }, halves.Blur(1).GetPixels32().Select(p => p.r));

        var camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
        camera.backgroundColor = new Color(0, 1, 0);
        // The shot is 16 pixels wide and filled with the camera's green background, and the
        // camera's target texture is null again afterwards.
        Texture2D shot = CysaNiaExtensions.TakeScreenshot(camera, 16);
        Assert.Equal(16, shot.width);
        Assert.All(shot.GetPixels32(), p => Assert.Equal(new Color32(0, 255, 0, 255), p));
        Assert.Null(camera.targetTexture);
    }
}
