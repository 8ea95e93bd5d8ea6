/*
 * Controls a spawned mouse: it plays an arrival animation and starts a timer of
 * DifficultyManager.eventDuration seconds. Clicking it first plays the leave animation, stops the
 * timer, destroys the mouse 1.5 seconds later and puts the cats back to sleep. If the timer runs
 * out, the cats play Walk2 and Update keeps turning each one by a random yaw and moving it
 * forward, so the stack scatters. The cat stack and the manager are found by scene object name in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MouseManager : MonoBehaviour
{
    private bool mouseClicked = false;
    private DifficultyManager levelManager;
    /// <summary>
    /// Copied once in Start, so later events do not change this mouse's timer.
    /// </summary>
    private float eventDuration;
    GameObject CatToMove;
    private float[] randomX;
    private float[] randomY;
    private Coroutine mouseCoroutine;
    private bool catChasing;

    // Start is called before the first frame update
    void Start()
    {
        CatToMove = GameObject.Find("catStack");
        levelManager = GameObject.Find("EVENT MANAGER").GetComponent<DifficultyManager>();
        eventDuration = levelManager.eventDuration;

        GetComponent<Animator>().Play("MouseArrive");

        mouseCoroutine = StartCoroutine(TimeToClickOnTheMouse());
    }

    // Update is called once per frame
    void Update()
    {
        if (catChasing == true)
        {
            foreach (Transform catChild in CatToMove.transform)
            {
                // Yaw rate is a random value within ±45 times 5, so up to 225 degrees per second,
                // rerolled every frame; forward speed is 10 units per second.
                catChild.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(-45f, 45f) * Time.deltaTime * 5, 0));
                catChild.transform.Translate(Vector3.forward * Time.deltaTime * 10);
            }
        }

    }

    /// <summary>
    /// OnMouseDown needs a collider on this object.
    /// </summary>
    void OnMouseDown()
    {
        mouseQuitTheScene();
    }

    void mouseQuitTheScene()
    {
        GetComponent<Animator>().Play("MouseLeave");
        mouseClicked = true;
        // Stopping the timer here keeps a clicked mouse from starting the chase.
        StopCoroutine(mouseCoroutine);
        mouseCoroutine = null;
        StartCoroutine(DestroyMouse());
        foreach (Transform catChild in CatToMove.transform)
        {
            GameObject catCanva = catChild.Find("CanvaCat").gameObject;
            if (catCanva != null)
            {
                catCanva.transform.GetChild(0).gameObject.SetActive(true);
                catCanva.transform.GetChild(1).gameObject.SetActive(false);

                GameObject catEyes = catChild.Find("Yeux").gameObject;
                if (catEyes != null)
                {
                    catEyes.GetComponent<Renderer>().material = levelManager.catEyesMatSleep;
                }
            }
        }
    }

    IEnumerator DestroyMouse()
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(this.gameObject);
    }

    IEnumerator TimeToClickOnTheMouse()
    {
        yield return new WaitForSeconds(eventDuration);
        catChasing = true;
        if (!mouseClicked)
        {
            foreach (Transform catChild in CatToMove.transform)
            {
                Animator animator = catChild.GetChild(0).GetComponent<Animator>();
                if (animator != null)
                {
                    animator.Play("Walk2");
                }
                else
                {
                    Debug.LogWarning("Animator component not found on " + catChild.name);
                }
            }
        }
    }
}
