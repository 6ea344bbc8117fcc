/*
 * Runs one chosen sequence of steps as a coroutine. Init selects a sequence from the serialized
 * array and initialises its steps, and StartRunProcess launches RunProcess. RunProcess starts each
 * step in order, polls every frame until that step reports it has finished, then moves to the next
 * step or jumps to a step the finished one names. m_execute holds the running coroutine, so
 * isRunProcess stays true until the sequence ends or StopRunProcess clears it. ChgStepListNode,
 * StopRunProcess and RunProcess all act on the sequence picked by the last Init. The object's
 * layer can be switched for its whole hierarchy and restored to the value captured in Awake.
 */
using UnityEngine;
using System.Collections;


public class ActionGameCore : MonoBehaviour
{
	//--------------------------------------------------------------------
	// クラス
	//
	//--------------------------------------------------------------------
	
	[SerializeField]
	private ActionGameCoreStepList[]	m_actionStepList	= null;
	/// <summary>
	/// Index of the sequence in m_actionStepList that every other method acts on; Init sets it
	/// using a modulo over the sequence count.
	/// </summary>
	private int							m_actionIndex		= 0;
	/// <summary>
	/// Layer the object had in Awake; ChangeLayerAll restores it when given a null or empty name.
	/// </summary>
	private int							m_layerDefault		= 0;
	
	
	
	
	
	// デバック用
	[SerializeField] private bool	m_debugPlay	= false;

	
	// クラス：プロパティ
	//--------------------------------------------------------------------
	public int stepListMax
	{
		get
		{
			if(m_actionStepList == null)
			{
				return 0;
			}
			return m_actionStepList.Length;
		}
	}
	
	/// <summary>
	/// Replaces one step in the current sequence. A missing array or sequence, or an index outside
	/// the step array, leaves everything unchanged.
	/// </summary>
	public void ChgStepListNode(int index, ActionGameCoreStep step)
	{
		if(m_actionStepList != null)
		{
			// 配列OK
			if(0 <= m_actionIndex && m_actionIndex < m_actionStepList.Length)
			{
				if(m_actionStepList[m_actionIndex].list != null)
				{
					if( 0 <= index && index < m_actionStepList[m_actionIndex].list.Length)
					{
						// データ書き換え
						m_actionStepList[m_actionIndex].list[index] = step;
					}
				}
			}
		}
	}
	

	
	
	
	//--------------------------------------------------------------------
	// クラス：変数
	//
	//--------------------------------------------------------------------
	// 実行待ち
	private Coroutine			m_execute	= null;
	
	
	//##########################################################################################################
	//##########################################################################################################
	// Unity関数：機能       
	//##########################################################################################################
	//##########################################################################################################
	// Unity

	
	void Awake()
	{
		// LayerMask
		m_layerDefault = gameObject.layer;
	}
	
	
	private void Update()
	{
		// Debug trigger: ticking the flag in the inspector while idle advances to the next
		// sequence and runs it. The flag clears itself, so it fires once per tick.
		if(m_debugPlay)
		{
			if(isRunProcess == false)
			{
				m_debugPlay = false;
				
				// 初期化
				Init(++m_actionIndex);
				
				// タップ開始
				m_execute = StartCoroutine(RunProcess());
			}
		}
	}
	
	
	/// <summary>
	/// The index is wrapped with a modulo over the sequence count, e.g. 5 with 3 sequences selects
	/// 2. With no sequences the divisor is 1, so the result is 0. Each non-null step of the chosen
	/// sequence is then initialised.
	/// </summary>
	public void Init(int actionIndex)
	{
		int		max_num	= stepListMax;
		if(max_num <= 0)
		{
			max_num	= 1;
		}
		m_actionIndex	= actionIndex % max_num;

		if(m_actionStepList != null)
		{
			if(m_actionStepList.Length > 0)
			{
				if(m_actionStepList[m_actionIndex].list != null)
				{
					for(int i=0; i<m_actionStepList[m_actionIndex].list.Length; i++)
					{
						if(m_actionStepList[m_actionIndex].list[i] == null)
						{
							continue;
						}
						m_actionStepList[m_actionIndex].list[i].Init();
					}
				}
			}
		}
	}
	
	
	private void OnEnable()
	{
		ShaderController.Instance.SetupShader( gameObject );
	}
	
	



