/*
 * Builds the scene Game in code: Load registers Build as its builder and has SceneManager load it,
 * which clears the old root objects and runs Build. Build makes the prefabs, camera, canvas, event
 * manager and game root, then wires them together through public fields. Some names and tags here
 * are looked up elsewhere and must stay as they are: Canvas and Level by the player Program, EVENT
 * MANAGER and the floor tag by CatLanding, and the mouse tag by Program.Show.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scene "Game" of Game_zendeMex, built in code as the editor would save it.
public static class GameScene
{
    public const string Name = "Game";

    public static void Load()
    {
        // This must come first, because LoadScene calls builders[Name] at once and a missing key
        // throws KeyNotFoundException.
        SceneManager.builders[Name] = Build;
        SceneManager.LoadScene(Name);
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size)
    {
        var go = Make(name, parent, typeof(BoxCollider));
        go.transform.position = position;
        go.GetComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>
    /// Every panel starts inactive, so nothing shows until code activates one. Program.Show lists
    /// the active ones.
    /// </summary>
    static GameObject Panel(string name, Transform canvas)
    {
        var panel = Make(name, canvas, typeof(RectTransform));
        panel.SetActive(false);
        return panel;
    }

    static void Button(string name, GameObject panel, Action onClick)
    {
        Make(name, panel.transform, typeof(RectTransform), typeof(Button)).GetComponent<Button>().onClick.AddListener(onClick);
    }

    /// <summary>
    /// The box collider, rigidbody and CatLanding together make a cat's first collision decide lost
    /// or placed. Its eyes start on the sleep material that Build passes in.
    /// </summary>
    static GameObject CatPrefab(string name, Transform assets, Material coat, Material eyes)
    {
        var cat = Make(name, assets, typeof(BoxCollider), typeof(Rigidbody), typeof(CatLanding));
        Make("Armature", cat.transform, typeof(Animator), typeof(Renderer)).GetComponent<Renderer>().material = coat;
        var canva = Make("CanvaCat", cat.transform);
        Make("Sleeping", canva.transform);
        Make("Awake", canva.transform).SetActive(false);
        Make("Yeux", cat.transform, typeof(Renderer)).GetComponent<Renderer>().material = eyes;
        return cat;
    }

    static void Build()
    {
        // Prefabs and materials: under an inactive root, out of play as Unity keeps its assets.
        var assets = new GameObject("Assets");
        assets.SetActive(false);
        var catMaterial = new Material { name = "Cat" };
        var eyesAwake = new Material { name = "EyesAwake" };
        var eyesSleep = new Material { name = "EyesSleep" };
        var cats = new List<GameObject>();
        // Seven prefabs, Cat0 to Cat6, share one catMaterial object, which spawner.mat also gets,
        // so a change to it shows on every cat using it.
        for (int i = 0; i < 7; i++)
            cats.Add(CatPrefab("Cat" + i, assets.transform, catMaterial, eyesSleep));
        var mouse = Make("Mouse", assets.transform, typeof(BoxCollider), typeof(Animator), typeof(MouseManager));
        mouse.tag = "mouse";

        // Unity's Camera.main looks for the MainCamera tag, and Program reads screen points
        // through it.
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.GetComponent<Camera>().orthographicSize = 8;
        cam.transform.position = new Vector3(0, 0, -10);

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(UIManager));
        var ui = canvas.GetComponent<UIManager>();
        ui.CStart = Panel("CStart", canvas.transform);
        ui.CGame = Panel("CGame", canvas.transform);
        ui.CLose = Panel("CLose", canvas.transform);
        ui.CWin = Panel("CWin", canvas.transform);
        ui.cCredit = Panel("cCredit", canvas.transform);
        ui.levelDropdown = Make("Level", ui.CStart.transform, typeof(RectTransform), typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
        // The new index is dropped, and ChooseLevel runs with no argument on each change of value.
        ui.levelDropdown.onValueChanged.AddListener(_ => ui.ChooseLevel());
        ui.levelText = Make("LevelText", ui.CStart.transform, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>();
        Button("Start", ui.CStart, ui.StartGame);
        Button("Credits", ui.CStart, () => ui.CreditPanel(true));
        Button("Back", ui.cCredit, () => ui.CreditPanel(false));
        Button("Restart", ui.CLose, ui.RestartScene);
        // Both CLose and CWin hold a button named Menu. Unity's GameObject.Find sees only active
        // objects, so press Menu reaches the one on the panel that is showing.
        Button("Menu", ui.CLose, ui.ReturnToMenu);
        Button("Next", ui.CWin, ui.NextLevel);
        Button("Menu", ui.CWin, ui.ReturnToMenu);

        var credits = Make("CreditsText", ui.cCredit.transform, typeof(RectTransform), typeof(TMP_Text), typeof(MyScreenController));
        var creditsRect = (RectTransform)credits.transform;
        creditsRect.position = new Vector3(270, 600, 0);
        creditsRect.sizeDelta = new Vector2(400, 100);
        var creditsText = credits.GetComponent<TMP_Text>();
        creditsText.text = "Art: <link=\"ID_0\">Prinetor</link>\nCode: <link=\"ID_1\">developer</link>";
        // The field is private, so reflection sets it. If it is renamed, GetField returns null and
        // SetValue throws.
        typeof(MyScreenController).GetField("text", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(credits.GetComponent<MyScreenController>(), creditsText);

        var events = new GameObject("EVENT MANAGER", typeof(DifficultyManager), typeof(AudioSource));
        var difficulty = events.GetComponent<DifficultyManager>();

        var game = new GameObject("GamePrefab", typeof(cube_spawner));
        var spawner = game.GetComponent<cube_spawner>();
        // catStack is shared: the spawner holds its transform, DifficultyManager.CatToMove holds
        // the object, and Program.Show lists its children as the stack.
        var catStack = Make("catStack", game.transform);
        Box("Base", game.transform, new Vector3(0, -6, 5), new Vector3(2, 1, 2));
        // Floor sits one unit below Base and is far wider. Its floor tag is what makes CatLanding
        // treat a touch as lost.
        Box("Floor", game.transform, new Vector3(0, -7, 5), new Vector3(40, 1, 40)).tag = "floor";
        Box("Backdrop", game.transform, new Vector3(0, 0, 30), new Vector3(100, 1000, 1));
        var winBar = Make("WinBar", ui.CGame.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        winBar.fillAmount = 0;

        ui.GamePrefab = game;
        ui.difficultyManager = difficulty;

        difficulty.MousePrefab = mouse;
        difficulty.CatToMove = catStack;
        difficulty.UIManager = ui;
        difficulty.cube_Spawner = spawner;
        difficulty.audioSource = events.GetComponent<AudioSource>();
        difficulty.camTransform = cam.transform;
        difficulty.catEyesMatAwake = eyesAwake;
        difficulty.catEyesMatSleep = eyesSleep;

        spawner.Falling_cat = cats;
        spawner.mat = catMaterial;
        spawner.difficultyManager = difficulty;
        spawner.catStack = catStack.transform;
        spawner.cam = cam.transform;
        spawner.winBar = winBar;
    }
}
