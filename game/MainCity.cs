using UnityEngine;

/// <summary>
/// Marks the city the monsters march on, the object tagged MainCity; the level camera starts on
/// it.
/// </summary>
public class MainCity : MonoBehaviour
{
}