	/// <summary>
	/// A null or empty name restores the layer from Awake. Otherwise the named layer goes on this
	/// object and, through ChangeLayersRecursively, on every descendant.
	/// </summary>
	public void ChangeLayerAll(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			gameObject.layer = m_layerDefault;
			ChangeLayersRecursively(gameObject.transform, m_layerDefault);
		}
		else
		{
			int layerNo = LayerMask.NameToLayer(name);
			gameObject.layer = layerNo;
			ChangeLayersRecursively(gameObject.transform, layerNo);
		}
	}

	/// <summary>
	/// Depth-first walk that sets each child's layer before descending into it; the caller sets the
	/// root itself.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, int layer)
	{
		for (int i=0; i<trans.childCount; i++)
		{
			Transform childTrans = trans.GetChild(i);
			childTrans.gameObject.layer = layer;
			ChangeLayersRecursively(childTrans, layer);
		}
	}
	
	
	
	
	//##########################################################################################################
	//##########################################################################################################
	// クラス関数：動作
	//##########################################################################################################
	//##########################################################################################################
	
	//--------------------------------------------------------------------
	//! @brief 実行終了待ちフラグ
	//--------------------------------------------------------------------
	public bool isRunProcess
	{
		get
		{
			// Only the coroutine reference is checked. RunProcess nulls it after its last frame,
			// and StopRunProcess nulls it when stopping.
			return (m_execute == null) ? false : true;
		}
	}

	//! 実行処理開始
	public void StartRunProcess()
	{
		// ダブり
		StopRunProcess();
		
		// タップ開始
		m_execute = StartCoroutine(RunProcess());
	}

	//! 実行処理終了
	public void StopRunProcess()
	{
		// Stopping all coroutines on this component ends RunProcess wherever it is waiting.
		if(m_execute != null)
		{
			StopAllCoroutines();
			m_execute	= null;
		}

		// 各ステップ、終了処理
		if(m_actionStepList != null)
		{
			if(m_actionStepList.Length > 0)
			{
				if(m_actionStepList[m_actionIndex].list != null)
				{
					for(int i=0; i<m_actionStepList[m_actionIndex].list.Length; i++)
					{
						if(m_actionStepList[m_actionIndex].list[i] == null)
						{
							continue;
						}

						// Steps never initialised are initialised before being told to stop, so
						// each step's StopRunProcess runs on prepared state. StartRunProcess calls
						// this first, so a restart begins again from the first step.
						if( m_actionStepList[m_actionIndex].list[i].IsInit() == false )
						{
							m_actionStepList[m_actionIndex].list[i].Init();
						}

						m_actionStepList[m_actionIndex].list[i].StopRunProcess();
					}
				}
			}
		}
	}
	
	
	//--------------------------------------------------------------------
	//! @brief 実行
	//--------------------------------------------------------------------
	private IEnumerator RunProcess()
	{
		// ステップ毎に進む
		if(m_actionStepList != null)
		{
			if(m_actionStepList.Length > 0)
			{
				if(m_actionStepList[m_actionIndex].list != null)
				{
					for(int i=0; i<m_actionStepList[m_actionIndex].list.Length; i++)
					{
						if(m_actionStepList[m_actionIndex].list[i] == null)
						{
							continue;
						}

						// 初期化処理
						if(m_actionStepList[m_actionIndex].list[i].IsInit() == false)
						{
							m_actionStepList[m_actionIndex].list[i].Init();
						}

						// ステップ開始
						m_actionStepList[m_actionIndex].list[i].StartRunProcess();
						
						// ステップ待ち
						while(m_actionStepList[m_actionIndex].list[i].isRunProcess == true)
						{
							// Polled once per frame until the step reports it has finished.
							yield return null;
						}

						// Steps flagged this way stop SE and voice on part 1 once they finish,
						// before any jump is taken.
						if (m_actionStepList[m_actionIndex].list[i].IsChgStepStopSound )
						{
							// サウンドSE,Voice止めたい
							SoundControl.Instance.Stop( eSoundType.SE, eSoundPart.Part_1 );
							SoundControl.Instance.Stop( eSoundType.VOICE, eSoundPart.Part_1 );
						}

						// Step 強制的に変更
						ActionGameCoreStep step = m_actionStepList[m_actionIndex].list[i].GetRunResult_GotoStep();
						// A jump target is matched by instance ID against the steps of this
						// sequence. A target not found there means the loop just continues with
						// the next step.
						if(step != null)
						{
							// Step 検索
							for(int j=0; j<m_actionStepList[m_actionIndex].list.Length; j++)
							{
								if(m_actionStepList[m_actionIndex].list[j] == null)
								{
									continue;
								}
								// Example: step 4 finishing with a jump to step 1 sets i to 0, and
								// the loop increment then runs step 1 next. This lets a sequence
								// loop back or skip ahead.
								if(step.GetInstanceID() != m_actionStepList[m_actionIndex].list[j].GetInstanceID())
								{
									continue;
								}

								// 変更
								// forループ後、iを加算するので-1にしておく
								i	= j-1;
								break;
							}
						}
					}
				}
			}
		}
		
		// One more frame passes before the reference is cleared, so isRunProcess stays true
		// through the frame in which the last step finished.
		yield return null;
		m_execute	= null;
	}
}
