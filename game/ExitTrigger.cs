/*
 * Checks whether a collider entering this 2D trigger carries the hero tag.
 */
using UnityEngine;

public class ExitTrigger : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag(GameConst.TagHero))
        {
        }
    }
}
