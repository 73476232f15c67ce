/*
 * Draws an alert rectangle around the object's position with a LineRenderer and keeps shrinking it
 * toward the centre. Init sets up the line, starts an Addressables load of its material and
 * computes each corner's direction to the centre. Update moves the corners and snaps them back to
 * full size once they pass the centre. OnDestroy removes the line and releases the material
 * handle.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class EnemyAlert : BaseObject
{
	/// <summary>
	/// Half of the rectangle's 16 by 12 starting size, in world units.
	/// </summary>
	private float m_HalfWide = 8f;

	private float m_HalfHeigh = 6f;

	/// <summary>
	/// Corner speed in units per second; each corner travels a diagonal of sqrt(8²+6²)=10, so one
	/// shrink takes about 1.67 seconds.
	/// </summary>
	private float m_Speed = 6f;

	private readonly float m_LineZ = -2.1f;

	private LineRenderer m_LineRenderer;

	private Vector3[] m_Point;

	private Vector3[] m_Vd;

	private Vector3 m_Center;

	private AsyncOperationHandle<Material> m_MaterialHandle;

	public void Init()
	{
		m_LineRenderer = gameObject.AddComponent<LineRenderer>();
		if (m_LineRenderer == null)
		{
			m_LineRenderer = gameObject.GetComponent<LineRenderer>();
		}
		// Five positions, so the fifth can repeat the first corner and close the outline.
		m_LineRenderer.positionCount = 5;
		m_LineRenderer.startWidth = 0.05f;
		m_LineRenderer.endWidth = 0.05f;
		m_MaterialHandle = Addressables.LoadAssetAsync<Material>("TowerAttRangeLine");
		// Until the load completes, the line draws with whatever material the component already
		// has.
		m_MaterialHandle.Completed += delegate(AsyncOperationHandle<Material> handle)
		{
			m_LineRenderer.material = handle.Result;
		};
		m_Point = new Vector3[4];
		m_Vd = new Vector3[4];
		// The centre is taken once, so the outline does not follow the object if it moves.
		m_Center = new Vector3(base.transform.position.x, base.transform.position.y, m_LineZ);
		SetOriginSize();
		for (int i = 0; i < m_Point.Length; i++)
		{
			// Directions are taken from the full-size corners, so all four corners move along the
			// diagonals and reach the centre together.
			m_Vd[i] = (m_Center - m_Point[i]).normalized;
		}
		m_LineRenderer.SetPositions(m_Point);
		m_LineRenderer.SetPosition(4, m_Point[0]);
	}

	private void SetOriginSize()
	{
		m_Point[0] = new Vector3(m_Center.x - m_HalfWide, m_Center.y + m_HalfHeigh, m_LineZ);
		m_Point[1] = new Vector3(m_Center.x + m_HalfWide, m_Center.y + m_HalfHeigh, m_LineZ);
		m_Point[2] = new Vector3(m_Center.x + m_HalfWide, m_Center.y - m_HalfHeigh, m_LineZ);
		m_Point[3] = new Vector3(m_Center.x - m_HalfWide, m_Center.y - m_HalfHeigh, m_LineZ);
	}

	private void Update()
	{
		if (!m_IsPause && m_Point != null && m_LineRenderer != null)
		{
			for (int i = 0; i < m_Point.Length; i++)
			{
				m_Point[i] += m_Vd[i] * Time.deltaTime * m_Speed;
			}
			// Checking the top-left corner stands for all four, since they move symmetrically.
			if (m_Point[0].x >= m_Center.x || m_Point[0].y < m_Center.y)
			{
				SetOriginSize();
			}
			m_LineRenderer.SetPositions(m_Point);
			m_LineRenderer.SetPosition(4, m_Point[0]);
		}
	}

	private void OnDestroy()
	{
		UnityEngine.Object.Destroy(m_LineRenderer);
		m_LineRenderer = null;
		// The material was only on the line renderer destroyed above.
		Addressables.Release(m_MaterialHandle);
	}
}
