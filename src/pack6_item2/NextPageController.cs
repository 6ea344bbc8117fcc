using UnityEngine;
using System.Collections;

namespace pack6_item2
{

/// <summary>
/// めくれ本
/// </summary>
public class NextPageController : MonoBehaviour {

	/// <summary>
	/// s ぬり絵 インスタンス
	/// </summary>
	[SerializeField]
	private		Nurie	m_nurie = null;

	/// <summary>
	/// ページ・テクスチャオブジェクト
	/// </summary>
	[SpaceAttribute(15.0f)]
	[SerializeField]
	private		GameObject	m_pageTexture;

	/// <summary>
	/// ページの裏
	/// </summary>
	[SerializeField]
	private		Texture2D	m_pageUnderside;

	/// <summary>
	/// ページマテリアル: めくり用
	/// </summary>
	[SerializeField]
	private		Material[]	m_pageMaterial;
	
	/// <summary>
	/// ページのマテリアル・インデックス
	/// </summary>
	private		int			m_pageMaterialIndex = 0;

	/// <summary>
	/// 時間(秒): エフェクトの最大時間
	/// </summary>
	[SpaceAttribute(15.0f)]
	[SerializeField]	private	float m_effectTimeMax = 2.0f;

	/// <summary>
	/// ページのシャドウ・オブジェクト
	/// </summary>
	[SerializeField]
	[SpaceAttribute(15.0f)]
	private		GameObject	m_shadowObj = null;

	/// <summary>
	/// ページのレート: 旧
	/// </summary>
	private	float	m_pgRateOld;

	/// <summary>
	/// ページのレート: 新
	/// </summary>
	private	float	m_pgRate = 1f;

	/// <summary>
	/// UI用テクスチャ
	/// </summary>
	private		UITexture	m_uitex = null;

	/// <summary>
	/// テクスチャ table-f
	/// </summary>
	private		Texture2D	m_texFront = null;

	/// <summary>
	/// パーツ描画: 開始
	/// </summary>
	private		bool	m_drawPartsStart = false;

	/// <summary>
	/// パーツ描画: 終了
	/// </summary>
	private		bool	m_drawPartsEnd = false;

	/// <summary>
	/// パーツが一度に処理される数
	/// </summary>
	[SerializeField]
	private		int		m_drawPartsOneFrameNum = 10;

	#region サウンド変数

	[Header("Sound:Next-Page")]
	[Tooltip("Sound : Sound Type(eSoundType)")]
	[SerializeField]
	[SpaceAttribute(7.0f)]
	eSoundType	m_sndType = eSoundType.NUMMAX;
	
	[Tooltip("Sound : Sound Part(eSoundPart)")]
	[SerializeField]
	eSoundPart	m_sndPart = eSoundPart.Part_Invalid;

	[Tooltip("Sound : Sound ID(eSoundID)")]
	[SerializeField]
	eSoundID	m_sndID = eSoundID.ID_Invalid;

	#endregion

	/// <summary>
	/// ページを初期化
	/// </summary>
	public void		InitPage() {
		// ページレート: 初期化
		m_pgRate = 1f;

		// マテリアルを更新
		UpdateMaterial();

		// A fresh blank front texture per page, sized to the UITexture, is the target that Nurie
		// draws the parts into. The previous page's texture is released.
		if(null != m_texFront) {
			Destroy(m_texFront);
		}
		m_texFront = new Texture2D(m_uitex.width, m_uitex.height, TextureFormat.ARGB32, false);
		m_texFront.Apply(true, false);

		m_uitex.mainTexture = m_texFront;

		m_drawPartsStart = false;
		m_drawPartsEnd = false;
	}

	/// <summary>
	/// 次のページ
	/// </summary>
	public void		DrawPage() {
		// ページを更新
		StartCoroutine( DrawNextPage() );
	}

	/// <summary>
	/// 次のページ
	/// </summary>
	IEnumerator		DrawNextPage() {
		// The start flag lets DrawNextPage and UpdateNextPage share one parts pass; whichever runs
		// first draws, the other waits for m_drawPartsEnd.
		if(false == m_drawPartsStart) {
			m_drawPartsStart = true;

			// ぬり絵：パーツを描画
			yield return StartCoroutine( m_nurie.DrawParts(m_texFront, 0) );

			yield return null;

			// パーツの描画が終了
			m_drawPartsEnd = true;
		}
	}

	/// <summary>
	/// 次のページ: メッセージを受信
	/// </summary>
	void		NextPage(GameObject go) {
		// ページを更新
		StartCoroutine( UpdateNextPage(go) );
	}

