/*
 * Drives a cooldown fill on the Image of the same GameObject. SetCD starts filling from 0, and
 * each unpaused Update adds speed times deltaTime. ClearCD ends the cooldown full and hides the
 * object if Init was given false. Init must be called before SetCD.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTimerCD : BaseObject
{
    private Image m_CDImage;
    private float m_CDTimeSpeed;
    private bool m_CDisAct;
    private bool m_IsVisibleOnEnd;

    public void Init(bool visibleOnEnd = true)
    {
        m_CDImage = base.GetComponent<Image>();
        m_CDTimeSpeed = 0;
        m_CDisAct = false;
        m_IsVisibleOnEnd = visibleOnEnd;
    }

    private void OnDestroy()
    {
        m_CDImage = null;
    }

    public void SetCD(float cdTime)
    {
        // Fill rate per second: a 2 second cooldown gives 0.5, so the image fills in 2 seconds.
        m_CDTimeSpeed = 1 / cdTime;
        m_CDImage.fillAmount = 0;
        m_CDisAct = true;

        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        if (m_IsPause)
            return;

        if (m_CDisAct)
        {
            if (m_CDImage.fillAmount < 1.0f && m_CDTimeSpeed != 0)
            {
                m_CDImage.fillAmount += m_CDTimeSpeed * Time.deltaTime;
            }
            else
            {
                ClearCD();
            }
        }
    }

    public void ClearCD()
    {
        m_CDisAct = false;
        m_CDImage.fillAmount = 1;
        
        PLog.Debug(gameObject, "m_CDImage fillAmount 1 ");
        
        if (!m_IsVisibleOnEnd)
        {
            gameObject.SetActive(false);
        }
    }
}
