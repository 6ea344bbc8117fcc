/*
 * Persistent controller that switches the game between parts and scenes. The first instance
 * survives scene loads. Any later one, created by a new scene, hands its boot part to the first
 * and destroys itself. Start waits for the other singletons, restores sound volumes and boots the
 * first part. nextPart and nextScene share one sequence: fade out, delete the current part, build
 * the next part by class name with parameters handed over, run its SetupPart, free memory and fade
 * in. fadeFlag keeps this to one transition at a time; a request made during one is dropped, not
 * queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PartControl : MonoBehaviour
{
	/// <summary>
	/// Part created once Start has finished waiting; Invalid means no part is booted.
	/// </summary>
	public ePart m_BootPart = ePart.Title;
	/// <summary>
	/// Written by a duplicate controller's Awake in a newly loaded scene and read by nextScene
	/// after the load to choose the part to create.
	/// </summary>
	public ePart m_NextSceneBootPart = ePart.Invalid;

	private PartBase m_Part;

	private ePart m_nowPart = ePart.Invalid;
	private ePart m_oldPart = ePart.Invalid;

	private bool fadeFlag;

	/// <summary>
	/// Parameters for the next part only: copied into that part when it is created and then
	/// cleared.
	/// </summary>
	private Dictionary<string, object> m_partParam = new Dictionary<string, object>();

	private static PartControl m_Instance;
	public static PartControl Instance { 
		get {
			if (m_Instance == null) {
				// Logs while null but still returns null, so callers must check it themselves.
				Debug.LogWarning("PartControl instance Null");
			}
			return m_Instance; 
		}
	}

	public ePart overlayNowPart
	{
		set
		{
			// Changes only the recorded current part; no part is created or deleted.
			m_nowPart = value;
		}
	}

	public ePart nowPart
	{
		get
		{
			return m_nowPart;
		}
	}

	public ePart oldPart
	{
		get
		{
			return m_oldPart;
		}
	}

	//--------------------------------------------------
	//ゲーム中、１つしかないシングルトンクラスを作成しておこう
	//普通のシングルトンクラスではここで発生する問題に対応できないので
	//単純ではありますが、独自実装として用意しています。
	//シーンごとにクラスを作成すると起きる問題に対応できます
	//--------------------------------------------------
	void Awake()
	{
		if (m_Instance == null)//初回のみ生成
		{
			m_Instance = this;
			// Marks the whole GameObject the component is on, so it survives scene loads.
			DontDestroyOnLoad(this);
		}
		else
		{
			//２回目以降は、データ共有だけして自分自身を削除しておきましょうか
			m_Instance.m_NextSceneBootPart = m_BootPart;
			// A duplicate passes on only its boot part; the rest of its settings are discarded
			// with its GameObject.
			Destroy(this.gameObject);
		}
	}

	//--------------------------------------------------
	//初回だけ起動
	//--------------------------------------------------
	IEnumerator Start()
	{
		//初回起動時にデータクラスのインスタンスを生成しておく。
		yield return StartCoroutine(WaitCreateInstance());

		//sound data restore
		SoundControl.Instance.SetMasterVolume(eSoundType.BGM, GlobalGameData.Instance.LoadSoundVolume(eSoundType.BGM));
		// Each sound type gets the volume GlobalGameData stored for it.
		SoundControl.Instance.SetMasterVolume(eSoundType.SE, GlobalGameData.Instance.LoadSoundVolume(eSoundType.SE));
		SoundControl.Instance.SetMasterVolume(eSoundType.VOICE, GlobalGameData.Instance.LoadSoundVolume(eSoundType.VOICE));

		Application.targetFrameRate = 33;

		Input.multiTouchEnabled = false;

		//データクラスの生成が終わったので起動部分から開始しよう
		if (m_BootPart != ePart.Invalid) {
			nextPart(m_BootPart);
		}
	}

	public void BootPart(ePart bootPart)
	{
		if (bootPart == ePart.Invalid) {
			// An Invalid argument reboots the part already stored in m_BootPart.
			nextPart(m_BootPart);
		}
		else {
			m_BootPart = bootPart;
			nextPart(m_BootPart);
		}
	}

	//--------------------------------------------------
	//インスタンスが生成されるまで待つ
	//--------------------------------------------------
	IEnumerator WaitCreateInstance()
	{
		//SoundControlのインスタンスが生成されるまでここで待つ
		while (SoundControl.Instance == null) {
			// Each wait polls once per frame and checks the singletons in this order; if one is
			// never created the coroutine never returns.
			yield return null;
		}
		//GlobalGameDataのインスタンスが生成されるまでここで待つ
		while (GlobalGameData.Instance == null) {
			yield return null;
		}
		//PartControlのインスタンスが生成されるまでここで待つ
		while (Instance == null) {
			// Goes through the Instance getter, so a warning is logged each frame while it is
			// null.
			yield return null;
		}
		//Fadeのインスタンスが生成されるまでここで待つ
		while (Fade.Instance == null) {
			yield return null;
		}
		//DialogControlのインスタンスが生成されるまでここで待つ
		while (DialogControl.Instance == null) {
			yield return null;
		}
	}

	void OnDestroy()
	{
		if (m_Part != null) {
			// Lets the current part run its own teardown when the controller is destroyed.
			m_Part.DeletePart();
			m_Part = null;
		}
	}

	public void ClearNextPartParameter()
	{
		m_partParam.Clear();
	}

	public void CopyPartParam(Dictionary<string, object> param)
	{
		m_partParam = new Dictionary<string, object>(param);
	}

	public void SetNextPartParameter(string key, object obj)
	{
		if (!m_partParam.ContainsKey(key)) {
			// Adds a new key or overwrites an existing one, so the last value set for a key wins.
			m_partParam.Add(key, obj);
		}
		else {
			m_partParam[key] = obj;
		}
	}

	//--------------------------------------------------
	//フェード中一度だけ動くように対処
	//--------------------------------------------------
	public bool isFadeFlag { get { return fadeFlag; } }

	public void nextPart(ePart part)
	{
		// Passes the current part; the fadeFlag check inside means a call during a transition does
		// nothing.
		StartCoroutine(nextPart(m_Part, part));
	}

	//--------------------------------------------------
	//パートの切り替え
	//--------------------------------------------------
	public IEnumerator nextPart(PartBase nowPart, ePart part)
	{
		if (fadeFlag) {
			yield break;
		}
		fadeFlag = true;

		//フェードアウト（昔のパートがある場合のみ）
		if (nowPart != null) {
			Debug.Log("[Input] Enable : " + Input.enabled + " => false");
			Input.ClearEnable();
			Input.enabled = false;
			yield return StartCoroutine(Fade.Instance.startFadeOut());
		}

		//奥に控えがちのダイアログを非表示
		if (DialogControl.Instance != null) {
			DialogControl.Instance.clearActiveDialogList();
		}

		//ここで以前のパートを削除(昔のパートがある場合のみ)
		if (nowPart != null) {
			nowPart.DeletePart();

			// Waits until the end of the frame so the old part's Destroy has taken effect before
			// the next part is built.
			yield return new WaitForEndOfFrame();

			nowPart = null;
		}

		// Recorded even when part is Invalid; then nowPart becomes Invalid and no part is created.
		m_oldPart = m_nowPart;
		m_nowPart = part;

		// Timing runs from here to after ClearMemory and is reported only when a part component
		// was added.
		System.DateTime loadtime = System.DateTime.Now;
		bool loadtimeFlag = false;

		//生成パートの切り替え
		if (part != ePart.Invalid) {
			string partName = PartData.getPartName(part);
			// getPartName returns string.Empty for an unmapped part, so this check sends such
			// parts to the error branch.
			if (partName != null && string.Empty != partName) {
				GameObject next_obj = new GameObject(partName);
				Utility.ChgTransformParent(next_obj, this.gameObject);
				// The type is found by the mapped class name; e.g. ePart.Title gives "TitlePart",
				// used both as the GameObject name and as the component type.
				m_Part = (PartBase)next_obj.AddComponent(Type.GetType(partName));

				if (m_Part != null) {
					loadtimeFlag = true;
					GAnalytics.LogScreen(part);
					//パラメータの受渡し
					m_Part.CopyPartParam(m_partParam);
					// Cleared right after the copy so the parameters reach only this part.
					m_partParam.Clear();

					//Partの準備開始
					yield return StartCoroutine(m_Part.SetupPart());
				}
				else {
					Debug.LogError("Not Create Part !! Try Part is " + partName);
				}
			}
			else {
				m_Part = null;
				Debug.LogError("Not Create Part !! Try Part is NULL.");
			}
		}
		else {
			m_Part = null;
		}

		//ロードして使ったものを削除
		yield return StartCoroutine(ClearMemory());

		if (loadtimeFlag) {
			TimeSpan ts = System.DateTime.Now - loadtime;
			GAnalytics.LogLoading(part, (long)ts.TotalMilliseconds);
		}

		//フェードイン（生成パートがある場合のみ）
		if (part != ePart.Invalid) {
			yield return StartCoroutine(Fade.Instance.startFadeIn());

			//フェードの色をデフォルトに
			Fade.Instance.ResetFadeColor();
			if (!Input.enabled) {
				Debug.Log("[Input] Enable : " + Input.enabled + " => true");
				// Called only when input is disabled.
				Input.ClearEnable();
			}
		}

		fadeFlag = false;

		yield return 0;
	}

	//--------------------------------------------------
	//シーンの切り替え
	//--------------------------------------------------
	public void nextScene(eScene scene)
	{
		StartCoroutine(nextScene(m_Part, scene));
	}

	//--------------------------------------------------
	//シーンの切り替え
	//--------------------------------------------------
	public IEnumerator nextScene(PartBase nowPart, eScene scene)
	{
		if (fadeFlag) {
			yield break;
		}
		fadeFlag = true;

		//フェードアウト（Invalid無し）
		if (nowPart != null) {
			Input.ClearEnable();
			Input.enabled = false;
			yield return StartCoroutine(Fade.Instance.startFadeOut());
		}

		//奥に控えがちのダイアログを非表示
		if (DialogControl.Instance != null) {
			DialogControl.Instance.clearActiveDialogList();
		}

		//ここで以前のパートを削除
		if (nowPart != null) {
			nowPart.DeletePart();

			yield return new WaitForEndOfFrame();

			nowPart = null;
		}

		// One more frame passes before memory is cleared and the scene is loaded.
		yield return new WaitForEndOfFrame();

		//今使ったオブジェクトを削除
		yield return StartCoroutine(ClearMemory());

		//boot partの再設定(read/write確保できるのは、この瞬間だけ)
		m_NextSceneBootPart = ePart.Invalid;

		//シーン切り替え演出　実行予約
		string sceneName = PartData.getSceneName(scene);
		if (sceneName != null && string.Empty != sceneName) {
			// SceneManager.LoadScene finishes on the next frame, so the code below waits for the
			// new scene's singletons before going on.
			SceneManager.LoadScene(sceneName);
		}
		else {
			Debug.LogError("Not Create Scene !! Try Scene is NULL.");
		}

		//次のシーンが始まるまで待つ
		yield return StartCoroutine(WaitCreateInstance());

		//次のシーンはまだ読み込まれていない場合があるので、暗転をやらないで置く
		Fade.Instance.setFadeAlpha(1.0f);

		yield return StartCoroutine(ClearMemory());

		if (m_NextSceneBootPart != ePart.Invalid) {
			//生成パートの切り替え
			string partName = PartData.getPartName(m_NextSceneBootPart);
			if (partName != null && string.Empty != partName) {
				GameObject next_obj = new GameObject(partName);
				Utility.ChgTransformParent(next_obj, this.gameObject);
				m_Part = (PartBase)next_obj.AddComponent(Type.GetType(partName));

				if (m_Part != null) {
					//パラメータの受渡し
					m_Part.CopyPartParam(m_partParam);
					m_partParam.Clear();

					//Partの準備開始
					yield return StartCoroutine(m_Part.SetupPart());
				}
				else {
					Debug.LogError("Not Create Boot-Part !! Try Part is " + partName);
				}
			}
			else {
				m_Part = null;
				Debug.LogError("Not Create Boot-Part !! Try Part is NULL.");
			}
		}
		else {
			m_Part = null;
		}

		yield return StartCoroutine(ClearMemory());

		//フェードイン
		if (scene != eScene.Invalid) {
			yield return StartCoroutine(Fade.Instance.startFadeIn());

			//フェードの色をデフォルトに
			Fade.Instance.ResetFadeColor();
			if (!Input.enabled) {
				Debug.Log("[Input] Enable : " + Input.enabled + " => true");
				Input.ClearEnable();
			}
		}

		fadeFlag = false;

		yield return 0;
	}

	//--------------------------------------------------
	//メモリの掃除をする.
	//--------------------------------------------------
	public IEnumerator ClearMemory()
	{
		yield return StartCoroutine(ClearMemory(true));
	}

	//--------------------------------------------------
	//メモリの掃除をする.
	//--------------------------------------------------
	public IEnumerator ClearMemory(bool res)
	{
		// いらないリソースを開放
		if (res) {
			yield return Resources.UnloadUnusedAssets();
		}
		// ガベージコレクション動かす
		GC.Collect(GC.MaxGeneration,GCCollectionMode.Forced);
		GC.WaitForPendingFinalizers();
		GC.Collect(GC.MaxGeneration,GCCollectionMode.Forced);

		yield return null;
	}
}
