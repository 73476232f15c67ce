/*
 * Switches a star image between its starting material, used as the gray look, and no material,
 * used for the gold look.
 */
using UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class LevelPassStar : MonoBehaviour
{
    private Image m_GrayStar;
    private Material m_OrigialMaterial;
    private void Awake()
    {
        m_GrayStar = GetComponent<Image>();
        m_OrigialMaterial = m_GrayStar.material;
    }

    public void SetGoldColor()
    {
        m_GrayStar.material = null;
    }

    public void GrayStar()
    {
        m_GrayStar.material = m_OrigialMaterial;
    }
}
