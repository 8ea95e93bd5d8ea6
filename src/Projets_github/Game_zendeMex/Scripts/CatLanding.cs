/*
 * Reports one outcome per dropped cat to the DifficultyManager on the object named EVENT MANAGER.
 * A floor hit flags the loss and shows CLose; any other hit starts the win bar.
 */
using UnityEngine;

public class CatLanding : MonoBehaviour
{
    private bool landed = false;

    // Un chat lâché touche le sol (perdu) ou la pile (posé)
    void OnCollisionEnter(Collision collision)
    {
        // Only the first contact counts, so later bounces on the stack or floor are ignored.
        if (landed)
            return;
        landed = true;

        DifficultyManager levelManager = GameObject.Find("EVENT MANAGER").GetComponent<DifficultyManager>();
        cube_spawner spawner = levelManager.cube_Spawner;

        if (collision.gameObject.tag == "floor")
        {
            Debug.Log("Le chat est tombé par terre");
            spawner.loose = true;
            levelManager.UIManager.CLose.SetActive(true);
        }
        else
        {
            Debug.Log("Chat posé sur la pile");
            spawner.lastCatPlaced = true;
            spawner.StartCoroutine(spawner.LerpWinBar());
        }
    }
}
