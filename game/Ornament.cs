/*
 * Per-prefab placement settings that OrnamentManager reads when scattering ornaments.
 */
using UnityEngine;

public class Ornament : MonoBehaviour
{
    public Vector3 upDistance;

    public bool CheckBord = true;

    public bool BackGround;


    void Start()
    {
    }
}