	/// <summary>
	/// 次のページ
	/// </summary>
	IEnumerator		UpdateNextPage(GameObject re) {
		// ページレート: 初期化
		m_pgRate = 1f;

		// WebPlayer用 しばらく描画する必要がある
		yield return null;
		yield return null;
		yield return null;

		// When the parts pass already started elsewhere, the else branch waits for it and then
		// only adds the Original pass.
		if(false == m_drawPartsStart) {
			m_drawPartsStart = true;

			// ぬり絵：パーツを描画
			yield return StartCoroutine( m_nurie.DrawParts(m_texFront, m_drawPartsOneFrameNum) );

			yield return null;

			// ぬり絵：パーツを Original で描画
			yield return StartCoroutine( m_nurie.DrawPartsOriginal(m_texFront, m_drawPartsOneFrameNum) );

			yield return null;
			yield return null;
			yield return null;

			// パーツの描画が終了
			m_drawPartsEnd = true;
		}
		else {
			// パーツの描画が終了
			while(true != m_drawPartsEnd) {
				yield return null;
			}

			yield return null;

			// ぬり絵：パーツを Original で描画
			yield return StartCoroutine( m_nurie.DrawPartsOriginal(m_texFront, m_drawPartsOneFrameNum) );

			yield return null;
			yield return null;
			yield return null;
		}

		// 無効化すると、色塗りできなくなる
		// ぬり絵の描画は後に、完成音再生で使用する
		// ビューポイント登録 ぜんぶ ぬれたね もう一回 Pauseコマンドの阻害
		m_nurie.DisableParts();



		// サウンド再生
		if(eSoundType.NUMMAX != m_sndType) {
			// A BGM already playing with the same ID is left running so it does not restart from
			// the beginning.
			if(m_sndType == eSoundType.BGM) {
				// BGM 再生中なら、新たにアタッチ・再生しないようにする
				if(true != SoundControl.Instance.IsPlay_SoundID(m_sndType, m_sndPart, m_sndID))
				{
					SoundControl.Instance.Play(m_sndType, m_sndPart, m_sndID, 0.0f);
				}
			}
			else {
				SoundControl.Instance.Play(m_sndType, m_sndPart, m_sndID, 0.0f);
			}
		}

		
		// ページレートが -1 まで切り替わるまで待つ
		for(float time = 0.0f; time < m_effectTimeMax; time += Time.deltaTime) {
			// t goes 0 to 1 over m_effectTimeMax; with 2 s, at 0.5 s t is 0.25 and the rate is
			// 0.5.
			float t = time / m_effectTimeMax;

			// -1から1 の範囲を 1から-1の範囲に変換
			m_pgRate = Mathf.Clamp(Mathf.Lerp(+1.0f, -1.0f, t), -1f, 1f);

			yield return null;
		}
		
		// ページ切り替わり終了、念のためページの状態を-1にセット
		m_pgRate = -1f;

		yield return null;

		// 送信先へページの状態を通知
		re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// 起動
	/// </summary>
	void Start() {
		// 初期化
		InitPage();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update() {
		if(null != m_shadowObj && null != m_uitex) {

			float	w = (float)m_uitex.width / 2.0f;
			float	h = (float)m_uitex.height / 2.0f;

			// The shadow shows only while the page is mid-turn, with the rate strictly between -1
			// and 1.
			if(-1f >= m_pgRate || 1f <= m_pgRate) {
				if(m_shadowObj.activeSelf) {
					// 無効
					m_shadowObj.SetActive(false);
				}
            }
            else {
				if(!m_shadowObj.activeSelf) {
					// 有効
					m_shadowObj.SetActive(true);
				}

				// Maps the rate from 1..-1 to 0..1; a rate of 0 gives 0.5, putting the shadow at
				// the texture centre.
				float	t = Mathf.Clamp01((-m_pgRate+1f)*0.5f);	// 0f to 1f

				m_shadowObj.transform.localPosition = new Vector3(Mathf.Lerp(+w, -w, t),
																  Mathf.Lerp(-h, +h, t), 0f);
			}
		}
	}

	/// <summary>
	/// マテリアルを更新
	/// </summary>
	void UpdateMaterial() {
		if(null == m_uitex) {
			// The UITexture is fetched lazily because UpdateMaterial runs from both InitPage and
			// OnRenderObject.
			m_uitex = m_pageTexture.GetComponent<UITexture>();
		}

		if(null != m_uitex) {
			// ページめくり用シェーダにパラメータを設定する
			m_pageMaterial[m_pageMaterialIndex].SetFloat("_Flip", m_pgRate);
			m_pageMaterial[m_pageMaterialIndex].SetTexture("_PageTex", m_pageUnderside);

			// マテリアルを持たせる
			m_uitex.material = m_pageMaterial[m_pageMaterialIndex];
		}
	}

	/// <summary>
	/// オブジェクトをレンダーするのが最後かな？
	/// </summary>
	void		OnRenderObject() {

		// マテリアルを更新
		UpdateMaterial();

		// レートが変更された場合、マテリアルを切り替えるのが最後だと(30fps以下対応)？
		if(!Mathf.Approximately(m_pgRate, m_pgRateOld)) {
			// マテリアル: インデックス切り替え
			m_pageMaterialIndex++;
			// When the rate changed this frame, the next write goes to another material in
			// m_pageMaterial, cycling through them in order; with one material the index stays 0.
			if(m_pageMaterialIndex >= m_pageMaterial.Length) {
				m_pageMaterialIndex = 0;
			}
		}

		// 状態を覚えておいて比較する
		m_pgRateOld = m_pgRate;
	}
}
}   // namespace pack6_item2
