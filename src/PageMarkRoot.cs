/*
 * Draws a row of page-indicator dots: Setup creates or reuses on/off pairs, positions them and
 * centers the row, and Update shows the "on" dot only at markIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageMarkRoot : MonoBehaviour
{
	[SerializeField]
	private GameObject m_parentMark;
	[SerializeField]
	private GameObject m_originalMarkON;
	[SerializeField]
	private GameObject m_originalMarkOFF;

	[SerializeField]
	private float m_intervalDistX;
	private int m_markIndex;
	public int markIndex {
		get {
			return m_markIndex;
		}
		set {
			// Clamped to 0..m_markMax - 1; if m_markMax is 0 the upper bound is negative
			// and Clamp returns it, so the index can become -1.
			m_markIndex = Mathf.Clamp(value, 0, m_markMax - 1);
		}
	}
	/// <summary>
	/// Clones are pooled in m_onList and m_offList and reused by later Setup calls; extras beyond
	/// m_markMax are hidden, not destroyed.
	/// </summary>
	private int m_markMax = 1;
	private List<GameObject> m_onList = new List<GameObject>();
	private List<GameObject> m_offList = new List<GameObject>();

	/// <summary>
	/// Negative counts become 0, and the current index is clamped to the new range before the marks
	/// are rebuilt.
	/// </summary>
	public void Setup(int nummax)
	{
		m_markMax = Mathf.Max(nummax, 0);
		m_markIndex = Mathf.Clamp(m_markIndex, 0, m_markMax - 1);
		m_originalMarkON.SetActive(false);
		m_originalMarkOFF.SetActive(false);
		for (int i = 0; i < m_markMax; i++) {
			GameObject goON, goOFF;
			// New clones are made only past the pooled count; earlier indices reuse the existing
			// pair.
			if (i >= m_onList.Count) {
				goON = GameObject.Instantiate(m_originalMarkON) as GameObject;
				Utility.setParent(goON, m_parentMark.transform, true);
				goOFF = GameObject.Instantiate(m_originalMarkOFF) as GameObject;
				Utility.setParent(goOFF, m_parentMark.transform, true);
			} else {
				goON = m_onList[i];
				goOFF = m_offList[i];
			}
			Vector3 localpos = new Vector3(0.0f + i * m_intervalDistX, 0.0f, 0.0f);
			goON.transform.localPosition = localpos;
			goOFF.transform.localPosition = localpos;
			// A single page needs no indicator, so with one mark both dots stay hidden.
			if (m_markMax > 1) {
				goON.SetActive(true);
				goOFF.SetActive(true);
			} else {
				goON.SetActive(false);
				goOFF.SetActive(false);
			}
			if (i >= m_onList.Count) {
				m_onList.Add(goON);
				m_offList.Add(goOFF);
			}
		}
		for (int i = m_markMax; i < m_onList.Count; i++) {
			if (m_onList[i] == null) {continue;}
			m_onList[i].SetActive(false);
		}
		for (int i = m_markMax; i < m_offList.Count; i++) {
			if (m_offList[i] == null) {continue;}
			m_offList[i].SetActive(false);
		}
		// Centers the row on the parent: with spacing 30 and 4 marks, the parent moves to -45, so
		// the dots span -45 to 45.
		m_parentMark.transform.localPosition = new Vector3(m_intervalDistX * (m_markMax - 1) / -2.0f, m_parentMark.transform.localPosition.y, m_parentMark.transform.localPosition.z);
	}

	void Update()
	{
		// Runs every frame; with one or no marks nothing is changed, which keeps Setup's hidden
		// state.
		if (m_markMax > 1) {
			int markIndex = this.markIndex;
			for (int i = 0; i < m_markMax; i++) {
				if (i >= m_onList.Count) {continue;}
				if (i == markIndex) {
					m_onList[i].SetActive(true);
					m_offList[i].SetActive(false);
				} else {
					m_onList[i].SetActive(false);
					m_offList[i].SetActive(true);
				}
			}
		}
	}
}
