/*
 * Relays input messages received by this object to another GameObject, passing each message name
 * and its argument through unchanged. Nothing is forwarded while m_fwdObject is unset.
 */
using UnityEngine;

public class UIForwardMessage : MonoBehaviour {
    /// <summary>
    /// Target of every relayed message; SendMessage calls the matching method on each script
    /// attached to that object.
    /// </summary>
    public GameObject m_fwdObject;

    void OnHover(bool isOver) {
        if (m_fwdObject != null) {
            // DontRequireReceiver stops SendMessage from raising an error when the target has no
            // OnHover method.
            m_fwdObject.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnSelect(bool isSelected) {
        if (m_fwdObject != null) {
            m_fwdObject.SendMessage( "OnSelect", isSelected, SendMessageOptions.DontRequireReceiver );
        }
    }

    void OnClick() {
        if (m_fwdObject != null) {
            // OnClick carries no argument, so the overload without a value is used.
            m_fwdObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDoubleClick() {
        if (m_fwdObject != null) {
            m_fwdObject.SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnPress(bool pressed) {
        if (m_fwdObject != null) {
            m_fwdObject.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrag(Vector2 delta) {
        if (m_fwdObject != null) {
            m_fwdObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnScroll(float delta) {
        if (m_fwdObject != null) {
            m_fwdObject.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnPan(Vector2 delta) {
        if (m_fwdObject != null) {
            m_fwdObject.SendMessage("OnPan", delta, SendMessageOptions.DontRequireReceiver);
        }
    }
}
