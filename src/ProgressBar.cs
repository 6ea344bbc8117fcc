/*
 * Shows a clamped 0–1 value as a sprite's fill amount each LateUpdate and slides an optional icon
 * along the bar between two pixel margins. The value resets to zero whenever the component is
 * enabled or disabled.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	[SerializeField]
	private UISprite m_progress;
	[SerializeField]
	private int m_marginL;
	[SerializeField]
	private int m_marginR;
	[SerializeField]
	private UISprite m_icon;
	[SerializeField]
	[Range(0.0f, 1.0f)]
	private float m_value;
	private Vector3 m_iconPos = default(Vector3);

	public float progressValue
	{
		get
		{
			return m_value;
		}
		set
		{
			// Values outside 0–1 are clamped, e.g. 1.5 is stored as 1.
			m_value = Mathf.Clamp01(value);
		}
	}

	void OnEnable()
	{
		m_value = 0.0f;
	}

	void OnDisable()
	{
		m_value = 0.0f;
	}

	void LateUpdate()
	{
		m_progress.fillAmount = m_value;

		if (m_icon != null) {
			// Width 200, margins 10 and 10, fill 0.5: (200 − 20) × 0.5 = 90, so the icon sits at x
			// = 10 + 90 = 100.
			float width = (m_progress.width - m_marginL - m_marginR) * m_progress.fillAmount;
			m_iconPos.Set(m_marginL + width, m_icon.transform.localPosition.y, m_icon.transform.localPosition.z);
			m_icon.transform.localPosition = m_iconPos;
		}
	}
}
