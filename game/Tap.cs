/*
 * On Start, finds the Lean Touch components on the SelectDown and LeanTouch children. It then
 * wires the finger-down event so each press selects at its screen position through both the
 * multi-select and single-select components.
 */
using Lean.Touch;
using UnityEngine;
using UnityEngine.Events;

public class Tap : MonoBehaviour
{
    private LeanSelect          m_LeanSelect;
    private LeanMultiSelect     m_MultiSelect;
    
    private LeanFingerDown      m_LeanFingerDown;
    private LeanTouch           m_LeanTouch;    
    
	void Start ()
	{
	    m_LeanSelect   = transform.Find("SelectDown").GetComponent<LeanSelect>();
	    m_LeanFingerDown = transform.Find("SelectDown").GetComponent<LeanFingerDown>();
	    m_LeanTouch = transform.Find("LeanTouch").GetComponent<LeanTouch>();
	    m_MultiSelect = transform.Find("SelectDown").GetComponent<LeanMultiSelect>();
	    
	    m_LeanFingerDown.OnDown.AddListener(m_MultiSelect.SelectScreenPosition);
	    m_LeanFingerDown.OnDown.AddListener(m_LeanSelect.SelectScreenPosition);
	    
	}
}
