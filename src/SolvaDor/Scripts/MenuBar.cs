using UnityEngine;

public class MenuBar : MonoBehaviour
{
    public CatModel rabbitModel;

    public void Back()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == 0);
        }
    }
}
