/*
 * Back shows only the first child page and hides all the others.
 */
using UnityEngine;

public class MenuBar : MonoBehaviour
{
    public CatModel catModel;

    public void Back()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == 0);
        }
    }
}
