using UnityEngine;

[RequireComponent(typeof(UITexture))]
[AddComponentMenu("NGUI/UI/Texture Animation Float")]
public class UITextureAnimationF : MonoBehaviour
{
    [SerializeField] protected Texture[] mPrefix;
    [SerializeField] protected float mFPS = 30f;
    [SerializeField] protected bool mLoop = true;
    [SerializeField] protected bool mSnap = true;

    protected UITexture mSprite;
    protected float mDelta = 0f;
    protected int mIndex = 0;
    protected bool mActive = true;

    /// <summary>
    /// Size of the animation, in frames.
    /// </summary>

    public int frames { get { return mPrefix.Length; } }

    /// <summary>
    /// Animation framerate, in frames per second.
    /// </summary>

    public float framesPerSecond { get { return mFPS; } set { mFPS = value; } }

    /// <summary>
    /// Whether the animation will loop or not.
    /// </summary>

    public bool loop { get { return mLoop; } set { mLoop = value; } }

    /// <summary>
    /// Is the animation currently playing?
    /// </summary>

    public bool isPlaying { get { return mActive; } }

    /// <summary>
    /// Automatic setup.
    /// </summary>

    protected virtual void Start() { RebuildSpriteList(); }

    protected virtual void Update()
    {
        // Needs at least two frames and a positive rate; this also keeps 1/mFPS from dividing by
        // zero.
        if (mActive && mPrefix.Length > 1 && Application.isPlaying && mFPS > 0f)
        {
            // Clamping to one second stops a long stall from replaying many frames at once.
            mDelta += Mathf.Min(1f, RealTime.deltaTime);
            float rate = 1f / mFPS;

            // Steps several frames in one call when the time gathered spans more than one period,
            // e.g. 0.1 s at 30 fps gives 3 frames.
            while (rate < mDelta)
            {
                mDelta = (rate > 0f) ? mDelta - rate : 0f;

                // After the last frame the index wraps to 0; without looping, playback stops there
                // and the first frame is not shown.
                if (++mIndex >= mPrefix.Length)
                {
                    mIndex = 0;
                    mActive = mLoop;
                }

                if (mActive)
                {
                    mSprite.mainTexture = mPrefix[mIndex];

                    if (mSnap)
                    {
                        // With mSnap set, each frame resizes the widget to the texture's native
                        // size.
                        mSprite.MakePixelPerfect();
                    }
                }
            }
        }
    }

    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UITexture>();
    }

    /// <summary>
    /// Begin playing the animation, if it's not already playing.
    /// </summary>

    public void Play() { mActive = true; }

    /// <summary>
    /// Pause the animation.
    /// </summary>

    public void Pause() { mActive = false; }

    /// <summary>
    /// Reset the animation to the beginning.
    /// </summary>

    public void ResetToBeginning()
    {
        // Shows the first frame straight away rather than waiting for the next render tick.
        mActive = true;
        mIndex = 0;

        if (mSprite != null && mPrefix.Length > 0)
        {
            mSprite.mainTexture = mPrefix[mIndex];

            if (mSnap)
            {
                mSprite.MakePixelPerfect();
            }
        }
    }
}
