/*
 * Swaps one node of the story step list for a randomly chosen step and shows or hides objects tied
 * to that choice. In Start, if m_changeListIndex is zero or more, one index is drawn from
 * m_randomList and passed with that list index to ChgStepListNode on the ActionGameCore of the
 * same object. The same drawn index then picks one GameObjectList from each of the enable and
 * disable arrays, whose objects are activated or deactivated. The three arrays are matched by
 * index, and the draw is made once, in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pack6_item1
{
    //------------------------------------------------------------
    // ランダムでStepを切り替える
    //------------------------------------------------------------
    [RequireComponent(typeof(ActionGameCore))]
    public class RandomChangeActionStep : MonoBehaviour
    {
        /// <summary>
        /// Candidate steps; with a non-negative m_changeListIndex at least one entry is needed,
        /// because an empty array still yields index 0 from Random.Range.
        /// </summary>
        [SerializeField]
        private ActionGameCoreStep[] m_randomList;  //!< ランダムにするステップ

        /// <summary>
        /// Matched by index to m_randomList: entry k lists the objects activated when step k is
        /// drawn.
        /// </summary>
        [SerializeField][Space(15)]
        private GameObjectList[]     m_goEnableList;    //!< 表示・非表示
        /// <summary>
        /// Matched by index to m_randomList: entry k lists the objects deactivated when step k is
        /// drawn.
        /// </summary>
        [SerializeField]
        private GameObjectList[]     m_goDisableList;   //!< 表示・非表示

        /// <summary>
        /// The default of -1 turns the whole component off; any value of zero or more is handed to
        /// ChgStepListNode as the index of the node to replace.
        /// </summary>
        [SerializeField]
        private int             m_changeListIndex = -1; //!< ストーリー変更するStepリストのInde

        /// <summary>
        /// Runs once when the component starts, so the drawn step stays in place afterwards.
        /// </summary>
        void Start()
        {
            if (m_changeListIndex >= 0) {
                //------------------------------------------------------------
                // ランダム選択(実体は最初に選択した形で固定)
                //------------------------------------------------------------
                int randomIndex = Random.Range(0, m_randomList.Length);
                // Random.Range with int arguments excludes the maximum, so a list of 3 gives 0, 1
                // or 2 with equal chance; RequireComponent makes this lookup find the core.
                ActionGameCore core = GetComponent<ActionGameCore>();
                // 最初に抽選した物でストーリー更新
                core.ChgStepListNode(m_changeListIndex, m_randomList[randomIndex]);

                //------------------------------------------------------------
                // オブジェクトの表示・非表示も変更
                //------------------------------------------------------------
                // 表示
                if (m_goEnableList != null
                 && 0 <= randomIndex && randomIndex < m_goEnableList.Length) {
                    // The bounds check above lets this array be shorter than m_randomList: with 3
                    // steps and 2 entries, drawing index 2 changes nothing here.
                    int objCnt = 0;
                    // A null inner list counts as zero objects.
                    if (m_goEnableList[randomIndex].List != null) {
                        objCnt = m_goEnableList[randomIndex].List.Length;
                    }
                    for (int i = 0; i < objCnt; ++i) {
                        // Empty slots in the inspector list are skipped instead of failing.
                        if (m_goEnableList[randomIndex].List[i] == null) { continue; }
                        m_goEnableList[randomIndex].List[i].SetActive(true);
                    }
                }
                // 非表示
                if (m_goDisableList != null
                 && 0 <= randomIndex && randomIndex < m_goDisableList.Length) {
                    // Same bounds rule as the enable list: a missing or short array simply skips
                    // the change.
                    int objCnt = 0;
                    if (m_goDisableList[randomIndex].List != null) {
                        objCnt = m_goDisableList[randomIndex].List.Length;
                    }
                    // Deactivation runs after activation, so an object placed in both lists for
                    // the same index ends up hidden.
                    for (int i = 0; i < objCnt; ++i) {
                        if (m_goDisableList[randomIndex].List[i] == null) { continue; }
                        m_goDisableList[randomIndex].List[i].SetActive(false);
                    }
                }
            }
        }
    }
    //------------------------------------------------------------
}
