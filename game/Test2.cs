/*
 * On start, scales obj to (5, 1, 0) and logs the world-space bounds size and the local size of its
 * SpriteRenderer and BoxCollider2D, so the effect of the scale on each can be compared.
 */
using UnityEngine;

public class Test2 : MonoBehaviour
{
    public GameObject obj;
    // Start is called before the first frame update

    void Start()
    {
        obj.transform.localScale = new Vector3(5f, 1f, 0f);
        SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
        BoxCollider2D collider = obj.GetComponent<BoxCollider2D>();

        var renderBounderSize = renderer.bounds.size;
        var renderSize = renderer.size;
        var colliderBoundSize = collider.bounds.size;
        var colliderSize = collider.size;

        // PrinterSize takes a Vector2, so each Vector3 bounds size is logged without its z value.
        PrinterSize("renderBounderSize", renderBounderSize);
        PrinterSize("renderSize", renderSize);
        PrinterSize("colliderBoundSize", colliderBoundSize);
        PrinterSize("colliderSize", colliderSize);
    }

    private void PrinterSize(string log, Vector2 size)
    {
        Debug.Log(log + " x=" + size.x.ToString() + " y=" + size.y.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
