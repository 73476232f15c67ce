/*
 * Toggles the attached Image between cyan and white on each left mouse press, starting with cyan,
 * by the parity of a press counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour
{
    private Color cyan = new Color(0, 1, 1, 1);
    private Color white = new Color(1, 1, 1, 1);

    public Image image01;

    int index = 0;

    void Awake()
    {
        // Replaces any inspector value with the Image on this same object.
        image01 = this.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (index % 2 == 0)
            {
                image01.color = cyan;
            }
            else
            {
                image01.color = white;
            }

            index++;
        }
    }
}
