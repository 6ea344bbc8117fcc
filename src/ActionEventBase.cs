/*
 * Runs an event coroutine for one game step and keeps isEvent true while a subclass's UpdateEvent
 * runs. It also holds a serializable wrapper around an array of steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ActionEventBase : MonoBehaviour, IActionEventHandler
{
    private bool m_isEvent = false;
    private bool m_isWaitEnd = false;

    public bool isEvent { get { return m_isEvent; } }
    public bool isWaitEnd { get { return m_isWaitEnd; } }

    public IEnumerator OnExecEvent(ActionGameCoreStep agcStep) {
        m_isEvent = true;
        yield return StartCoroutine(UpdateEvent(agcStep));

        m_isEvent = false;
    }

    /// <summary>
    /// By default this waits one frame. Subclasses override it with the event body.
    /// </summary>
    protected virtual IEnumerator UpdateEvent(ActionGameCoreStep agcStep) {
        yield return null;
    }
}


/* ------------------------------ */
/*        Data Class List         */
/* ------------------------------ */
[System.Serializable]
public class ActionGameCoreStepList {
    public ActionGameCoreStep[] list;

    public ActionGameCoreStepList(ActionGameCoreStep[] list) {
        this.list = list;
    }
}
