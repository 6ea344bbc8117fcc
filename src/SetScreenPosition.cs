/*
 * Pins this object to a chosen edge, corner or center of a camera's view, plus a fixed offset and
 * the local position of an optional extra transform. It repositions on Start, OnEnable and every
 * LateUpdate, leaving z unchanged.
 */
using UnityEngine;

public class SetScreenPosition : MonoBehaviour {

	public	enum	BaseLineWidth
	{
		Left = 0,
		Center,
		Right,
	}
	public	enum	BaseLineHeight
	{
		Top = 0,
		Center,
		Bottom,
	}

	[SerializeField]
	private	Camera	m_cam;
	[SerializeField]
	private	Transform	m_addTransform;
	[SerializeField]
	private	BaseLineWidth	m_baseX = BaseLineWidth.Center;
	[SerializeField]
	private	BaseLineHeight	m_baseY = BaseLineHeight.Center;
	[SerializeField]
	private	Vector2			m_localPos = Vector3.zero;

	void Start() 
	{
		SetPos();
	}

	void OnEnable()
	{
		SetPos();
	}
	void LateUpdate() 
	{
		SetPos();
	}
	void SetPos()
	{
		// Falls back from the assigned camera to Camera.main, then NGUI's UICamera.mainCamera,
		// then the first camera; if none is found it does nothing.
		Camera	cam = m_cam;
		if(cam == null)		cam = Camera.main;
		if(cam == null)		cam = UICamera.mainCamera;
		if(cam == null && Camera.allCamerasCount > 0)		cam = Camera.allCameras[0];
		if(cam == null)	return;

		float	baseX = 0.5f;
		switch(m_baseX)
		{
		case BaseLineWidth.Left:	baseX = 0f;	break;
		case BaseLineWidth.Center:	baseX = 0.5f;	break;
		case BaseLineWidth.Right:	baseX = 1f;	break;
		}
		float	baseY = 0.5f;
		switch(m_baseY)
		{
		// Viewport y is 0 at the bottom, so Top maps to 1.
		case BaseLineHeight.Top:	baseY =  1f;	break;
		case BaseLineHeight.Center:	baseY = 0.5f;	break;
		case BaseLineHeight.Bottom:	baseY =  0f;	break;
		}

		float	addX = 0f;
		float	addY = 0f;
		if(m_addTransform != null)
		{
			addX = m_addTransform.localPosition.x;
			addY = m_addTransform.localPosition.y;
		}

		Vector3	worldPos = cam.ViewportToWorldPoint(new Vector3(baseX, baseY, 0));
		if(transform.parent != null)
			worldPos = transform.parent.InverseTransformPoint(worldPos);
		
		transform.localPosition = new Vector3(worldPos.x + m_localPos.x + addX, worldPos.y + m_localPos.y + addY, transform.localPosition.z);
	}
}
