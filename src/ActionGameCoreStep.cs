/*
 * Runs one step of an action sequence. Init gathers the ActionGameCoreData components under this
 * object. StartRunProcess then launches a coroutine that each frame starts every action whose
 * animTime has been reached and tracks which actions are still running. The step clock advances
 * only while no running action is waiting on spine, tween, sound, touch, multi-touch or message
 * input, and a guide timer runs instead while the clock is held. When the coroutine ends, the
 * caller reads the next step from GetRunResult_GotoStep, which prefers a step reported by an
 * action, then a random pick, then the fixed step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ActionGameCoreStep : MonoBehaviour
{
    [Tooltip("Go to Step")]
    [Space(15)]
    [SerializeField] private ActionGameCoreStep m_gotoStep = null;
    /// <summary>
    /// When this array has entries, GetRunResult_GotoStep picks from it, and m_gotoStep is used
    /// only if the array is null or empty and no action reported a step.
    /// </summary>
    [SerializeField] private ActionGameCoreStep[] m_gotoStepRandom = null;  // Random instead of gotoStep

    [SerializeField, Tooltip("Change Step : Stop Sound")]
    [Space(15)]
    private bool m_chgStepStopSound = false;

    [Space(15)]
    private ActionGameCoreData[] m_actionDataList = null;

    // anim data execution time
    [SerializeField, Tooltip("anime : Time")]
    private float m_stepTimeMax = -1.0f;
    /// <summary>
    /// Step clock in seconds. It advances only on frames where no running action holds the step, so
    /// waiting time does not count against m_stepTimeMax. The negative default of m_stepTimeMax
    /// means the step ends when its actions finish rather than after a fixed time.
    /// </summary>
    private float m_stepTime = 0.0f;
    /// <summary>
    /// -1 means no random target has been chosen yet. It is reset at each run, so the choice is
    /// made once per run and repeated on later calls.
    /// </summary>
    private int m_gotoStepRandomIndex = -1;

    /// <summary>
    /// Counts seconds spent with the step clock held. It is reset only at the start of a run, so it
    /// keeps adding up across separate holds within one run.
    /// </summary>
    private float m_guideTime = 0.0f;
    /// <summary>
    /// Guide object from the last action in Init that has one; GuideOn shows it after a long hold.
    /// </summary>
    private GameObject GuideObj;

    /// <summary>
    /// Holds the running RunProcess coroutine. A non-empty list is what isRunProcess reports and
    /// what stops StartRunProcess from launching a second one.
    /// </summary>
    private List<Coroutine> m_execute = new List<Coroutine>();
    
    // 処理確認
    private bool m_StopGuideTimeFlag = false;
     
    /// <summary>
    /// First non-null next step reported by an action's completion callback during the current run;
    /// it overrides both goto fields.
    /// </summary>
    private ActionGameCoreStep m_resultStep = null;

    // on/off GotoStep
    public void SetGotoStep(ActionGameCoreStep step)
    {
        m_gotoStep = step;
    }

    /***
	 * Property function
	 *
	***/
    // Change Stepで音も示唆する事を許可するかどうかの判断用bool
    public bool IsChgStepStopSound { get { return this.m_chgStepStopSound; } }

    /***
	 * Public function
	 *
	***/
    // initialize
    public void Init()
    {
        // Get animation data in this step.
        this.m_actionDataList = base.gameObject.GetComponentsInChildren<ActionGameCoreData>();
        if (this.m_actionDataList != null)
        {
            for (int i = 0; i < this.m_actionDataList.Length; i++)
            {
                // Each action is initialised before its guide object is read, and every guide
                // found is hidden here.
                this.m_actionDataList[i].Init();
                if (m_actionDataList[i].GetGuideObj != null)
                {
                    GuideObj = m_actionDataList[i].GetGuideObj;
                    GuideObj.SetActive(false);
                }
            }
        }

        // all clear startFlag
        this.ClearAnimDataFlag();
    }
    // is initialized?
    public bool IsInit()
    {
        // True once Init has assigned the list, even if no child actions were found, since
        // GetComponentsInChildren returns an empty array rather than null.
        if (this.m_actionDataList != null)
        {
            return true;
        }
        return false;
    }

    // flag execution processing with Step
    public bool isRunProcess
    {
        get
        {
            return (0 < this.m_execute.Count);
        }
    }
    // execution(coroutine(RunProcess)) processing with Step
    public void StartRunProcess()
    {
        // only one
        if (1 <= this.m_execute.Count)
        {
            return;
        }
        // The coroutine handle is stored so isRunProcess turns true at once; RunProcess clears the
        // list itself when it finishes.
        this.m_execute.Add(StartCoroutine(this.RunProcess()));
    }
    // stop(Stop) processing with Step
    public void StopRunProcess()
    {
        // StopAllCoroutines stops every coroutine on this component, not just RunProcess. Each
        // action is then stopped through its own StopRunProcess. Init must have run first, as the
        // list is used without a null check.
        StopAllCoroutines();
        this.m_execute.Clear();

        for (int i = 0; i < this.m_actionDataList.Length; i++)
        {
            this.m_actionDataList[i].StopRunProcess();
        }
    }
    // a result of process when step processing is stopped
    public ActionGameCoreStep GetRunResult_GotoStep()
    {
        // Order of preference: a step reported by an action, then a random entry, then m_gotoStep,
        // which may be null.
        if (this.m_resultStep != null) return this.m_resultStep;

        if ((this.m_gotoStepRandom != null) && (0 < this.m_gotoStepRandom.Length))
        {
            if ((this.m_gotoStepRandomIndex < 0) || (this.m_gotoStepRandom.Length <= this.m_gotoStepRandomIndex))
            {
                // Random.Range with int bounds excludes the maximum, so with 3 entries the index
                // is 0, 1 or 2. It is stored so repeated calls in one run return the same step.
                this.m_gotoStepRandomIndex = UnityEngine.Random.Range(0, this.m_gotoStepRandom.Length);
            }
            if ((0 <= this.m_gotoStepRandomIndex) && (this.m_gotoStepRandomIndex < this.m_gotoStepRandom.Length))
            {
                return this.m_gotoStepRandom[this.m_gotoStepRandomIndex];
            }
        }

        return this.m_gotoStep;
    }

    /***
	 * Private function
	 *
	***/
    // execution (Coroutine)
    private IEnumerator RunProcess()
    {
        // all clear startFlag
        this.ClearAnimDataFlag();

        // Reset before any action starts so a result from a previous run cannot carry into this
        // one.
        this.m_resultStep = null;

        // random clear
        this.m_gotoStepRandomIndex = -1;

        // time clear
        this.m_stepTime = 0.0f;

        this.m_guideTime = 0.0f;

        for (int i = 0; i < this.m_actionDataList.Length; i++)
        {
            // Per-action timers are zeroed here; during holds they are overwritten with the shared
            // guide time.
            this.m_actionDataList[i].SetAoutSkipTime = 0.0f;

            this.m_actionDataList[i].timer = 0.0f;
        }

        // time loop
        bool endFlag = false;
        m_StopGuideTimeFlag = false;

        // With m_stepTimeMax of 0 or more the loop ends purely on time, even if actions still run;
        // for example, 2.0 ends once about 2 s of unheld frames have passed. With a negative value
        // it ends on the first pass where endFlag stays true.
        while ((this.m_stepTime < this.m_stepTimeMax) || ((this.m_stepTimeMax < 0.0f) && (endFlag == false)))
        {
            bool stopTimeFlag = false;

            // Returns actions whose animTime has been reached and that are neither running nor
            // already started. A negative animTime is never selected, so such actions are not
            // launched by this step.
            int[] index = this.GetAnimDataIndex(this.m_stepTime, true/*checkFlag*/, true/*runFlag*/);
            if ((index != null) && (0 < index.Length))
            {
                for (int i = 0; i < index.Length; i++)
                {
                    this.m_actionDataList[index[i]].StartRunProcess(
                        (ActionGameCoreData agcd) =>
                        {
                            // Only the first non-null result is kept; a callback returning null
                            // leaves the slot open for a later action.
                            if (this.m_resultStep == null)
                            {
                                this.m_resultStep = agcd.GetRunResult_GotoStep();
                            }
                        }
                    );
                }
            }

            // startFlag (animTime in all AnimationData) == true? 
            endFlag = true;
            if ((this.m_actionDataList != null) && (0 < this.m_actionDataList.Length))
            {
                // cnt starts at the action count and drops for each action still to start or
                // still running; any remaining count below the length means the step is not over.
                // An action with a negative time never starts, so it does not hold the step.
                int cnt = this.m_actionDataList.Length;
                for (int i = 0; i < this.m_actionDataList.Length; i++)
                {
                    if (this.m_actionDataList[i].startFlag == false)
                    {
                        if (0.0f <= this.m_actionDataList[i].animTime) cnt--;
                        continue;
                    }
                    if (this.m_actionDataList[i].isRunProcess == false)
                    {
                        continue;
                    }
                    cnt--;

                    // Any running action with an enabled part that waits holds the step clock for
                    // the next frame.
                    if ((this.m_actionDataList[i].spineEnabled) && (this.m_actionDataList[i].spineWaitFlag))
                    {
                        stopTimeFlag = true;
                    }
                    if ((this.m_actionDataList[i].tweenEnabled) && (this.m_actionDataList[i].tweenWaitFlag))
                    {
                        stopTimeFlag = true;
                    }
                    if ((this.m_actionDataList[i].sndEnabled) && (this.m_actionDataList[i].sndWaitFlag))
                    {
                        stopTimeFlag = true;
                    }
                    if ((this.m_actionDataList[i].touchEnabled) && (this.m_actionDataList[i].touchWaitFlag))
                    {
                        stopTimeFlag = true;
                    }
                    if ((this.m_actionDataList[i].multiTouchEnabled) && (this.m_actionDataList[i].multiTouchWaitFlag))
                    {
                        stopTimeFlag = true;
                    }
                    if ((this.m_actionDataList[i].sendMsgEnabled) && (this.m_actionDataList[i].sendMsgWaitFlag))
                    {
                        stopTimeFlag = true;
                    }
                }
                if (cnt < this.m_actionDataList.Length)
                {
                    endFlag = false;
                }
            }
            // next frame
            yield return null;

            // stopTimeFlag was computed before the yield, so the decision applies to the frame
            // just elapsed, using its deltaTime. On unheld frames the guide is hidden.
            if (!stopTimeFlag)
            {
                // time += timeDelta
                this.m_stepTime += Time.deltaTime;

                // Guide On
                GuideOn(GuideObj, m_guideTime, false, 0.0f);
            }

            else 
            {
                // Stop Timer
                if (!m_StopGuideTimeFlag)
                {
                    // m_StopGuideTimeFlag is set only by SkipStep; once it is set, the guide time
                    // stops growing.
                    m_guideTime += Time.deltaTime;
                }

                for (int i = 0; i < this.m_actionDataList.Length; i++)
                {
                    // Every action's timer is given the shared guide time, and GuideOn is called
                    // with each action's own limit. The guide turns on if the time exceeds any
                    // action's limit plus 3 s, and it is not turned off in this branch.
                    this.m_actionDataList[i].timer = m_guideTime;
                    // Guide On
                    GuideOn(GuideObj, m_guideTime, true, this.m_actionDataList[i].GetGuideMaxTime);
                }
            }
        }

        // next frame
        yield return null;

        // clear coroutine(Coroutine) list
        this.m_execute.Clear();
        yield break;
    }

    // Get index of ActionData that does not have startFlag, 
    // or is "Enabled" and in run out time of step.
    private int[] GetAnimDataIndex(float time, bool checkFlag, bool runFlag)
    {
        // Negative times are treated as 0, so actions at animTime 0 are still found.
        if (time < 0.0f) { time = 0.0f; }

        List<int> index = new List<int>();
        if (this.m_actionDataList == null)
        {
            return index.ToArray();
        }
        if (this.m_actionDataList.Length <= 0)
        {
            return index.ToArray();
        }

        for (int i = 0; i < this.m_actionDataList.Length; i++)
        {
            // 0 <= animTime <= time
            if ((0.0f <= this.m_actionDataList[i].animTime) && (this.m_actionDataList[i].animTime <= time))
            {
                // Example: with animTimes {0, 0.5, -1}, time 0.3 and both flags true, the result
                // is {0} if action 0 has not started and is not running; action 1 waits until time
                // reaches 0.5.
                if ((runFlag == true) && (this.m_actionDataList[i].isRunProcess == true))
                {
                    continue;
                }

                if ((checkFlag == false) ||
                    ((checkFlag == true) && (this.m_actionDataList[i].startFlag == false)))
                {
                    index.Add(i);
                }
            }
        }

        return index.ToArray();
    }

    // clear animFlag of all animationData
    private void ClearAnimDataFlag()
    {
        if (this.m_actionDataList == null)
            return;
        for (int i = 0; i < this.m_actionDataList.Length; i++)
        {
            this.m_actionDataList[i].ClearFlag();
        }
    }

    // GuideOn
    private void GuideOn(GameObject Obj, float sec, bool flg, float MaxTime)
    {
        if (Obj == null) { return; }

        // Shows the guide when held time exceeds MaxTime by more than 3 s; for example, MaxTime 5
        // shows it after 8 s. With flg false it hides the guide, and otherwise it leaves the guide
        // as it is.
        if (sec > MaxTime + 3.0f && Obj != null && flg != false)
        {            
            Obj.SetActive(true);
        }
       
        else if (!flg)
        {
            Obj.SetActive(false);
        }
       
    }
    
    //スキップ用
    private void SkipStep(bool SkipFlag, float WaitTime, float MaxTime)
    {
        if (!SkipFlag) { return; }

        if (WaitTime > MaxTime && !m_StopGuideTimeFlag)
        {
            m_StopGuideTimeFlag = true;
            m_execute.Clear();
        }
    }
}
