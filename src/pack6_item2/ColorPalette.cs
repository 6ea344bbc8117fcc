/*
 * Handles a color palette of buttons matched by index to m_colorList. Init hooks each button's
 * UIButtonMessage so that a press calls OnButton on this object, and leaves the palette inactive
 * with no color chosen. While active, OnButton stores the pressed index as the chosen color,
 * disables that button and re-enables the others, playing a sound only on a real change.
 * GetPaletteColor returns the chosen color or transparent, and SetButtonColl switches button
 * colliders. EnablePalette must be called before presses have any effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace pack6_item2
{
    //-----------------------------------------------------------
    // カラーパレット
    //-----------------------------------------------------------
    public class ColorPalette : MonoBehaviour
    {
        /// <summary>
        /// Matched by index to m_buttonList: pressing button k chooses color k.
        /// </summary>
        [SerializeField]
        private Color[]     m_colorList = null;     //!< 色リスト
        [SerializeField]
        private UIButton[]  m_buttonList = null;    //!< タッチ色リスト

        /// <summary>
        /// Collider of each button, matched by index, filled in Init and used by SetButtonColl.
        /// </summary>
        private Collider2D[]m_btnColl = null;       //!< Collider用
        /// <summary>
        /// Off until EnablePalette; while off, presses are ignored.
        /// </summary>
        private bool        m_isActive = false;     //!< 有効フラグ
        private bool        m_initFlag = false;     //!< 初期化済み

        [Header("Sound:Chg Color")][Space(7)]
        [SerializeField]
        [Tooltip("Sound : Sound Type(eSoundType)")]
        private eSoundType  m_sndType = eSoundType.NUMMAX;  //!< 効果音:Type
        [SerializeField]
        [Tooltip("Sound : Sound Part(eSoundPart)")]
        private eSoundPart  m_sndPart = eSoundPart.Part_Invalid;    //!< 効果音:Part
        [SerializeField]
        [Tooltip("Sound : Sound ID(eSoundID)")]
        private eSoundID    m_sndID = eSoundID.ID_Invalid;          //!< 効果音:ID

        /// <summary>
        /// -1 means no choice; any index outside m_colorList also gives transparent.
        /// </summary>
        private int         m_colorIndex = -1;  //!< 選択色(ブラシ用)
        /// <summary>
        /// Returned when no valid color is chosen.
        /// </summary>
        private Color       m_colorTransparent = new Color(0.0f, 0.0f, 0.0f, 0.0f); //!< 透明色

        public void EnablePalette()
        {
            m_isActive = true;
        }
        public void DisablePalette()
        {
            m_isActive = false;
        }

        void Start()
        {
            // Start and InitPalette share Init, and the flag keeps the setup to one run.
            Init();
        }

        public void InitPalette()
        {
            // Clearing the flag makes Init run again, which also clears the choice and turns the
            // palette off.
            m_initFlag = false;
            Init();
        }
        private void Init()
        {
            if (m_initFlag) { return; }
            m_initFlag = true;

            // Reset on every init, so EnablePalette is needed again afterwards.
            m_colorIndex = -1;
            m_isActive = false;
            // Entries for null buttons stay null in both arrays.
            UIButtonMessage[] tpb = new UIButtonMessage[m_buttonList.Length];
            m_btnColl = new Collider2D[m_buttonList.Length];
            for (int i = 0; i < m_buttonList.Length; ++i) {
                tpb[i] = null;
                if (m_buttonList[i] == null) { continue; }
                m_btnColl[i] = m_buttonList[i].GetComponent<Collider2D>();
                tpb[i] = m_buttonList[i].GetComponent<UIButtonMessage>();
                if (tpb[i] == null) {
                    // Adds the message component when the button lacks one, so every button can
                    // report presses.
                    tpb[i] = m_buttonList[i].gameObject.AddComponent<UIButtonMessage>();
                }
                m_buttonList[i].isEnabled = true;
                tpb[i].target = this.gameObject;
                // The message calls OnButton by name on this object when the button is pressed.
                tpb[i].functionName = "OnButton";
                tpb[i].trigger = UIButtonMessage.Trigger.OnPress;
            }
        }
        // 色取得
        public Color GetPaletteColor()
        {
            // Falls back to transparent when no color is chosen or the index does not fit the
            // color list.
            if (m_colorList != null && 0 <= m_colorIndex && m_colorIndex < m_colorList.Length) {
                return m_colorList[m_colorIndex];
            }
            return m_colorTransparent;
        }
        // ボタンのコライダー有効切り替え
        public void SetButtonColl(bool allOnFlag)
        {
            // True turns on all colliders; false turns off only the collider of the chosen color,
            // so it cannot be pressed again.
            if (allOnFlag) {
                for (int i = 0; i < m_btnColl.Length; ++i) {
                    if (m_btnColl[i] == null) { continue; }
                    m_btnColl[i].enabled = true;
                }
            } else {
                for (int i = 0; i < m_btnColl.Length; ++i) {
                    if (m_btnColl[i] == null) { continue; }
                    if (m_colorIndex == i) {
                        m_btnColl[i].enabled = false;
                    } else {
                        m_btnColl[i].enabled = true;
                    }
                }
            }
        }

        //------------------------------------------------------------
        // ボタン処理
        //------------------------------------------------------------
        IEnumerator OnButton(GameObject trg)
        {
            // While inactive a press changes nothing but still finishes the coroutine.
            if (m_isActive) {
                for (int i = 0; i < m_buttonList.Length; ++i) {
                    if (m_buttonList[i] == null) { continue; }
                    // GameObject instance IDs match the pressed object to its button.
                    if (m_buttonList[i].gameObject.GetInstanceID() != trg.GetInstanceID()) {
                        m_buttonList[i].isEnabled = true;
                    } else {
                        int oldColorIndex = m_colorIndex;
                        bool oldEnabled = m_buttonList[i].isEnabled;
                        // The pressed button is disabled to mark it as chosen, while every other
                        // button is turned back on.
                        m_colorIndex = i;
                        m_buttonList[i].isEnabled = false;
                        // 別の色に切り替わった場合のみ
                        if (oldColorIndex != m_colorIndex
                         && oldEnabled != m_buttonList[i].isEnabled) {
                            // The sound plays only when the index changed and the button was
                            // enabled before, so pressing the chosen color again is silent.
                            if (m_sndType != eSoundType.NUMMAX) {
                                if (m_sndType == eSoundType.SE) {
                                    if (!SoundControl.Instance.IsPlay_SoundID(m_sndType,
                                                                              m_sndPart,
                                                                              m_sndID)) {
                                        SoundControl.Instance.Play(m_sndType,
                                                                   m_sndPart,
                                                                   m_sndID);
                                    }
                                } else {
                                    SoundControl.Instance.Play(m_sndType,
                                                               m_sndPart,
                                                               m_sndID);
                                }
                            }
                        }
                    }
                }
            }
            // Ends the coroutine after a single frame.
            yield return null;
        }
    }
    //-----------------------------------------------------------
}
