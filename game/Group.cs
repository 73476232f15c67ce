/*
 * Pairs a list of hero objects with a list of monster objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Group
{
    public List<GameObject> heros;
    public List<GameObject> monsters;
}
