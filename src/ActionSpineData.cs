/*
 * Configures and plays one Spine animation on track 0 of a given SkeletonAnimation and records
 * when it ends. An instance with m_linkData set plays nothing itself. Instead it forwards name
 * changes to the linked instance and reports that instance's end state, so several entries can
 * share one playback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine;

[Serializable]
public class ActionSpineData : MonoBehaviour
{
    [SerializeField, Tooltip("Play Spine : anime name")]
    private string animName = String.Empty;
    [SerializeField, Tooltip("Play Spine : anim speed")]
    private float animTime = 1.0f;
    [SerializeField, Tooltip("Play Spine : clear tracks")]
    private bool clearTrackFlag = false;
    [SerializeField, Tooltip("Play Spine : loop flag")]
    private bool loop = false;
    [SerializeField, Tooltip("Play Spine : add or set anime")]
    [Space(15)]
    private bool addAnimFlag = false;
    [SerializeField, Tooltip("Play Spine : delay time(add anime)")]
    private float delay = 0.0f;

    [Space(15)]
    [SerializeField] private ActionSpineData m_linkData = null;
    /// <summary>
    /// Set by EndSpine and cleared by SetupSpine; a linked instance reads the link's flag instead.
    /// </summary>
    private bool m_endAnim = false;


    /***
	 * Property function
	 *
	***/
    // check anim is ended
    public bool isEndAnim
    {
        get
        {
            if (this.m_linkData != null)
            {
                return this.m_linkData.isEndAnim;
            }
            return this.m_endAnim;
        }
    }

    /****
     *  External Call
     * 
    ****/
    public void SetAnimName(string name)
    {
        this.animName = name;
        if (this.m_linkData != null)
        {
            this.m_linkData.SetAnimName(name);
        }
    }

    /***
	 * Public function
	 *
	***/
    // Play Spine Anim
    public void SetupSpine(SkeletonAnimation sa)
    {
        this.m_endAnim = false;

        if (this.m_linkData != null)
        {
            return;
        }

        // animTime is used as the playback speed, not as a duration.
        sa.timeScale = this.animTime;
        if (this.clearTrackFlag)
        {
            sa.state.ClearTracks();
            sa.Reset();
        }

        TrackEntry te;
        // SetAnimation replaces whatever plays on track 0, while AddAnimation queues after it with
        // the given delay.
        if (this.addAnimFlag == false)
            te = sa.state.SetAnimation(0, this.animName, this.loop);
        else
            te = sa.state.AddAnimation(0, this.animName, this.loop, this.delay);
        te.End += this.EndSpine;
    }
    // Called when the spine anime has ended
    public void EndSpine(Spine.AnimationState state, int trackIndex)
    {
        this.m_endAnim = true;

        if (this.m_linkData != null)
        {
            // The linked instance's flag is set directly, so its isEndAnim becomes true even
            // though it did not play this animation.
            this.m_linkData.m_endAnim = true;
        }
    }
}
