/*
 * Exercises the CysaNiaExtensions helpers on objects it makes itself, and each result goes to the
 * console behind a "> " mark. The blocks share little: the camera made for the screen rectangle is
 * reused for the screenshot at the end, and the random generator is seeded so the list picks
 * repeat from run to run.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Uses each group of CysaNiaExtensions once and prints what it gives.
public static class Program
{
    static void Print(string what) => System.Console.WriteLine("> " + what);

    public static void Main()
    {
        // Transforms
        var root = new GameObject("Root");
        // Root has no parent, so its local and world positions are one and the same.
        root.transform.SetLocalPositionX(1);
        root.transform.SetLocalPositionZ(3);
        root.transform.SetPositionY(2);
        var kept = new GameObject("Kept");
        kept.transform.SetParent(root.transform);
        new GameObject("Gone").transform.SetParent(root.transform);
        var ui = new GameObject("UI") { layer = 5 };
        ui.transform.SetParent(root.transform);
        CysaNiaExtensions.SetGameLayerRecursive(root, 8, new List<int> { 5 });
        Print($"position {root.transform.position}, layers root {root.layer}, kept {kept.layer}, ui {ui.layer}");
        // Unity's Destroy takes effect at the end of a frame, so one frame is played before
        // childCount is read.
        root.transform.DestroyChildren(kept.transform);
        Engine.Frame();
        Print($"children left {root.transform.childCount}: {root.transform.GetChild(0).name}");

        // Geometry
        var rect = new Rect(0, 0, 1, 1);
        // The point lies outside the rectangle, which spans 0 to 1 on both axes.
        rect.Add(new Vector2(3, -2));
        Print($"rect grown to x {rect.x} y {rect.y} width {rect.width} height {rect.height}");
        Vector2 right = new Vector2(1, 0);
        Print($"rotated a quarter turn {right.Rotate(Mathf.PI / 2)}, angle {right.Angle()}, positive angle of (-1, 0) {new Vector2(-1, 0).AnglePositif()}");
        // By Bounds.min and max this box spans -4 to 4 on x and y, so (2, 3) lies inside it.
        Print($"(2, 3) in bounds around (0, 0) sized 8 x 8: {new Bounds(Vector3.zero, new Vector3(8, 8, 0)).PointToNormalized(new Vector2(2, 3))}");
        var cameraObject = new GameObject("Camera", typeof(Camera));
        // With no rotation the camera faces +z, so the panel at the origin sits 10 units in front
        // of it.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Camera camera = cameraObject.GetComponent<Camera>();
        var panel = new GameObject("Panel", typeof(RectTransform));
        ((RectTransform)panel.transform).sizeDelta = new Vector2(2, 1);
        Rect screen = ((RectTransform)panel.transform).GetScreenRect(camera);
        Print($"screen rect x {screen.x} y {screen.y} width {screen.width} height {screen.height}");

        // Lists
        UnityEngine.Random.InitState(1);
        var names = new List<string> { "Tigrou", "Minou", "Pacha", "Caramel" };
        Print($"random {names.Random()}, two at random {string.Join(" ", names.Random(2))}, favouring the first {names.RandomPow()}");
        names.Randomize();
        Print($"shuffled {string.Join(" ", names)}, removed {names.RandomRemove()}");
        string json = names.ToJson();
        var back = new List<string>();
        back.FromJson(json);
        var loaded = new List<string>();
        loaded.Load(json);
        Print($"json {json}, read back {back.Count}, loaded {loaded.Count}");

        // Strings
        Print($"{"mIAOU".FirstCharToUpper()} {"rONRON".Capitalize()}, a in caramel {"caramel".Count('a')}");

        // Textures
        var texture = new Texture2D(16, 16);
        var pixels = texture.GetPixels32();
        // Red is i * 16 cut to a byte, so it wraps every 16 pixels: i = 17 gives 272, stored as
        // 16. The first 8 pixels get alpha 0, and all others get 255.
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = new Color32((byte)(i * 16), 128, 64, (byte)(i < 8 ? 0 : 255));
        texture.SetPixels32(pixels);
        texture.Apply();
        texture.Blur(2, out Color mean);
        Print($"has alpha {texture.HasAlpha()}, mean colour {mean}");
        // WriteAllBytes replaces the file left by an earlier run.
        string file = Path.Combine(Path.GetTempPath(), "cysania-texture.png");
        File.WriteAllBytes(file, texture.Encode());
        Print($"encoded to {file}, {new FileInfo(file).Length} bytes");
        camera.backgroundColor = new Color(0, 0.5f, 1);
        Texture2D shot = CysaNiaExtensions.TakeScreenshot(camera, 8);
        Print($"screenshot {shot.width} x {shot.height}, first pixel {(Color)shot.GetPixels32()[0]}");
    }
}
