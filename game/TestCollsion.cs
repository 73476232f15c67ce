/*
 * Logs the name of any 2D collider entering or leaving this object's trigger collider.
 */
using UnityEngine;

public class TestCollsion : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("OnTriggerEnter2D " + collision.name);
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        Debug.Log("OnCollisionExit2D " + collision.name);
    }
}
