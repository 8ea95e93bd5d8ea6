/*
 * Switches the start, game, win, lose and credit panels and drives level progression through
 * PlayerPrefs "levelID". The static hasRestart flag survives a scene reload: RestartScene and
 * NextLevel set it so the reloaded scene's Start goes straight to gameplay, while ReturnToMenu
 * clears it so Start shows the menu. Winning increments and saves the level, so reloading through
 * NextLevel plays the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class UIManager : MonoBehaviour
{
    public GameObject CStart;
    public GameObject CGame;
    public GameObject CLose;
    public GameObject CWin;
    public GameObject cCredit;

    /// <summary>
    /// Static so its value outlives SceneManager.LoadScene; Start resets it after using it.
    /// </summary>
    static bool hasRestart;

    public GameObject GamePrefab;

    public DifficultyManager difficultyManager;
    public int levelIndex;
    public TMP_Dropdown levelDropdown;
    public TMP_Text levelText;

    void Awake()
    {
        Screen.SetResolution(540, 1024, FullScreenMode.Windowed);
    }

    void Start()
    {
        Debug.Log("restart ? : " + hasRestart);
        if (hasRestart == false)
        {
            CStart.SetActive(true);

            GamePrefab.SetActive(false);

            // Only used here to show the saved level on the menu.
            int lvlToLoad = PlayerPrefs.GetInt("levelID", 1);
            Debug.Log("Niveau sauvegardé : " + lvlToLoad);
            CGame.SetActive(false);

            levelText.text = lvlToLoad.ToString();
        }
        else
        {
            hasRestart = false;
            GamePrefab.SetActive(true);
            int lvlToLoad = PlayerPrefs.GetInt("levelID", 1);
            Debug.Log("Niveau sauvegardé : " + lvlToLoad);

            CGame.SetActive(true);
        }
        CLose.SetActive(false);
        CWin.SetActive(false);
        cCredit.SetActive(false);
    }

    public void StartGame()
    {
        CStart.SetActive(false);
        GamePrefab.SetActive(true);
        difficultyManager.InitializeLevels();
        CGame.SetActive(true);
    }

    public void RestartScene()
    {
        Scene currentScene = SceneManager.GetActiveScene();
        string sceneName = currentScene.name;
        hasRestart = true;

        SceneManager.LoadScene(sceneName);
    }

    public void ShowWinPanel()
    {
        // Example: winning level 2 saves 3, which the reloaded scene's DifficultyManager reads.
        difficultyManager.currentLevelIndex++;
        PlayerPrefs.SetInt("levelID", difficultyManager.currentLevelIndex);
        CWin.SetActive(true);
        CGame.SetActive(false);
    }

    public void NextLevel()
    {
        hasRestart = true;
        RestartScene();
    }

    void OnApplicationQuit()
    {
        // The saved level goes back to 1 whenever the application quits.
        PlayerPrefs.SetInt("levelID", 1);
    }

    public void ChooseLevel()
    {
        // Dropdown values are 0-based, so option "1" is value 0.
        int selectedIndex = levelDropdown.value + 1;
        
        difficultyManager.currentLevelIndex = selectedIndex;

        PlayerPrefs.SetInt("levelID", selectedIndex);

        hasRestart = false;

        levelText.text = selectedIndex.ToString();
    }

    public void ReturnToMenu()
    {
        hasRestart = false;
        Scene currentScene = SceneManager.GetActiveScene();
        string sceneName = currentScene.name;
        SceneManager.LoadScene(sceneName);
    }

    public void CreditPanel(bool active)
    {
        cCredit.SetActive(active);
        CStart.SetActive(!active);
    }
}
