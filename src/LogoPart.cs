/*
 * Loads the logo panel and sound prefabs, then runs the logo sequence: the Spine animation waits
 * until the scene fade ends, the cp2 sprite fades in after the animation ends, and control then
 * passes to the title part.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class LogoPart : PartBase
{

	private UISprite m_sp2;
	
	private SkeletonAnimation m_sa1;
	private bool m_sa1Flag;
	
	public override IEnumerator OnLoad()
	{
		Debug.Log("LogoPart:OnLoad()");
		yield return StartCoroutine(base.LoadObjectAsync("Prefabs/Logo/LogoUIPanel", typeof(GameObject)));
		yield return StartCoroutine(base.LoadObjectAsync("Prefabs/Logo/SoundData", typeof(GameObject)));
		yield return null;
	}

	public override void OnSetup()
	{
		Debug.Log("LogoPart:OnSetup()");
		// Index 1 is used for the sound object and 0 for the panel, matching the order OnLoad
		// loads them.
		GameObject akdata = InstantiateObject(1);
		SoundData asd = akdata.GetComponent<SoundData>();
		asd.SettingSoundData(eSoundPart.Part_0);

		GameObject anim = InstantiateObject(0);

		m_sp2 = anim.transform.Find("cp2").GetComponent<UISprite>();
		m_sp2.alpha = 0.0f;

		m_sa1 = anim.transform.Find("APDLLP").GetComponent<SkeletonAnimation>();
		m_sa1.state.ClearTracks();
		TrackEntry tracke1 = m_sa1.state.SetAnimation(0, "action01", false);
		// The animation is queued but frozen at time scale 0, so it starts only when UpdateAnim
		// sets it to 1.
		m_sa1.timeScale = 0.0f;
		m_sa1Flag = false;
		// Set when track 0 ends; UpdateAnim polls this flag to know the animation has finished.
		tracke1.End += delegate(Spine.AnimationState state, int trackIndex) {
			m_sa1Flag = true;
		};

		SoundControl.Instance.Play(eSoundType.BGM, eSoundPart.Part_0, eSoundID.ID_0);
		StartCoroutine(UpdateAnim());
	}

	public override void OnDelete()
	{
		Debug.Log("LogoPart:OnDelete()");
	}

	private IEnumerator Start()
	{
		while (!IsSetup()) {
			yield return null;
		}
	}

	private IEnumerator UpdateAnim()
	{
		// Started without waiting, so the info update runs alongside the logo sequence.
		StartCoroutine(NetworkController.Instance.UpdateOshiraseInfo());
		while (PartControl.Instance.isFadeFlag) {
			yield return null;
		}
		m_sp2.alpha = 0.0f;
		float time = 0.0f;
		m_sa1.timeScale = 1.0f;
		while (!m_sa1Flag) {
			yield return null;
		}

		m_sp2.alpha = 0.0f;
		time = 0.0f;
		// cp2 fades in over the first second and holds fully visible until two seconds, then the
		// screen fades white to the title.
		while (time < 2.0f) {
			if (time < 1.0f) {
				m_sp2.alpha = Mathf.Clamp01((time / 1.0f));
			} else if (time < 2.0f) {
				m_sp2.alpha = 1.0f;
			} else {
				m_sp2.alpha = 1.0f - Mathf.Clamp01(((time - 2.0f) / 1.0f));
			}
			yield return null;
			time += Time.deltaTime;
		}
		Fade.Instance.setFadeType(Fade.FadeType.Default);
		Fade.Instance.setFadeColor(1, 1, 1);
		PartControl.Instance.nextPart(ePart.Title);
	}
}
