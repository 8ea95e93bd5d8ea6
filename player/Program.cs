/*
 * Loads the Game scene and plays one frame so its behaviours wake and start, then reads commands
 * until the input ends or a line reads quit. click and wait feed input and time to the engine,
 * while press and pick act on UI found by name. show prints the panels, the level, the win bar and
 * the positions under the camera and the stack.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Starts Game_zendeMex and plays the commands typed on its input, one a line.
public static class Program
{
    /// <summary>
    /// Parsing uses the invariant culture, so 1.5 reads the same whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static string Point(Transform t)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(t.position);
        return $"({p.x:F0}, {p.y:F0})";
    }

    static void Show()
    {
        var ui = GameObject.Find("Canvas").GetComponent<UIManager>();
        var panels = new[] { ui.CStart, ui.CGame, ui.CLose, ui.CWin, ui.cCredit }.Where(p => p.activeSelf).Select(p => p.name);
        Console.WriteLine("panels: " + string.Join(", ", panels));
        Console.WriteLine("level: " + ui.levelText.text);
        Console.WriteLine($"win bar: {ui.difficultyManager.cube_Spawner.winBar.fillAmount:F2}");
        // Children of the camera tagged mouse print as mouse, and any other child counts as a
        // swinging cat.
        foreach (Transform child in Camera.main.transform)
            Console.WriteLine((child.gameObject.tag == "mouse" ? "mouse" : "swinging cat") + (child.gameObject.activeSelf ? " at " + Point(child) : " hidden"));
        foreach (Transform cat in ui.difficultyManager.CatToMove.transform)
            Console.WriteLine($"stack: {cat.name} at {Point(cat)}");
    }

    public static void Main()
    {
        GameScene.Load();
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "click":
                    // Click only queues the click; the Frame after it is where Input.Dispatch
                    // raycasts and delivers it.
                    Input.Click(new Vector2(Number(words[1]), Number(words[2])));
                    Engine.Frame();
                    break;
                case "wait":
                    // Run plays frames of 0.02 s. For wait 1 from time 0, the end is set half a
                    // frame early at 0.99, so it stops at 1.00 after 50 frames.
                    Engine.Run(Number(words[1]));
                    break;
                case "press":
                    var button = GameObject.Find(words[1])?.GetComponent<Button>();
                    if (button == null)
                    {
                        Console.WriteLine("No button " + words[1] + " on screen");
                        break;
                    }
                    button.onClick.Invoke();
                    Engine.Frame();
                    break;
                case "pick":
                    var dropdown = GameObject.Find("Level")?.GetComponent<TMP_Dropdown>();
                    if (dropdown == null)
                    {
                        Console.WriteLine("No level list on screen");
                        break;
                    }
                    // pick counts from 1 and the dropdown from 0, so pick 2 selects index 1.
                    dropdown.value = int.Parse(words[1]) - 1;
                    Engine.Frame();
                    break;
                case "show":
                    Show();
                    break;
                case null:
                    break;
                default:
                    Console.WriteLine("Commands: click X Y, wait S, press NAME, pick N, show, quit");
                    break;
            }
        }
        Application.Quit();
    }
}
