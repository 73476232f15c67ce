/*
 * Drives a UI widget whose health bar appears when health falls below full and hides again after a
 * stretch with no change. Init caches the owner transform and the child UI elements, and must run
 * before the health callbacks or Update, which rely on them. OnSetHealth and OnHit turn a
 * Damageable's current over starting health into a fill fraction for SetHealth, which stamps the
 * change time. Update hides the bar once that stamp is stale, and unpausing pushes the stamp
 * forward by the paused span.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrame;

public class HeadObj : BaseObject
{
    private Text m_IDText;
    private Image m_HpBar;
    private Transform m_HpBarParent;
    private Transform m_OwnerTransform;
    private RectTransform m_RectTransform;

    private float m_LastHpChangeTimer;

    public void Init(Transform ownerTransform)
    {
        m_OwnerTransform = ownerTransform;
        m_RectTransform = GetComponent<RectTransform>();
        m_HpBar = UnityHelper.GetComponent<Image>(gameObject, "Bar");
        m_HpBarParent = UnityHelper.FindGameObjectByName(gameObject, "HpBar");
        m_IDText = UnityHelper.GetComponent<Text>(gameObject, "IDText");
        m_IDText.enabled = false;
        // Starting at full health hides the bar and stamps the change time.
        SetHealth(1);
    }

    public void OnSetHealth(Damageable damageable)
    {
        SetHealth((float)damageable.CurrentHealth / (float)damageable.startingHealth);
    }

    public void OnHit(Damager damager, Damageable damageable)
    {
        if (damageable.gameObject.GetComponent<RoleBehaviour>() != null)
        {
            PLog.Debug("{0} OnHit m_HpBar.fillAmount {1}",
                damageable.gameObject.GetComponent<RoleBehaviour>().tempid, (float)damageable.CurrentHealth / (float)damageable.startingHealth);
        }
        SetHealth((float)damageable.CurrentHealth / (float)damageable.startingHealth);
    }

    private void SetHealth(float healtPercent)
    {
        m_LastHpChangeTimer = Time.time;
        // Only an exact fraction of 1 hides the bar: 100/100 does, while 99/100 shows it at 0.99.
        if (healtPercent == 1.0f)
        {
            m_HpBarParent.gameObject.SetActive(false);
            return;
        }

        m_HpBarParent.gameObject.SetActive(true);
        m_HpBar.fillAmount = healtPercent;
    }

    public override void OnUnPauseGame()
    {
        base.OnUnPauseGame();
        // With m_PauseTime at 10 and resuming at 13, the stamp moves 3 s later, so the bar keeps
        // the visible time it had left.
        m_LastHpChangeTimer += Time.time - m_PauseTime;
    }

    void Update()
    {
        if (m_IsPause)
        {
            return;
        }

        // Measured in game time, as the pause shift is, the bar hides once five seconds pass after
        // the last change.
        if (m_HpBarParent.gameObject.activeSelf && m_LastHpChangeTimer + 5.0f < Time.time)
        {
            m_HpBarParent.gameObject.SetActive(false);
        }
    }

    public void ShowHpBar()
    {
        // Shows the bar whatever the health and restarts the hide window.
        m_HpBarParent.gameObject.SetActive(true);
        m_LastHpChangeTimer = Time.time;
    }
}
