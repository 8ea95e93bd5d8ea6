/*
 * Static extension helpers for a Unity game: editing transforms and their children, encoding,
 * checking, blurring and capturing textures, picking, shuffling and removing random list items,
 * writing lists to and reading them from a bracketed, comma-separated text form, plus small
 * vector, rect and string utilities. Each method stands alone and keeps no state of its own. The
 * random helpers all draw from the global UnityEngine.Random state, so seeding it makes them
 * repeatable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class CysaNiaExtensions {
    /// <summary>
    /// localPosition returns a struct copy, so one axis is changed by building a whole new vector
    /// with the other two axes kept.
    /// </summary>
    public static void SetLocalPositionX(this Transform transform, float xValue) {
        transform.localPosition = new Vector3(xValue, transform.localPosition.y, transform.localPosition.z);
    }

    public static void SetLocalPositionY(this Transform transform, float yValue) {
        transform.localPosition = new Vector3(transform.localPosition.x, yValue, transform.localPosition.z);
    }
	public static void SetLocalPositionZ(this Transform transform, float zValue) {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, zValue);
    }

    public static void SetPositionY(this Transform transform, float yValue) {
        transform.position = new Vector3(transform.position.x, yValue, transform.position.z);
    }

	public static Vector2 GetVector2(this Vector3 vector3) {
        return new Vector2(vector3.x,vector3.y);
    }
    
    public static void DestroyChildren(this Transform transform) {
        // Object.Destroy is deferred until the end of the frame, so enumerating the children while
        // destroying them is fine, and the children still count as children for the rest of this
        // frame.
        foreach (Transform child in transform) UnityEngine.Object.Destroy(child.gameObject);
    }

    public static void DestroyChildren(this Transform transform, Transform but = null) {
        foreach (Transform child in transform) if(child!=but) UnityEngine.Object.Destroy(child.gameObject);
    }

    public static void DestroyChildren(this Transform transform, List<Transform> but = null) {
        foreach (Transform child in transform) if(but == null || !but.Contains(child)) UnityEngine.Object.Destroy(child.gameObject);
    }
    
    public static void ResetXForm(this Transform transform) {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
    
    public static byte[] Encode(this Texture2D texture) {
        // The 32-bit formats go to PNG so alpha is kept; ETC2_RGBA8 returns the raw compressed
        // bytes rather than an image file, and every other format becomes a JPG at quality 80,
        // which drops alpha.
        if(texture.format==TextureFormat.ARGB32||texture.format == TextureFormat.RGBA32) return texture.EncodeToPNG();
        Debug.Log("texture.format = " + texture.format);
        if (texture.format == TextureFormat.ETC2_RGBA8) return texture.GetRawTextureData();
        return texture.EncodeToJPG(80);
    }

    public static bool HasAlpha(this Texture2D texture) {
        // Only the two 32-bit formats are inspected; any other format is reported as having no
        // alpha without reading its pixels.
        if(!(texture.format == TextureFormat.RGBA32|| texture.format == TextureFormat.ARGB32))return false;
        int totalPixels = texture.width * texture.height;
        Color32[] pixels = texture.GetPixels32();
        int count = 0;
        for (int i = 0; i < totalPixels; i++) {
            // Alpha counts only once more than 0.1% of pixels are translucent: for 100x100 the
            // threshold is 10, so the 11th pixel with alpha below 255 returns true.
            if(pixels[i].a < 255) if(++count>totalPixels*0.001f) return true;
        }
        return false;
    }

    public static string FirstCharToUpper(this string text) {
        if (string.IsNullOrEmpty(text)) return text;
        // The rest of the string is lowered, so "hELLO" becomes "Hello".
        return char.ToUpper(text[0]) + text.Substring(1).ToLower();
    }

    public static void DestroyImmediateChildren(this Transform transform, Transform but = null) {
        // DestroyImmediate removes the child at once and shifts the later indices, so the loop
        // walks from the last child back to the first.
        for (int i = transform.childCount-1;i>=0;i--) {
            var child = transform.GetChild(i);
            if (child != but) UnityEngine.Object.DestroyImmediate(child.gameObject);
        }
    }

	/// <summary>
	/// Grows the rect just enough to hold the point; ref makes the change land on the caller's
	/// variable. With x=0, width=10 and point.x=-3, width becomes 13 and x becomes -3, so xMax
	/// stays at 10. A point already inside leaves the rect unchanged.
	/// </summary>
	public static void Add(this ref Rect rect, Vector2 point) {

        if (point.x < rect.x) {
            rect.width += rect.x - point.x;
            rect.x = point.x;
        } else if (point.x > rect.xMax) {
            rect.width += point.x - rect.xMax;
        }

        if (point.y < rect.y) {
            rect.height += rect.y - point.y;
            rect.y = point.y;
        } else if (point.y > rect.yMax) {
            rect.height += point.y - rect.yMax;
        }
	}

    public static string Capitalize(this string str) {
        if (str == null) return null;
        if (str == "") return "";

        if (str.Length == 1) return str.ToUpper();
        return char.ToUpper(str[0]) + str.Substring(1, str.Length-1).ToLower();
    }
    
    public static Vector2 Random(this Rect rect) {
        return new Vector2(UnityEngine.Random.Range(rect.xMin,rect.xMax),UnityEngine.Random.Range(rect.yMin,rect.yMax));
    }

    /// <summary>
    /// Picks an element with linear weighting toward the front: after the optional early return of
    /// list[0] with probability probaFirst, element i has weight Count-i.
    /// </summary>
    public static T RandomPow<T>(this List<T> list, float probaFirst = 0) {
        if(list.Count==0) return default(T);
        if(UnityEngine.Random.value<probaFirst)return list[0];
        
        // randomInt is uniform over the triangular number Count*(Count+1)/2, and the square root
        // inverts that sum, so index k comes from k of those values. With Count 3: r=0 gives index
        // 1 (list[2]), r=1..2 give 2 (list[1]), and r=3..5 give 3 (list[0]), a 3:2:1 ratio.
        int randomInt = UnityEngine.Random.Range(0, (list.Count) * (list.Count + 1) / 2);
        int index = (int)(0.5f+Mathf.Sqrt(0.25f+randomInt*2f));
        return list[(list.Count - index)];
    }

    public static Vector2 Scale(this Vector2 vector2, float xFactor, float yFactor) {
        return new Vector2(vector2.x*xFactor,vector2.y*yFactor);
    }

    public static Vector2 Rotate(this Vector2 vector2, float radians) {
        float cos = Mathf.Cos(radians);
        float sin = Mathf.Sin(radians);
        // Standard counterclockwise rotation by the given angle in radians.
        return new Vector2(cos*vector2.x-sin*vector2.y,sin*vector2.x+cos*vector2.y);
    }

    public static float Angle(this Vector2 vector2) {
        // Arguments are (x, y), so the angle is measured from +Y toward +X: (0,1) gives 0, (1,0)
        // gives π/2, and results lie in (-π, π].
        return Mathf.Atan2(vector2.x,vector2.y);
    }

    public static float AnglePositif(this Vector2 vector2) {
        float atan2 = Mathf.Atan2(vector2.x,vector2.y);
        // Shifts negative angles into [0, 2π), so (-1,0) gives 3π/2 instead of -π/2.
        if (atan2 < 0) atan2 += Mathf.PI * 2;
        return atan2;
    }

    public static T Random<T>(this List<T> list) {
        if(list.Count==0) return default;
        return list[UnityEngine.Random.Range(0,list.Count)];
    }

    public static void AddIfNotExist<T>(this List<T> list, T elem) {
        if(!list.Contains(elem)) list.Add(elem);
    }

    public static string ToJson<T>(this List<T> list, bool withQuotationMarks = true) {
        // A null or empty list writes "[]".
        if (list == null || list.Count<=0) return "[]";
        StringBuilder json = new StringBuilder("[");
        bool first = true;
        foreach (var obj in list) {
            if (withQuotationMarks) json.Append(first ? "\"" : "\",\"");
            else if (!first) json.Append(",");
            // Items are written with ToString and no escaping; a null item writes nothing, so in
            // quoted mode it appears as "".
            json.Append(obj != null ? obj.ToString() : null);
            first = false;
        }

        if (withQuotationMarks) {
            json.Append("\"]");
        } else json.Append("]");

        return json.ToString();
    }

    public static void FromJson(this List<string> list, string json) {
        list.Clear();
        // The list is cleared first, so text without both surrounding brackets leaves it empty.
        if (string.IsNullOrEmpty(json) || !json.StartsWith('[') || !json.EndsWith(']')) return;
        json = json.Substring(1, json.Length - 1 - 1);
        // Splitting on every comma means an item that contains a comma is broken apart; for "[]"
        // the single empty piece is logged as a parse failure and the list stays empty.
        string[] split = json.Split(',');
        foreach (string item in split) {
            // Pieces that are not fully quoted are logged and skipped while the rest are still
            // added.
            if (string.IsNullOrEmpty(item) || !item.StartsWith('"') || !item.EndsWith('"')) Debug.LogError("Failed to parse List<string> "+item);
            else list.Add(item.Substring(1,item.Length-1-1));
        }
    }

    public static void Load(this List<string> list, string json) {
        list.Clear();
        if (string.IsNullOrEmpty(json)) return;
        try {
            // Looser than FromJson: it trims any run of brackets at either end, removes every
            // quote, and drops empty pieces, so "[]" yields an empty list without logging.
            string[] split = json.Trim('[', ']').Replace("\"", "").Split(','); 
            foreach (string item in split) {
                if(item.Length>0) list.Add(item);
            }
        }
        catch (Exception e) {
            Debug.LogException(e);
        }
    }

    public static List<T> Random<T>(this List<T> list,int count) {
        // A negative count returns null, and a count at or above the list size returns an
        // unshuffled copy.
        if(count<0) return null;
        if(count>=list.Count)return new List<T>(list);
        List<T> clone = new List<T>(list);
        for (int i = 0; i < count; i++) {
            // A partial Fisher–Yates shuffle on a copy fills the first count slots with a uniform
            // sample taken without replacement, leaving the source list untouched.
            int r = UnityEngine.Random.Range(i, clone.Count);
            if (i != r) (clone[i], clone[r]) = (clone[r], clone[i]);
        }
        return clone.GetRange(0,count);
    }

    public static void Randomize<T>(this List<T> list) {
        int n = list.Count;  
        while (n > 1) {  
            n--;  
            // The int overload of Range excludes its maximum, so n + 1 lets k equal n, which
            // allows an element to stay in place, as an in-place Fisher–Yates shuffle needs.
            int k = UnityEngine.Random.Range(0,n + 1);  
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }
    }

    public static void RemoveRange<T>(this List<T> list, List<T> listToRemove) {
        // Each entry removes only the first equal element, so duplicates remain unless listed as
        // often as they occur.
        foreach (T elem in listToRemove) list.Remove(elem);
    }

    public static T RandomRemove<T>(this List<T> list) {
        if(list.Count==0) return default;
        int index = UnityEngine.Random.Range(0,list.Count);
        T value = list[index];
        list.RemoveAt(index);
        return value;
    }

    /// <summary>
    /// As with the int overload of UnityEngine.Random.Range, max is excluded.
    /// </summary>
    public static int NextInt(int min, int max) { return UnityEngine.Random.Range(min,max); }

    public static float DistanceSqr(this Vector2 a, Vector2 b) {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        // Skips the square root; compare the result against a squared radius.
        return dx * dx + dy * dy;
    }

    public static int Count(this string text, char c) {
        if (string.IsNullOrEmpty(text)) return 0;
        int count = 0;
        for (int i = 0; i < text.Length; i++) if (text[i] == c) count++;
        return count;
    }

    public static Rect GetScreenRect(this RectTransform rectTransform, Camera camera) {
        // A null camera falls back to Camera.main.
        if(camera==null)camera = Camera.main;
        var corners = new Vector3[4];
        var positions = new Vector3[2];
        rectTransform.GetWorldCorners(corners);
        // GetWorldCorners fills the corners clockwise from bottom-left, so [1] is top-left and [3]
        // is bottom-right.
        positions[0] = camera.WorldToScreenPoint(corners[1]);
        positions[1] = camera.WorldToScreenPoint(corners[3]);
        Rect rect = new Rect(positions[0],positions[1]-positions[0]); 
       
        // Screen y grows upward, so the height from top-left to bottom-right is negative. Top-left
        // (100,300) and bottom-right (250,200) give size (150,-100), which is flipped to height
        // 100 with y=200, the bottom edge.
        if (rect.height < 0) {
            rect.height = -rect.height;
            rect.y -= rect.height;
        }
        if (rect.width < 0) {
            rect.width = -rect.width;
            rect.x -= rect.width;
        }
        return rect;
    }

    public static Vector2 PointToNormalized(this Bounds bounds, Vector2 point)
    {
        // InverseLerp clamps, so points outside the bounds map to 0 or 1 on that axis; z is
        // ignored.
        return new Vector2(
            Mathf.InverseLerp(bounds.min.x, bounds.max.x, point.x),
            Mathf.InverseLerp(bounds.min.y, bounds.max.y, point.y));
    }

    /// <summary>
    /// The output is always res x res, whatever the camera's aspect, with a 24-bit depth buffer for
    /// the render.
    /// </summary>
    public static Texture2D TakeScreenshot(Camera camera, int res = 128) {
        //Create a new render texture with your chosen resolution
        RenderTexture rt = new RenderTexture(res, res, 24);
        //Link the above camera to this render texture
        camera.targetTexture = rt;
        //Create a new readable Texture2D to store the image
        Texture2D screenShot = new Texture2D(res, res, TextureFormat.RGBA32, false);
        camera.Render();
        // ReadPixels copies from the active render target, so rt must be made active after
        // rendering and before reading.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, res, res), 0, 0);
        screenShot.Apply();
        // Clearing targetTexture sends the camera's output back to the screen, and clearing the
        // active target stops later reads from using rt.
        camera.targetTexture = null;
        RenderTexture.active = null;
        return screenShot;
    }

    public static Texture2D Blur(this Texture2D image, int blurSize = 8)
    {
        var width = image.width;
        var height = image.height;
            
        var targetPixels = new Color32[width * height];
        var sourcePixels = image.GetPixels32();
        
        for (var indexX = 0; indexX < width; indexX++) {
            for (var indexY = 0; indexY < height; indexY++) {
                var red = 0;
                var green = 0;
                var blue = 0;
                var length = 0;
                // Box blur over a window from index-blurSize inclusive to index+blurSize
                // exclusive, clamped at the edges. With blurSize 8 at x=3, columns 0..10 are read,
                // so edge pixels average fewer samples.
                for (var indexBlurX = Mathf.Max(0, indexX - blurSize); indexBlurX < Mathf.Min(width, indexX + blurSize); ++indexBlurX) {
                    for (var indexBlurY = Mathf.Max(indexY - blurSize, 0);indexBlurY < Mathf.Min(height, indexY + blurSize); ++indexBlurY) {
                        var sourcePixel = sourcePixels[indexBlurX + indexBlurY * width];
                        red += sourcePixel.r;
                        green += sourcePixel.g;
                        blue += sourcePixel.b;
                        ++length;
                    }
                }

                // blurSize must be at least 1; at 0 the window is empty, length stays 0 and the
                // integer division throws.
                red /= length;
                green /= length;
                blue /= length;
                // Alpha is forced to 255, so any transparency in the source is lost.
                targetPixels[indexX + indexY * width] = new Color32((byte)red, (byte)green, (byte)blue, 255);
            }
        }
        //Set the target pixels color to the image
        Texture2D newImage = new Texture2D(width, height);
        newImage.SetPixels32(targetPixels);
        newImage.Apply();
        return newImage;
    }

    public static Texture2D Blur(this Texture2D image, int blurSize, out Color meanColor) {
        var width = image.width;
        var height = image.height;
        var targetPixels = new Color32[width * height];
        var sourcePixels = image.GetPixels32();
        int red = 0, green = 0, blue = 0, length = 0;
        float redMean = 0, greenMean = 0, blueMean = 0;
        for (var indexX = 0; indexX < width; indexX++)
        {
            for (var indexPixelY = 0; indexPixelY < height; indexPixelY++)
            {
                red = 0;
                green = 0;
                blue = 0;
                length = 0;
                var color = sourcePixels[indexX + indexPixelY * width];
                // The mean is taken from the original pixels, not the blurred ones, and is
                // normalised to 0..1 per channel.
                redMean += color.r / 255f;
                blueMean += color.b / 255f;
                greenMean += color.g / 255f;
                for (var indexBlurX = Mathf.Max(0, indexX
                       - blurSize); indexBlurX < indexX + blurSize
                       && indexBlurX < width; indexBlurX++)
                {
                    for (var indexBlurY = Mathf.Max(indexPixelY - blurSize,0); 
                         indexBlurY < indexPixelY + blurSize
                         && indexBlurY < height; indexBlurY++)
                    {
                        var sourcePixel = sourcePixels[indexBlurX + indexBlurY * width];
                        red += sourcePixel.r;
                        green += sourcePixel.g;
                        blue += sourcePixel.b;
                        ++length;
                    }
                }
                red /= length;
                green /= length;
                blue /= length;
                targetPixels[indexX + indexPixelY * width] = new Color32((byte)red, (byte)green, (byte)blue, 255);
            }
        }

        redMean /= width*height;
        blueMean /= width * height;
        greenMean /= width * height;
        // The three-argument Color constructor sets alpha to 1.
        meanColor = new Color(redMean, greenMean, blueMean);
        //Set the target pixels color to the image
        Texture2D newImage = new Texture2D(width, height);
        newImage.SetPixels32(targetPixels);
        newImage.Apply();
        return newImage;
    }

    public static void SetGameLayerRecursive(GameObject gameObject, int layer, List<int> exceptedLayers=null) {
        // The root always takes the new layer, even when its own layer is in exceptedLayers.
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform) {
            // A child whose layer is excepted is skipped along with its whole subtree, since the
            // recursion never reaches its descendants.
            if(exceptedLayers==null || !exceptedLayers.Contains(child.gameObject.layer)) SetGameLayerRecursive(child.gameObject, layer, exceptedLayers);
        }
    }
}
