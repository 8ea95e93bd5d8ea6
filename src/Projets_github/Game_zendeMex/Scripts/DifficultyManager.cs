/*
 * Holds the level table and turns cat-placement counts into difficulty events. InitializeLevels
 * builds four hard-coded levels, fills the level dropdown and reads the saved level from
 * PlayerPrefs "levelID" to set scoreToWin. cube_spawner then calls OnObjectReached after each
 * placed cat, and CheckWin to end the level. A "Souris" event raises MouseEvent, which Update
 * turns into a mouse spawned a second later that wakes the cats under CatToMove. A "MoveTower"
 * event raises MovingCat, which cube_spawner consumes by sliding the stack and calling CatWalk, so
 * these flags are shared state between the two scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[System.Serializable]
public class LevelData
{
    /// <summary>
    /// Number of placed cats that ends the level; copied into DifficultyManager.scoreToWin for the
    /// current level.
    /// </summary>
    public int totalObjectsToWin;
    /// <summary>
    /// Events are keyed by the 1-based placed-cat count; OnObjectReached runs only the first event
    /// whose objectIndex matches, so a duplicate index never fires.
    /// </summary>
    public List<DifficultyEvent> events;

    public LevelData(int totalObjects)
    {
        totalObjectsToWin = totalObjects;
        events = new List<DifficultyEvent>();
    }

    public void AddEvent(int objectIndex, string actionType, float duration)
    {
        events.Add(new DifficultyEvent(objectIndex, actionType, duration));
    }
}


public class DifficultyManager : MonoBehaviour
{
    /// <summary>
    /// 1-based level number; GetCurrentLevel subtracts one to index levels.
    /// </summary>
    public int currentLevelIndex = 1;
    public List<LevelData> levels = new List<LevelData>();
    public LevelData currentLevel;

    [Header("Difficulty Events")]
    public bool MouseEvent;
    public bool ChasingCat;
    public bool MovingCat;

    [Header("Prefabs")]
    public GameObject MousePrefab;
    public GameObject CatToMove;

    [Header("Scripts")]
    public UIManager UIManager;
    public cube_spawner cube_Spawner;
    /// <summary>
    /// Set from the selected level in InitializeLevels; cube_spawner stops accepting cats and
    /// moving the preview once its count reaches this.
    /// </summary>
    [HideInInspector] public int scoreToWin;

    public AudioSource audioSource;

    public Transform camTransform;

    public Material catEyesMatAwake;
    public Material catEyesMatSleep;

    [HideInInspector] public bool catToleft;

    private bool isCatMoving = false;
    /// <summary>
    /// Duration of the last "Souris" event, read by MouseManager.Start as the time the player has
    /// to click the mouse.
    /// </summary>
    [HideInInspector] public float eventDuration;

    void Start()
    {
        // Reads with a default of 0 here, but InitializeLevels rereads the key with a default of
        // 1, so that value is the one kept.
        currentLevelIndex = PlayerPrefs.GetInt("levelID");
        InitializeLevels();
    }

    void Update()
    {
        // WaitFrame clears MouseEvent in its first step, which runs inside StartCoroutine, so one
        // trigger starts a single coroutine rather than one per frame; the mouse then appears one
        // second later.
        if (MouseEvent)
        {
            Debug.Log("Souris Event");
            StartCoroutine(WaitFrame());
        }
        // ChasingCat and MovingCat only log here; MovingCat is acted on by cube_spawner.
        if (ChasingCat)
        {
            Debug.Log("Chat qui cours après la souris");
        }
        if (MovingCat)
        {
            Debug.Log("Chat qui se déplace et se rendors à coté");
        }
    }

    public void InitializeLevels()
    {
        // Clearing first keeps repeated calls, from Start and from UIManager.StartGame, from
        // appending the levels twice.
        levels.Clear();

        // Example: level 1 ends at 5 cats, and placing the third cat spawns the mouse with 3
        // seconds to click it.
        LevelData level1 = new LevelData(5);
        level1.AddEvent(3, "Souris", 3);
        levels.Add(level1);

        LevelData level2 = new LevelData(8);
        level2.AddEvent(5, "MoveTower", 0.8f);
        levels.Add(level2);

        LevelData level3 = new LevelData(15);
        level3.AddEvent(8, "Souris", 3);
        level3.AddEvent(12, "MoveTower", 3);
        level3.AddEvent(20, "Souris", 1);
        levels.Add(level3);
        
        LevelData level4 = new LevelData(20);
        level4.AddEvent(3, "MoveTower", 1f);
        level4.AddEvent(5, "MoveTower", 2f);
        level4.AddEvent(7, "MoveTower", 1f);
        levels.Add(level4);
        

        UIManager.levelDropdown.ClearOptions();

        int levelCount = levels.Count;
        Debug.Log("Nombre de niveaux : " + levelCount);
        UIManager.levelDropdown.options.Clear();

        // Options are labelled 1 to levels.Count, so dropdown value v maps to level v + 1 in
        // UIManager.ChooseLevel.
        for (int i = 1; i <= levelCount; i++)
        {
            UIManager.levelDropdown.options.Add(new TMP_Dropdown.OptionData(i.ToString()));
        }

        currentLevelIndex = PlayerPrefs.GetInt("levelID", 1);
        LevelData selected = this.GetCurrentLevel();
        this.scoreToWin = selected.totalObjectsToWin;

        Debug.Log($"{selected.totalObjectsToWin} éléments pour gagner");
    }

    /// <summary>
    /// Out-of-range indexes, such as 0, or 5 after winning level 4, fall back to level 1 instead of
    /// throwing.
    /// </summary>
    private LevelData GetCurrentLevel()
    {
        if (currentLevelIndex - 1 >= 0 && currentLevelIndex - 1 < levels.Count)
            return levels[currentLevelIndex - 1];

        return levels[0]; // Sécurité niveau de base
    }

    IEnumerator WaitFrame()
    {
        MouseEvent = false;
        yield return new WaitForSeconds(1);

        mouseEvent();
    }

private void mouseEvent()
{
    // The mouse is parented to the camera so it stays in view as the camera climbs the stack.
    Instantiate(MousePrefab, new Vector3(0, 0, 0), new Quaternion(0, 180f, 0, 0), camTransform);

    audioSource.Play();
    MouseEvent = false;

    // Wakes each cat in the stack: canvas child 0 hidden, child 1 shown and eyes set to the awake
    // material; MouseManager reverses these when the mouse is clicked.
    foreach (Transform catChild in CatToMove.transform)
    {
        GameObject catCanva = catChild.Find("CanvaCat").gameObject;
        if (catCanva != null)
        {
            catCanva.transform.GetChild(0).gameObject.SetActive(false);
            catCanva.transform.GetChild(1).gameObject.SetActive(true);

            GameObject catEyes = catChild.Find("Yeux").gameObject;
            if (catEyes != null)
            {
                catEyes.GetComponent<Renderer>().material = catEyesMatAwake;
            }
        }
    }
}

/// <summary>
/// Plays the turn-and-walk animation on the cat three from the end of CatToMove's children, so the
/// stack needs at least three children; catToleft, set by cube_spawner.catMoving just before this
/// call, picks walkRotateL when false and walkRotateR when true.
/// </summary>
public void CatWalk()
{
    Debug.Log(" & Début CatWalk ");

    audioSource.Play();

    int childCount = CatToMove.transform.childCount;

    Transform catChild = CatToMove.transform.GetChild(childCount - 3);

    GameObject catCanva = catChild.Find("CanvaCat").gameObject;
    if (catCanva != null)
    {
        catCanva.transform.GetChild(0).gameObject.SetActive(false);
        catCanva.transform.GetChild(1).gameObject.SetActive(true);
    }

    Animator animator = catChild.GetChild(0).GetComponent<Animator>();
    if (animator != null)
    {
        Debug.Log(" & etat cat to left " + catToleft);

        if (catToleft == false)
        {
            animator.Play("walkRotateL");
            Debug.Log(" & Animation turnLeft lancée ");
        }
        if (catToleft == true)
        {
            animator.Play("walkRotateR");
            Debug.Log(" & Animation turnRight lancée ");
            return;
        }
    }
    else
    {
        Debug.LogWarning("& Animator component not found on " + catChild.name);
    }
}

    void movingCat()
    {
        if (isCatMoving == false)
        {
            isCatMoving = true;
        }

        if (CatToMove != null)
        {
            // Moves the stack along x at 1 unit per second of frame time for each call.
            CatToMove.transform.Translate(1 * Time.deltaTime, 0, 0);
            Debug.Log(" Le chat se déplace ");
        }
    }

    void AnimCat()
    {
        Debug.Log(" Animation du chat qui se déplace ");
        // Targets the same cat as CatWalk, but with fewer than three children it simply does
        // nothing.
        if (CatToMove.transform.childCount >= 3)
        {
            Transform catChild = CatToMove.transform.GetChild(CatToMove.transform.childCount - 3);
            Transform armature = catChild.Find("Armature");

            if (armature != null)
            {
                Debug.Log(" Armature trouvée : " + armature.name);
                Animator animator = armature.GetComponent<Animator>();
                if (animator != null)
                {
                    Debug.Log(" Animator trouvé sur Armature : " + armature.name);
                    animator.Play("Walk2");
                    Debug.Log(" Animation Walk2 lancée ");
                }
                else
                {
                    Debug.LogWarning(" Aucun Animator trouvé sur Armature : " + armature.name);
                }
            }
            else
            {
                Debug.LogWarning(" Armature non trouvée dans : " + catChild.name);
            }
        }
    }

    #region Current Level & Event Management

    /// <summary>
    /// Called by cube_spawner with its placed-cat count; reaching the target shows the win panel,
    /// which also advances and saves the level, and hides the main camera's first child.
    /// </summary>
    public bool CheckWin(int objectsReached)
    {
        LevelData currentLevel = GetCurrentLevel();
        if (objectsReached >= currentLevel.totalObjectsToWin)
        {
            Debug.Log("Niveau terminé !");

            UIManager.ShowWinPanel();
            Camera.main.transform.GetChild(0).gameObject.SetActive(false);

            return true;
        }
        return false;
    }

    public void OnObjectReached(int objectIndex)
    {
        LevelData currentLevel = GetCurrentLevel();
        // objectIndex is compared with the count after its increment, so index 3 fires on the
        // third placed cat.
        DifficultyEvent evt = currentLevel.events.Find(e => e.objectIndex == objectIndex);
        if (evt != null)
        {
            switch (evt.actionType)
            {
                case "Souris":
                    MouseEvent = true;
                    // The callback clears MouseEvent again after the event's duration; the mouse
                    // itself is spawned from Update through WaitFrame.
                    StartCoroutine(LastingEvent(evt.duration, () => {
                    MouseEvent = false;
                    }));
                    // Stored a second before the mouse spawns, so MouseManager.Start reads this
                    // value.
                    eventDuration = evt.duration;
                    break;

                case "MoveTower":
                    // The event duration is not used for MoveTower; unknown action names only log
                    // a warning.
                    MovingCat = true;
                    break;
                default:
                    Debug.LogWarning("ActionType inconnu: " + evt.actionType);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs onEnd once after the given seconds; a null callback is skipped.
    /// </summary>
    private IEnumerator LastingEvent(float seconds, System.Action onEnd)
    {
        yield return new WaitForSeconds(seconds);
        onEnd?.Invoke();
    }

    #endregion
}

// Classe simple pour un événement de difficulté
[System.Serializable]
public class DifficultyEvent
{
    public int objectIndex;
    public string actionType;
    public float duration;

    public DifficultyEvent(int index, string type, float duration)
    {
        objectIndex = index;
        actionType = type;
        this.duration = duration;
    }
}
