/*
 * Plays the game scene end to end. Each test saves a level in PlayerPrefs, loads the scene, steps
 * frames or seconds of engine time, presses buttons by name and clicks screen points, then checks
 * the UIManager's panels, the stack of dropped cats, the camera and the spawner. The helper
 * properties look their objects up again on every use, so they still work after Restart, Menu or
 * Next reload the scene.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static UIManager Ui => GameObject.Find("Canvas").GetComponent<UIManager>();
    static cube_spawner Spawner => Ui.difficultyManager.cube_Spawner;
    static Transform Stack => Ui.difficultyManager.CatToMove.transform;
    /// <summary>
    /// The swinging cat is the first camera child not tagged mouse; Mouse is null while no mouse is
    /// shown, which Win relies on.
    /// </summary>
    static Transform Swinging => Camera.main.transform.Cast<Transform>().First(t => t.gameObject.tag != "mouse");
    static Transform Mouse => Camera.main.transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.tag == "mouse");

    /// <summary>
    /// The level is saved before the scene loads so that the menu can read it, and one frame lets
    /// the scene start before Start is pressed.
    /// </summary>
    static void Launch(int savedLevel, bool start = true)
    {
        PlayerPrefs.SetInt("levelID", savedLevel);
        GameScene.Load();
        Engine.Frame();
        if (start) Press("Start");
    }

    static void Press(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
    }

    static void Click(Vector3 screenPoint)
    {
        Input.Click(screenPoint);
        Engine.Frame();
    }

    // Waits for the swinging cat to be shown where wanted, then clicks the backdrop.
    static void Drop(Func<float, bool> where)
    {
        // The 0.6-second wait outlasts the 0.55 seconds during which the swinging cat stays hidden
        // after a drop, and the final 2 seconds let the dropped cat land.
        Engine.Run(0.6f);
        while (!where(Swinging.position.x)) Engine.Frame();
        Click(new Vector2(20, 1000));
        Engine.Run(2);
    }

    static void DropOnStack() => Drop(x => Math.Abs(x) < 0.3f);

    /// <summary>
    /// Level one needs five cats (its scoreToWin is 5), so five drops near the centre win; any
    /// mouse that turns up is clicked before the next drop.
    /// </summary>
    static void Win()
    {
        Launch(1);
        for (int i = 0; i < 5; i++)
        {
            DropOnStack();
            if (Mouse) Click(Camera.main.WorldToScreenPoint(Mouse.position));
        }
    }

    [Fact]
    public void LaunchShowsTheMenuAndTheSavedLevel()
    {
        Launch(3, start: false);
        Assert.Equal((540, 1024), (Screen.width, Screen.height));
        Assert.True(Ui.CStart.activeSelf);
        Assert.All(new[] { Ui.CGame, Ui.CLose, Ui.CWin, Ui.cCredit, Ui.GamePrefab }, panel => Assert.False(panel.activeSelf));
        Assert.Equal("3", Ui.levelText.text);
    }

    [Fact]
    public void ChoosingALevelSavesAndShowsIt()
    {
        Launch(1, start: false);
        Assert.Equal(new[] { "1", "2", "3", "4" }, Ui.levelDropdown.options.Select(o => o.text));
        // Dropdown index 3 is the fourth of the options 1 to 4, so level 4 is saved and shown.
        Ui.levelDropdown.value = 3;
        Assert.Equal(4, PlayerPrefs.GetInt("levelID"));
        Assert.Equal("4", Ui.levelText.text);
    }

    [Fact]
    public void CreditsOpenTheirMailLinksAndClose()
    {
        Launch(1, start: false);
        Press("Credits");
        Assert.True(Ui.cCredit.activeSelf);
        Assert.False(Ui.CStart.activeSelf);
        // The text's rect starts at (70, 650); characters are 10 x 20 pixels.
        Assert.Contains("OpenURL: mailto:artist@mail.example", Log.Of(() => Click(new Vector2(125, 640))));
        // On that grid, counting rows down from y 650, (125, 640) is character 5 of the first line
        // and (135, 620) is character 6 of the second; (75, 640) lands on the first character,
        // which opens nothing.
        Assert.Contains("OpenURL: mailto:developer@mail.example", Log.Of(() => Click(new Vector2(135, 620))));
        Assert.DoesNotContain("OpenURL", Log.Of(() => Click(new Vector2(75, 640))));
        Press("Back");
        Assert.True(Ui.CStart.activeSelf);
        Assert.False(Ui.cCredit.activeSelf);
    }

    [Fact]
    public void StartingShowsTheGameWithTheLevelsCount()
    {
        Launch(2);
        Assert.False(Ui.CStart.activeSelf);
        Assert.True(Ui.CGame.activeSelf && Ui.GamePrefab.activeSelf);
        Assert.Equal(8, Ui.difficultyManager.scoreToWin);
    }

    [Fact]
    public void ASavedLevelPastTheLastPlaysLevelOne()
    {
        // A saved level of 9 is past the four levels, so play falls back to level one and its 5
        // cats.
        Launch(9);
        Assert.Equal(5, Ui.difficultyManager.scoreToWin);
    }

    [Fact]
    public void DroppedCatsSwingFallLandAndRaiseTheCamera()
    {
        Launch(2);
        // Over 320 frames the swing must pass x = 3.5 on both sides.
        float[] swing = Enumerable.Range(0, 320).Select(_ => { Engine.Frame(); return Swinging.position.x; }).ToArray();
        Assert.True(swing.Min() < -3.5f && swing.Max() > 3.5f);

        Color before = Spawner.mat.color;
        Engine.Run(0.6f);
        while (Math.Abs(Swinging.position.x - 0.5f) > 0.1f) Engine.Frame();
        // The drop is made near x = 0.5, so the placed cat's x can be checked against the release
        // point within 0.1.
        float x = Swinging.position.x;
        Click(new Vector2(20, 1000));
        Transform cat = Stack.GetChild(0);
        Assert.Equal("cat_0", cat.name);
        Assert.Equal(x, cat.position.x, 0.1f);
        Assert.NotEqual(before, Spawner.mat.color);
        Assert.False(Swinging.gameObject.activeSelf);
        Engine.Run(0.55f);
        Assert.True(Swinging.gameObject.activeSelf);
        Engine.Run(1.5f);
        // Two seconds after the drop the first cat rests at y = -5 and the spawner marks it
        // placed.
        Assert.Equal(-5, cat.position.y, 0.01f);
        Assert.True(Spawner.lastCatPlaced);

        DropOnStack();
        // The camera stays at 0 after the second cat and rises to 1 with the third, which rests at
        // -3, two units above the first.
        Assert.Equal(0, Camera.main.transform.position.y, 0.01f);
        DropOnStack();
        Assert.Equal(1, Camera.main.transform.position.y, 0.01f);
        Assert.Equal(-3, Stack.GetChild(2).position.y, 0.01f);
    }

    [Fact]
    public void TheMouseWakesTheCatsAndAClickSendsItAway()
    {
        Launch(1);
        // In level one, three stacked cats bring a mouse, and every cat then shows its second
        // canvas child and the awake eye material.
        for (int i = 0; i < 3; i++) DropOnStack();
        Assert.NotNull(Mouse);
        Assert.All(Stack.Cast<Transform>(), cat =>
        {
            Assert.True(cat.Find("CanvaCat").GetChild(1).gameObject.activeSelf);
            Assert.Same(Ui.difficultyManager.catEyesMatAwake, cat.Find("Yeux").GetComponent<Renderer>().material);
        });

        // Clicking the mouse's screen position leaves the stack unchanged, puts every cat back on
        // the first canvas child and the sleeping eyes, and 1.6 seconds later removes the mouse.
        Click(Camera.main.WorldToScreenPoint(Mouse.position));
        Assert.Equal(3, Stack.childCount);
        Assert.Equal("MouseLeave", Mouse.GetComponent<Animator>().state);
        Assert.All(Stack.Cast<Transform>(), cat =>
        {
            Assert.True(cat.Find("CanvaCat").GetChild(0).gameObject.activeSelf);
            Assert.Same(Ui.difficultyManager.catEyesMatSleep, cat.Find("Yeux").GetComponent<Renderer>().material);
        });
        Engine.Run(1.6f);
        Assert.Null(Mouse);
    }

    [Fact]
    public void CatsChaseAMouseLeftAlone()
    {
        Launch(1);
        for (int i = 0; i < 3; i++) DropOnStack();
        Vector3 before = Stack.GetChild(0).position;
        // With the mouse left unclicked for 2.5 seconds, the first cat plays Walk2 and moves more
        // than one unit.
        Engine.Run(2.5f);
        Assert.Equal("Walk2", Stack.GetChild(0).Find("Armature").GetComponent<Animator>().state);
        Assert.True((Stack.GetChild(0).position - before).magnitude > 1);
    }

    [Fact]
    public void TheTowerSlidesTowardTheCentre()
    {
        Launch(4);
        // The first cat lands about one unit right of centre; after two more drops the whole stack
        // is past x = -1, its bottom cat plays walkRotateL, and MovingCat is false again.
        Drop(x => x > 0.8f && x < 1.2f);
        DropOnStack();
        DropOnStack();
        Assert.True(Stack.position.x < -1);
        Assert.Equal("walkRotateL", Stack.GetChild(0).Find("Armature").GetComponent<Animator>().state);
        Assert.False(Ui.difficultyManager.MovingCat);
    }

    [Fact]
    public void TheLastCatLandedWinsAndSavesTheNextLevel()
    {
        Win();
        Assert.True(Ui.CWin.activeSelf);
        Assert.False(Ui.CGame.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("levelID"));
        // A win saves level 2 and fills the win bar; a further backdrop click places no sixth cat.
        Assert.Equal(1, Spawner.winBar.fillAmount, 0.001f);
        Click(new Vector2(20, 1000));
        Assert.Equal(5, Stack.childCount);
    }

    [Fact]
    public void ACatOnTheFloorLosesAndStopsTheDrops()
    {
        Launch(2);
        // A drop past x = 2.5 loses, and from then on drops place nothing, so the stack keeps its
        // one cat.
        Drop(x => x > 2.5f);
        Assert.True(Spawner.loose);
        Assert.True(Ui.CLose.activeSelf);
        Drop(x => Math.Abs(x) < 0.3f);
        Assert.Equal(1, Stack.childCount);
    }

    [Fact]
    public void RestartNextLevelAndMenuReloadTheScene()
    {
        Launch(2);
        Drop(x => x > 2.5f);
        UIManager before = Ui;
        Press("Restart");
        // Restart reloads the scene, so Ui finds a new UIManager, with level 2's 8 cats and an
        // empty stack.
        Assert.NotSame(before, Ui);
        Assert.True(Ui.CGame.activeSelf && Ui.GamePrefab.activeSelf);
        Assert.False(Ui.CStart.activeSelf);
        Assert.Equal(8, Ui.difficultyManager.scoreToWin);
        Assert.Equal(0, Stack.childCount);

        Drop(x => x > 2.5f);
        Press("Menu");
        Assert.True(Ui.CStart.activeSelf);
        Assert.False(Ui.CGame.activeSelf || Ui.GamePrefab.activeSelf);

        // Next after a level-one win plays level 2, which has 8 cats.
        Win();
        Press("Next");
        Assert.True(Ui.CGame.activeSelf);
        Assert.Equal(8, Ui.difficultyManager.scoreToWin);
    }

    [Fact]
    public void QuittingSavesLevelOne()
    {
        Launch(3, start: false);
        // Quitting saves level 1 over the saved 3.
        Application.Quit();
        Assert.Equal(1, PlayerPrefs.GetInt("levelID"));
    }
}
