using UnityEngine;

/// <summary>
/// Shakes the main camera for a while. Each frame the previous offset is taken back and a new
/// random one of at most amount is applied, so camera moves made meanwhile are kept.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    private float m_Amount;
    private float m_TimeLeft;
    private Vector3 m_Offset = Vector3.zero;

    /// <summary>
    /// Shakes Camera.main by up to amount world units for time seconds; nothing if there is no
    /// main camera.
    /// </summary>
    public static void Shake(float amount, float time)
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }
        CameraShaker shaker = camera.GetComponent<CameraShaker>();
        if (shaker == null)
        {
            shaker = camera.gameObject.AddComponent<CameraShaker>();
        }
        shaker.m_Amount = amount;
        shaker.m_TimeLeft = time;
    }

    void LateUpdate()
    {
        if (m_TimeLeft <= 0)
        {
            return;
        }
        m_TimeLeft -= Time.deltaTime;
        Vector3 offset = Vector3.zero;
        if (m_TimeLeft > 0)
        {
            offset = new Vector3(Random.Range(-m_Amount, m_Amount), Random.Range(-m_Amount, m_Amount), 0);
        }
        transform.localPosition = transform.localPosition - m_Offset + offset;
        m_Offset = offset;
    }
}
