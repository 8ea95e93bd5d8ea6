/*
 * Runs the stacking loop. A preview cat parented to the camera swings left and right; each valid
 * click drops a copy of it at that spot into catStack, spawns a new preview with a random model
 * and colour, raises the camera and reports the new count to DifficultyManager, which may trigger
 * events or the win. When DifficultyManager sets MovingCat, Update starts catMoving, which slides
 * the stack toward x = 0 and ends the move through catIsMoving. The win check runs only while
 * lastCatPlaced is true, and each click clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cube_spawner : MonoBehaviour
{
    public List<GameObject> Falling_cat = new List<GameObject>();
    public float speed = 1f;
    private bool isMoving = false;
    public float moveDistance = 1f;
    public float moveDuration = 0.2f;
    public Material mat;
    public int nbCateWellPlaced = 1;
    public DifficultyManager difficultyManager;

    public GameObject Static_cat;
    private GameObject cat;
    private Vector3 startPos;

    public Transform catStack;
    public Transform cam;
    private Vector3 currentPos;

    public Image winBar;

    /// <summary>
    /// Starts true; catMoving sets it false after its wait, and Update then resets the move state
    /// and clears MovingCat.
    /// </summary>
    private bool catIsMoving = true;

    private Vector3 catBasePos;
    private bool readOnly;
    /// <summary>
    /// True until the first catMoving of a move records the start x and starts CatWalk.
    /// </summary>
    private bool firstFrame = true;

    public int nbCatUsed;
    /// <summary>
    /// Index of the model shown by the current preview, used for the next placed cat; starts at 0
    /// to match the first preview.
    /// </summary>
    private int previousIDcat;

    public bool loose = false;
    public bool win = false;
    private float catMoved;

    public bool lastCatPlaced;

    // Start is called before the first frame update
    void Start()
    {
        cat = Instantiate(Falling_cat[0], new Vector3(0, 5, 5), new Quaternion(0, 180f, 0, 0), cam);
        // Without its Rigidbody and BoxCollider the preview is not simulated by physics and cannot
        // be hit by the click raycast.
        Destroy(cat.GetComponent<Rigidbody>());
        Destroy(cat.GetComponent<BoxCollider>());
        startPos = cat.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!loose && !win && lastCatPlaced)
        {
            win = difficultyManager.CheckWin(nbCatUsed);
        }

        // Once the count reaches the target the preview stops moving and no more clicks are
        // handled.
        if (nbCatUsed >= difficultyManager.scoreToWin)
            return;

        // Swing of ±4 around the camera x; with speed 1 a full sweep takes about 6.3 seconds.
        float newPos = Mathf.Sin(Time.time * speed) * 4;
        cat.transform.position = new Vector3(cam.position.x + newPos,
                                              cat.transform.position.y,
                                              startPos.z);

            currentPos = cat.transform.position;

        // A click must hit some collider not tagged "mouse", so clicking the mouse does not drop a
        // cat, and clicks are ignored while the camera is still rising.
        if (Input.GetMouseButtonDown(0) && !loose && !win && nbCatUsed < difficultyManager.scoreToWin &&
            Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) &&
            hit.collider.gameObject.tag != "mouse" && !isMoving)
        {
            lastCatPlaced = false;

            // MoveCameraUp runs its count check synchronously, before nbCatUsed++ below.
            StartCoroutine(MoveCameraUp());

            CatInstantiate();

            nbCatUsed++;
            difficultyManager.OnObjectReached(nbCatUsed);
        }

        // A new catMoving starts every frame while both flags are set; each one moves the stack by
        // that frame's step, and the first to finish its one-second wait ends the move.
        if (difficultyManager.MovingCat && catIsMoving)
        {
            StartCoroutine(catMoving());
        }

        if (catIsMoving == false)
        {
            StopCoroutine(catMoving());
            catIsMoving = true;
            firstFrame = true;
            difficultyManager.MovingCat = false;
        }
    }

    public IEnumerator LerpWinBar()
    {
        float start = winBar.fillAmount;
        float t = 0f;
        float duration = 0.3f;

        // Example: 3 of 5 cats gives 0.6; the bar eases from its previous fill to that over 0.3
        // seconds.
        float target = (float)nbCatUsed / difficultyManager.scoreToWin;

        winBar.fillAmount = (float)nbCatUsed / difficultyManager.scoreToWin;


        while (t < 1f)
        {
            t += Time.deltaTime / duration;
            float value = Mathf.Lerp(start, target, t);
            winBar.fillAmount = value;
            yield return null;
        }
    }


    public void CatInstantiate()
    {
        // Needs at least seven entries in Falling_cat, since the result is 0 to 6.
        int randomCat = Random.Range(0, 7);

        // Instancier le chat fixe
        GameObject catIns = Instantiate(Falling_cat[previousIDcat], currentPos, new Quaternion(0, 180f, 0, 0), catStack);

        previousIDcat = randomCat;

        // Named with the count before this placement, so the first placed cat is cat_0.
        catIns.name = "cat_" + nbCatUsed.ToString();

        //création d'une coleur aléatoire pour le prochain chat qui tombe
        Color randomizeColor = new Color(Random.value, Random.value, Random.value);
        mat.color = randomizeColor;

        Destroy(cat);
        // nbCatUsed is incremented only after this call returns, so this compares the count before
        // the current placement.
        if (nbCatUsed >= difficultyManager.scoreToWin)
            return;

        // Créer le chat en chute visuel
        cat = Instantiate(Falling_cat[randomCat], new Vector3(0, 5, 5), new Quaternion(0, 180f, 0, 0), cam);
        Destroy(cat.GetComponent<Rigidbody>());
        Destroy(cat.GetComponent<BoxCollider>());
        cat.transform.localPosition = new Vector3(cam.position.x,
                                                  cat.transform.position.y,
                                                  startPos.z);

        // Cache temporairement le chat en chute
        StartCoroutine(HideCat());
    }

    IEnumerator HideCat()
    {
        cat.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        cat.SetActive(true);
    }

    IEnumerator MoveCameraUp()
    {
        isMoving = true;

        // Trace: on the first and second clicks nbCatUsed is 0 and 1, so the camera rises by
        // moveDistance only from the third click on.
        if (nbCatUsed > 1)
        {
            Vector3 startPos = cam.transform.position;
            Vector3 endPos = new Vector3(startPos.x, startPos.y + moveDistance, startPos.z);

            float elapsed = 0f;

            while (elapsed < moveDuration)
            {
                cam.transform.position = Vector3.Lerp(startPos, endPos, elapsed / moveDuration);
                elapsed += Time.deltaTime;
                yield return null;
            }

            // Snaps to the end position, since the last Lerp step stops short of it.
            cam.transform.position = endPos;
        }

        isMoving = false;
    }


    public IEnumerator catMoving()
    {
        GameObject catStack = GameObject.Find("catStack");

        // catMoved is read from the first child only on the first frame of a move, so the
        // direction is set by where that cat started.
        if (firstFrame == true)
        {
            catMoved = catStack.transform.GetChild(0).position.x;
        }

        int addDirection = 0;

        // Positive x moves the stack left and negative x moves it right at 2 units per second;
        // exactly 0 leaves addDirection at 0 and catToleft unchanged, so the stack does not move.
        if (catMoved > 0)
        {
            difficultyManager.catToleft = false;
            addDirection = -1;
        }
        if (catMoved < 0)
        {
            difficultyManager.catToleft = true;
            addDirection = 1;
        }


        if (firstFrame == true)
        {
            difficultyManager.CatWalk();
            firstFrame = false;
        }
        catStack.transform.Translate(2 * Time.deltaTime * addDirection, 0, 0);

        yield return new WaitForSeconds(1);

        catIsMoving = false;
    }
}
