/*
 * Coroutine that animates a switch between two game roots. Each root is moved to its own camera's
 * layer and to x 0, then over 0.4 s the first camera's viewport and the old root slide right while
 * the second camera keeps showing the new root. Afterwards both cameras are turned off and the new
 * root gets an empty layer name and x 0 again. isChange is true for the whole run so callers can
 * poll it, and the caller must start the coroutine itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class EffectChangeGame : MonoBehaviour
{
    // ゲーム切り替えエフェクト
    // Layerとゲームの再配置を行います

    [SerializeField]
    private Camera m_cam1;
    [SerializeField]
    private string m_layerCam1;

    [SerializeField]
    private Camera m_cam2;
    [SerializeField]
    private string m_layerCam2;

    private bool m_isChange;

    /****** プロパティ ******/
    // ゲーム切り替え処理中か
    public bool isChange { get { return this.m_isChange; } }

    /****** コルーチン ******/
    public IEnumerator ChangeGame(ActionGameCore oldAgc, ActionGameCore newAgc)
    {
        this.m_isChange = true;

        // Converts the screen width to units of a 720-high screen and halves it. For example,
        // 1920x1080 gives a scale of 720/1080 ≈ 0.667, a width of 1280 and a slide distance of
        // 640.
        float sws = 720.0f / Screen.height;
        float sww = Screen.width*sws;
        float sww2 = sww * 0.5f;

        // Layerの対象としてContentを有効化します
        this.m_cam1.gameObject.SetActive(true);
        // 旧オブジェクト情報
        oldAgc.ChangeLayerAll(this.m_layerCam1);
        Rect oldRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        this.m_cam1.rect = oldRect;
        Vector3 oldPos = new Vector3(0.0f, oldAgc.transform.localPosition.y, oldAgc.transform.localPosition.z);
        oldAgc.transform.localPosition = oldPos;

        this.m_cam2.gameObject.SetActive(true);
        newAgc.ChangeLayerAll(this.m_layerCam2);
        Rect newRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        this.m_cam2.rect = newRect;
        Vector3 newPos = new Vector3(0.0f, newAgc.transform.localPosition.y, newAgc.transform.localPosition.z);
        newAgc.transform.localPosition = newPos;

        yield return null;

        // time grows after each yield, so the last frame drawn has t just under 1; the old root
        // never quite reaches sww2 before the cameras are switched off.
        for (float time=0.0f, timeMax=0.4f; time<timeMax; time += Time.deltaTime)
        {
            float t = Mathf.Clamp01(time / timeMax);
            // 旧オブジェクトをスライドアウト
            oldRect.x = Mathf.Lerp(0.0f, 1.0f, t); this.m_cam1.rect = oldRect;
            oldPos.x = Mathf.Lerp(0.0f, sww2, t); oldAgc.transform.localPosition = oldPos;

            yield return null;
        }

        // 終了処理

        this.m_cam1.gameObject.SetActive(false);
        this.m_cam2.gameObject.SetActive(false);

        newAgc.ChangeLayerAll(String.Empty);
        this.m_cam2.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        newAgc.transform.localPosition = new Vector3(0.0f, newAgc.transform.localPosition.y, newAgc.transform.localPosition.z);
        yield return null;

        this.m_isChange = false;
    }
}
