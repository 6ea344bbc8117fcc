/*
 * Runs a coloring picture in which each tap paints one whole part. Init clones m_texOriginal into
 * m_texture, makes every pixel outside m_texFrameRect transparent and records which parts exist.
 * StartNurie runs ExecPaint, which loops one frame at a time: UpdatePaint maps a new touch to
 * texture pixels, finds the first part texture opaque at that point and clears alpha in m_texture
 * wherever that part is opaque. Each frame the loop also drives the idle guide, the tint flashing
 * and, after a change, the painted rate. The loop ends at COMPLETE_PAINT_RATE or on a multi-touch
 * break, then messages the calling object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace pack6_item1
{
    //------------------------------------------------------------
    // contral Nurie
    //------------------------------------------------------------
    public class Nurie : MonoBehaviour
    {
        /// <summary>
        /// Size of the grid used to snap the touch point: the point moves to the center of its
        /// 128-pixel cell, e.g. x 300 gives (int)(300/128)=2, then 2*128+64=320.
        /// </summary>
        private const float TOUCH_SECTION_SIZE  = 128.0f;   //!< タッチ感知半径
        /// <summary>
        /// A part pixel counts as part of the shape when its alpha is at least this value; the same
        /// test picks which target pixels get cleared.
        /// </summary>
        private const float PARTS_ALPHA_THRESHOLD = 0.01f;  //!< パーツ判定閾値

        [SerializeField]
        private Camera      m_cam = null;           //!< 2D canvas tex camera
        [SerializeField]
        private UITexture   m_uiTex = null;         //!< 塗る対象の絵

        /// <summary>
        /// When null every touch may paint; when set, a touch paints only if a 2D raycast from the
        /// camera hits this collider first.
        /// </summary>
        [SerializeField]
        private Collider2D  m_collPaintScreen = null;   //!< 塗り可判定(droid-toy用

        [SerializeField][Space(15)]
        private Texture2D       m_texOriginal = null;   //!< オリジナル画像
        /// <summary>
        /// Only the width and height of this texture are used, to size the areas that UpdatePaint
        /// checks against the target bounds.
        /// </summary>
        [SerializeField]
        private Texture2D       m_texMask = null;       //!< タッチ範囲マスク
        /// <summary>
        /// Each part is read with GetPixels(0) and indexed like m_texture, so it must have the same
        /// width and height; null entries count as already painted.
        /// </summary>
        [SerializeField]
        private List<Texture2D> m_texParts = null;      //!< 各パーツ((リスト)
        /// <summary>
        /// Pixel rectangle of the original kept by Init; x and y are truncated to int, and the far
        /// edges are exclusive.
        /// </summary>
        [SerializeField]
        private Rect            m_texFrameRect;         //!< 線画フレーム

        /// <summary>
        /// Matched by index to m_texParts; true once the part has been painted or when it has no
        /// texture.
        /// </summary>
        private bool[]      m_flagPartsComp;        //!< 部品塗り済みフラグ

        [SerializeField][Space(15)]
        private InOutButtonWindow m_iobtnWindow = null; //!< IO button-window

        [SerializeField][Space(7)]
        [Header("Guide:Paint")]
        private GameObject  m_guideObj = null;      //!< guide obj
        /// <summary>
        /// Seconds the guide timer must reach before the guide appears.
        /// </summary>
        [SerializeField]
        private float       m_guideTimeMax = 0.0f;  //!< guide表示までの待機時間

        /// <summary>
        /// Runs up while the player is not touching and is reset by any touch or while the in/out
        /// window is not out.
        /// </summary>
        private float       m_guideTime = 0.0f;     //!< guide表示までの待機カウント
        /// <summary>
        /// Filled on the first guide display and reused for later restarts.
        /// </summary>
        private UITweener[] m_guideTwn = null;      //!< guide tween

        // 止まった部分を点滅
        [SerializeField][Space(7)]
        [Header("Guide:Flashing Rest")]
        [Tooltip("Flashing Rest Num")]
        private int m_flashrestPartsNum = -1;   //!< 有効画数
        /// <summary>
        /// Tint the flashing fades to; it is applied to the whole UITexture color, not to single
        /// parts.
        /// </summary>
        [SerializeField]
        [Tooltip("Flash Color")]
        private Color m_flashrestColor = Color.white;   //!< 点滅色
        /// <summary>
        /// Delay before the first flash cycle; the timer is held at this value afterwards, so later
        /// cycles start at once.
        /// </summary>
        [Tooltip("Start wait Time(max)")]
        [SerializeField]
        private float m_flashrestStartTimeMax = 0.0f;   //!< 開始待機:time(max)
        /// <summary>
        /// Duration of the fade from white to the flash color; zero jumps straight to the color.
        /// </summary>
        [SerializeField]
        [Tooltip("Step1 Time(max)")]
        private float m_flashrestStep1TimeMax = 0.5f;   //!< step1:time(max)
        /// <summary>
        /// How long the flash color is held before fading back.
        /// </summary>
        [SerializeField]
        [Tooltip("Step2 Time(max)")]
        private float m_flashrestStep2TimeMax = 0.0f;   //!< step2:time(max)
        /// <summary>
        /// Duration of the fade from the flash color back to white; zero jumps straight to white.
        /// </summary>
        [SerializeField]
        [Tooltip("Step3 Time(max)")]
        private float m_flashrestStep3TimeMax = 0.5f;   //!< step3:time(max)
        /// <summary>
        /// How long white is held before the cycle starts over.
        /// </summary>
        [SerializeField]
        [Tooltip("Step4 Time(max)")]
        private float m_flashrestStep4TimeMax = 0.0f;   //!< step4:time(max)
        /// <summary>
        /// When set, flashing is still allowed above the remaining-part limit, but only while the
        /// guide and its first tween are active.
        /// </summary>
        [SerializeField]
        [Tooltip("Sync Guide")]
        private bool m_flashrestSyncGuide = false;       //!< guideに合わせる

        /// <summary>
        /// Phase of the flash cycle: 0 fade in, 1 hold color, 2 fade out, 3 hold white.
        /// </summary>
        private int m_flashrestStep = 0;    //!< 点滅ステップ
        /// <summary>
        /// Time spent in the current flash phase.
        /// </summary>
        private float m_flashrestTime = 0.0f;   //!< 点滅時間
        /// <summary>
        /// Time counted toward m_flashrestStartTimeMax.
        /// </summary>
        private float m_flashrestStartTime = 0.0f;  //!< 点滅開始までの遅延時間

        /// <summary>
        /// The paint loop ends once the painted rate reaches this value; 0.9998 allows mean
        /// remaining alpha up to 0.0002.
        /// </summary>
        [SerializeField]
        private float COMPLETE_PAINT_RATE = 0.9998f;    //!< 塗り終われる基準割合

        /// <summary>
        /// NUMMAX turns the paint sound off; an SE is not restarted while the same ID is still
        /// playing.
        /// </summary>
        [SerializeField][Header("Sound:Paint")][Space(7)]
        [Tooltip("Sound : Sound Type(eSoundType)")]
        private eSoundType  m_sndType = eSoundType.NUMMAX;         //!< 効果音:Type
        [SerializeField]
        [Tooltip("Sound : Sound Part(eSoundPart)")]
        private eSoundPart  m_sndPart = eSoundPart.Part_Invalid;    //!< 効果音:Part
        [SerializeField]
        [Tooltip("Sound : Sound ID(eSoundID)")]
        private eSoundID    m_sndID = eSoundID.ID_Invalid;          //!< 効果音:ID

        /// <summary>
        /// Sound played when the guide becomes visible, with the same NUMMAX and SE rules as the
        /// paint sound.
        /// </summary>
        [SerializeField]
        [Tooltip("Sound : Sound Type(eSoundType)")]
        [Header("Sound:Guide")][Space(7)]
        private eSoundType  m_guideSndType = eSoundType.NUMMAX;         //!< 効果音:Type
        [SerializeField]
        [Tooltip("Sound : Sound Part(eSoundPart)")]
        private eSoundPart  m_guideSndPart = eSoundPart.Part_Invalid;   //!< 効果音:Part
        [SerializeField]
        [Tooltip("Sound : Sound ID(eSoundID)")]
        private eSoundID    m_guideSndID = eSoundID.ID_Invalid;         //!< 効果音:ID

        /// <summary>
        /// Sound played when a multi-touch break leads to a jump, with the same NUMMAX and SE
        /// rules.
        /// </summary>
        [SerializeField]
        [Tooltip("Sound : Sound Type(eSoundType)")]
        [Header("Sound:MultiTouch")][Space(7)]
        private eSoundType  m_multiTouchSndType = eSoundType.NUMMAX;        //!< 効果音:Type
        [SerializeField]
        [Tooltip("Sound : Sound Part(eSoundPart)")]
        private eSoundPart  m_multiTouchSndPart = eSoundPart.Part_Invalid;  //!< 効果音:Part
        [SerializeField]
        [Tooltip("Sound : Sound ID(eSoundID)")]
        private eSoundID    m_multiTouchSndID = eSoundID.ID_Invalid;        //!< 効果音:ID

        /// <summary>
        /// Runtime clone that gets its alpha cleared; the m_texOriginal asset is only read.
        /// </summary>
        private Texture2D   m_texture = null;   //!< 塗る絵(ピクセル弄ってやる用)

        /// <summary>
        /// Texture coordinates of the bottom-left and top-right screen corners, worked out once in
        /// Init; they bound the block scored by CalcPaintedRate.
        /// </summary>
        private Vector2[]   m_screenTexPos;     //!< 画面範囲テクスチャ位置

        /// <summary>
        /// Makes Init run its work only once until InitNurie clears it.
        /// </summary>
        private bool        m_initFlag = false; //!< 初期化済みフラグ

        // Use this for initialization
        void Start()
        {
            // Start and InitNurie both go through Init, so whichever runs first does the setup.
            Init();
        }

        /// <summary>
        /// Forces a rebuild: the existing m_texture is kept, but its pixels are written again from
        /// the original, so painting starts over.
        /// </summary>
        public void InitNurie()
        {
            m_initFlag = false;
            Init();
        }
        private void Init()
        {
            // Skips a second setup when InitNurie has already run before Start.
            if (m_initFlag) { return; }
            m_initFlag = true;

            // Falls back to Camera.main, which CalcTexturePosition and CheckPaintScreen then use.
            if (m_cam == null) {
                // 無ければメインカメラ
                m_cam = Camera.main;
            }
            if (m_uiTex == null) {
                // Falls back to a UITexture on this same object.
                m_uiTex = GetComponent<UITexture>();
            }
            if (m_texture == null) {
                // Cloned only the first time; later inits overwrite the pixels of the same clone.
                m_texture = Texture2D.Instantiate(m_texOriginal) as Texture2D;
            }
            // parts
            m_flagPartsComp = new bool[m_texParts.Count];
            // A part with no texture is marked complete at once, so it never counts as remaining.
            for (int i = 0; i < m_texParts.Count; ++i) {
                Texture2D tex = m_texParts[i];
                m_flagPartsComp[i] = true;  // 最初は完成扱い
                if (tex == null) { continue; }  // 無ければ完成のまま放置
                m_flagPartsComp[i] = false;     // あれば未完成
            }
            // 下書き部のみにする
            Color32[] oCol = m_texOriginal.GetPixels32();
            // Pixels inside the frame keep their alpha and every other pixel becomes transparent,
            // e.g. x 10 and width 100 keep columns 10 through 109.
            int oTexWidth  = m_texOriginal.width;
            int oTexHeight = m_texOriginal.height;
            int texFrameXMin = (int)m_texFrameRect.x;
            int texFrameXMax = texFrameXMin + (int)m_texFrameRect.width;
            int texFrameYMin = (int)m_texFrameRect.y;
            int texFrameYMax = texFrameYMin + (int)m_texFrameRect.height;
            for (int y = 0; y < oTexHeight; ++y) {
                for (int x = 0; x < oTexWidth; ++x) {
                    if ((texFrameXMin <= x && x < texFrameXMax)
                     && (texFrameYMin <= y && y < texFrameYMax)) {
                        // フレーム範囲内はそのままで
                        continue;
                    }
                    // The index y*width+x matches the row-by-row order of GetPixels32, which
                    // starts at the bottom row.
                    oCol[y * oTexWidth + x].a = 0;
                }
            }
            // Apply(true, false) rebuilds mipmaps and leaves the texture readable, which later
            // GetPixels calls need.
            m_texture.SetPixels32(oCol);
            m_texture.Apply(true, false);
            // The widget shows the clone, so pixel edits appear on screen after each Apply.
            m_uiTex.mainTexture = m_texture;

            // 点滅リセット
            m_flashrestStartTime = 0.0f;
            m_flashrestStep = 0;
            m_flashrestTime = 0.0f;
            // White means no tint, which is the resting state of the flash cycle.
            m_uiTex.color  = Color.white;

            // 画面範囲座標設定
            Vector2[] pos = new Vector2[2];
            // Screen coordinates start at the bottom-left, so these two points span the visible
            // screen; later changes to the screen size are not picked up until Init runs again.
            pos[0] = CalcTexturePosition(new Vector3(              0.0f,                0.0f));
            pos[1] = CalcTexturePosition(new Vector3(Screen.width, Screen.height));
            Debug.Log("screen-touch(" + pos[0].x + "," + pos[0].y + "),(" + pos[1].x + "," + pos[1].y + ")");
            m_screenTexPos = pos;
        }

        // 完成させてしまう
        public void CompNurie()
        {
            // Sets alpha to zero on every pixel of the top mip level, so CalcPaintedRate would
            // return 1.
            Texture2D target = m_texture;
            int tgtWidth  = target.width;
            int tgtHeight = target.height;
            Color[] pix = target.GetPixels(0);

            for (int y = 0; y < tgtHeight; ++y) {
                for (int x = 0; x < tgtWidth; ++x) {
                    int tgtIndex = y * tgtWidth + x;
                    pix[tgtIndex].a = 0.0f;
                }
            }
            target.SetPixels(pix, 0);
            // Apply(true) also rebuilds the mipmaps from the cleared level.
            target.Apply(true);

            // 点滅リセット
            m_flashrestStartTime = 0.0f;
            m_flashrestStep = 0;
            m_flashrestTime = 0.0f;
            m_uiTex.color  = Color.white;
        }

        private void StartNurie(GameObject go)
        {
            // The object passed in gets the completion message and may carry the multi-touch
            // settings.
            StartCoroutine(ExecPaint(go));
        }

        //------------------------------------------------------------
        // 塗り実行
        //------------------------------------------------------------
        private IEnumerator ExecPaint(GameObject re)
        {
            // Waits one frame before the loop starts.
            yield return null;

            // ActionGameCoreData(ex. 2人プレイ無効化用)
            ActionGameCoreData agcd = re.GetComponent<ActionGameCoreData>();

            // Hides the guide and zeroes its timer for a fresh start.
            ShowGuide(false, 0.0f);
            float rate = 0.0f;
            bool flagBreak = false;
            // Ends when the painted rate reaches COMPLETE_PAINT_RATE or a multi-touch break sets
            // flagBreak.
            while (rate < COMPLETE_PAINT_RATE && !flagBreak) {
                //  touch check -> texture update
                bool updateFlag = UpdatePaint();
                // The paint sound plays only on frames where a tap changed the picture.
                if (updateFlag) {
                    // 効果音
                    PlaySoundPaint();
                }
                yield return null;
                // ガイド(タッチしないときのみ表示)
                TouchData td = Input.GetTouch();
                // The guide timer runs only while Input is enabled and the touch phase is
                // Canceled; any other state hides the guide and zeroes the timer.
                if (!Input.enabled || td.phase != TouchPhase.Canceled) {
                    ShowGuide(false, Time.deltaTime);
                } else {
                    ShowGuide(true, Time.deltaTime);
                }
                // 止まった部分を点滅
                FlashingRestParts(Time.deltaTime);

                // calc rate
                if (updateFlag) {
                    // The rate is recomputed only after a change, which skips a full block scan on
                    // idle frames.
                    rate = CalcPaintedRate();
                }
                // 2人プレイ無効化
                if (agcd != null && agcd.multiTouchEnabled && agcd.multiTouchPress) {
                    // A break ends the loop and skips forced completion; the sound plays only when
                    // multiTouchSetupGoto returns true.
                    flagBreak = true;
                    if (agcd.multiTouchSetupGoto()) {
                        // break時の効果音
                        if (m_multiTouchSndType != eSoundType.NUMMAX) {
                            if (m_multiTouchSndType == eSoundType.SE) {
                                if (!SoundControl.Instance.IsPlay_SoundID(
                                                            m_multiTouchSndType,
                                                            m_multiTouchSndPart,
                                                            m_multiTouchSndID)) {
                                    SoundControl.Instance.Play(
                                                            m_multiTouchSndType,
                                                            m_multiTouchSndPart,
                                                            m_multiTouchSndID);
                                }
                            } else {
                                SoundControl.Instance.Play(
                                                            m_multiTouchSndType,
                                                            m_multiTouchSndPart,
                                                            m_multiTouchSndID);
                            }
                        }
                    }
                }
            }
            // 塗り強制完了
            if (!flagBreak) {
                // A normal finish clears whatever alpha is left, up to the rest allowed by
                // COMPLETE_PAINT_RATE.
                CompNurie();
            }
            yield return null;
            // 完了
            ShowGuide(false, 0.0f);
            // DontRequireReceiver keeps this message from raising an error when no script on the
            // caller handles it.
            re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
        }

        //------------------------------------------------------------
        // 画像の更新
        //------------------------------------------------------------
        private bool UpdatePaint()
        {
            // タッチ状態の取得
            TouchData td = Input.GetTouch();
            // Only the Began phase paints, so holding or dragging a finger paints nothing more;
            // each tap fills at most one part.
            if (Input.enabled && td.phase == TouchPhase.Began) {
                // In/Outボタンウィンドウが閉じている時のみ新規タッチ
                if (m_iobtnWindow == null
                 || (m_iobtnWindow != null && m_iobtnWindow.IsOutWindow())) { 
                    // droid-toy-sea用対応
                    if (!CheckPaintScreen(td.GetPos())) {
                        // A touch outside the paint collider is dropped before any texture math.
                        return false;
                    }
                    // タッチ座標をテクスチャ座標に変換
                    Vector2 texPos = CalcTexturePosition(td.GetPos());
                    //打つ側のテクスチャ
                    Texture2D tgtTex = m_texture;
                    // Only the mask size is taken; its pixels are never read here.
                    Texture2D maskTex = m_texMask;
                    int tgtWidth  = tgtTex.width;
                    int tgtHeight = tgtTex.height;
                    int maskTexWidth = maskTex.width;
                    int maskTexHeight= maskTex.height;
                    //塗る位置のx,y座標
                    int texX = (int)texPos.x - (int)((float)maskTexWidth /2.0f);
                    // texX and texY are the lower-left corner of a mask-sized square centered on
                    // the touch.
                    int texY = (int)texPos.y - (int)((float)maskTexHeight/2.0f);
// Logs the raw touch and its texture position.
Debug.Log("touch["+td.phase+"]("+td.posx+","+td.posy+") => tex-pos("+texPos.x+","+texPos.y+")");

                    // トレース半径を加味
                    // バグ対応 #212(20180919)
                    Vector2 radiusPos = texPos;
                    // Snaps to the center of the 128-pixel cell, e.g. y 70 gives 0*128+64=64, then
                    // clamps into the texture.
                    radiusPos.x = (int)(radiusPos.x/TOUCH_SECTION_SIZE)*TOUCH_SECTION_SIZE + 64;
                    radiusPos.y = (int)(radiusPos.y/TOUCH_SECTION_SIZE)*TOUCH_SECTION_SIZE + 64;
                    // The clamps keep radiusPos inside the texture, so its range checks below
                    // always pass.
                    if (radiusPos.x < 0) { radiusPos.x = 0; }
                    if (radiusPos.x >= tgtWidth) { radiusPos.x = tgtWidth-1; }
                    if (radiusPos.y < 0) { radiusPos.y = 0; }
                    if (radiusPos.y >= tgtHeight) { radiusPos.y = tgtHeight-1; }
                    // 半径位置の塗り開始座標
                    int radiusTexX = (int)radiusPos.x - (int)((float)maskTexWidth /2.0f);
                    // Lower-left corner of a mask-sized square centered on the snapped point.
                    int radiusTexY = (int)radiusPos.y - (int)((float)maskTexHeight/2.0f);

                    // 1回目のcut範囲
                    int ireaMinX = texX;
                    // The first area is the part of the square left inside the texture: a negative
                    // min or a positive overshoot past the far edge shrinks it, e.g. mask 64,
                    // target 1024, texX -10 gives 64-0-10=54.
                    int ireaMinY = texY;
                    if (ireaMinX >= 0) { ireaMinX = 0; }
                    if (ireaMinY >= 0) { ireaMinY = 0; }
                    int ireaMaxX = texX + maskTexWidth  - tgtWidth;
                    int ireaMaxY = texY + maskTexHeight - tgtHeight;
                    if (ireaMaxX <= 0) { ireaMaxX = 0; }
                    if (ireaMaxY <= 0) { ireaMaxY = 0; }
                    // Zero or less means the square is fully outside the texture on that axis.
                    int irea1Width  = maskTexWidth  - ireaMaxX + ireaMinX;
                    int irea1Height = maskTexHeight - ireaMaxY + ireaMinY;

                    // 2回目のcut範囲
                    int ireaRadMinX = radiusTexX;
                    // Same clipping as above, done for the square around the snapped point.
                    int ireaRadMinY = radiusTexY;
                    if (ireaRadMinX >= 0) { ireaRadMinX = 0; }
                    if (ireaRadMinY >= 0) { ireaRadMinY = 0; }
                    int ireaRadMaxX = radiusTexX + maskTexWidth  - tgtWidth;
                    int ireaRadMaxY = radiusTexY + maskTexHeight - tgtHeight;
                    if (ireaRadMaxX <= 0) { ireaRadMaxX = 0; }
                    if (ireaRadMaxY <= 0) { ireaRadMaxY = 0; }
                    int irea2Width  = maskTexWidth  - ireaRadMaxX + ireaRadMinX;
                    int irea2Height = maskTexHeight - ireaRadMaxY + ireaRadMinY;

                    // Painting goes ahead only when both squares overlap the texture and the touch
                    // lies inside it.
                    if (  0 < irea1Width  && 0 < irea1Height
                       && 0 <= texPos.x   && texPos.x   < tgtTex.width
                       && 0 <= texPos.y   && texPos.y   < tgtTex.height
                       && 0 < irea2Width  && 0 < irea2Height
                       && 0 <= radiusPos.x && radiusPos.x < tgtTex.width
                       && 0 <= radiusPos.y && radiusPos.y < tgtTex.height) {
                        // The touch is already inside the texture here, so the clamp leaves it
                        // unchanged.
                        int writeTX = (int)Mathf.Clamp(texPos.x,    0.0f, tgtTex.width);
                        int writeTY = (int)Mathf.Clamp(texPos.y,    0.0f, tgtTex.height);
                        //-- 判定は中心位置で行う
                        // 必ず塗る線画パーツを取得
                        Color[] maskPix = null;
                        // The first part opaque at the touch wins, so list order decides where
                        // parts overlap; a single center pixel is tested.
                        for (int i = 0; i < m_texParts.Count; ++i) {
                            // もしかしたら未設定かもしれないので無視
                            Texture2D partsTex = m_texParts[i];
                            if (partsTex == null) { continue; }
                            // GetPixel and GetPixels need the part texture to be readable.
                            Color chkCol = partsTex.GetPixel(writeTX, writeTY);
                            if (chkCol.a < PARTS_ALPHA_THRESHOLD) { continue; }
                            maskPix = partsTex.GetPixels(0);

                            // 塗り済みフラグ更新
                            if (maskPix != null) {
                                // Marking the part done lowers GetRestNum, which controls
                                // flashing.
                                m_flagPartsComp[i] = true;
                            }

                            break;
                        }
                        // A tap on no part changes nothing and reports no update.
                        if (maskPix == null) { return false; }

                        // Reads the whole top mip level so the part can be cleared in one pass.
                        Color[] tgtPix = tgtTex.GetPixels(0);

                        //影響(カラーコードを0に)を与えるテクスチャへ更新
                        for (int j = 0; j < tgtHeight; j++) {
                            for (int i = 0; i < tgtWidth; i++) {
                                int tgtIndex = j * tgtWidth + i;
                                // Every pixel where the chosen part is opaque becomes transparent
                                // in the target, so the whole part is filled by one tap.
                                if (maskPix[tgtIndex].a >= PARTS_ALPHA_THRESHOLD) {
                                    tgtPix[tgtIndex].a = 0.0f;
                                }
                            }
                        }
                        // Apply keeps the texture readable for the next tap and the rate scan.
                        tgtTex.SetPixels(tgtPix, 0);
                        tgtTex.Apply(true, false);
                        // True makes ExecPaint play the paint sound and recompute the rate.
                        return true;
                    }
                }
            }
            return false;
        }
        // スクリーンタッチ位置を調整
        private Vector2 CalcTexturePosition(Vector3 screenPoint)
        {
            // Vector2 is a struct; this starts it at zero before Set fills it.
            Vector2 pos = new Vector2();    //イニシャライズに必要

            // 打つ位置を取得
            Vector3 tmpPos = m_cam.ScreenToWorldPoint(screenPoint);
            // Moves the world point into the local space of the widget; z is dropped as the
            // texture is flat.
            tmpPos = m_uiTex.transform.InverseTransformPoint(tmpPos);
            tmpPos.z = 0.0f;
            //打つ先(UI)のテクスチャ直(?)
            Texture2D tgtTex = m_texture; 
            int tgtWidth  = tgtTex.width;
            int tgtHeight = tgtTex.height;
            //UIは座標系が違うので補正
            int texX = (int)(tmpPos.x + ((float)m_uiTex.width /2.0f));
            // Adding half the widget size maps the local center to the middle of the texture, then
            // the pixel ratio scales it, e.g. widget 512, texture 1024, local x -128 gives 128,
            // then 256; both steps truncate to int.
            int texY = (int)(tmpPos.y + ((float)m_uiTex.height/2.0f));
            texX = (int)((float)tgtWidth /(float)m_uiTex.width *texX);
            texY = (int)((float)tgtHeight/(float)m_uiTex.height*texY);
            pos.Set(texX, texY);
            return pos;
        }
        // 塗られ割合計算
        private float CalcPaintedRate()
        {
            // The rate is one minus the mean alpha of the on-screen block, so parts of the picture
            // off screen never count.
            float rate = 0.0f;
            Texture2D tgtTex = m_texture;
            // The sampled block; clamps keep it at least 1x1 and inside the texture.
            int blockX = (int)Mathf.Clamp(m_screenTexPos[0].x, 0.0f, tgtTex.width - 2);
            int blockY = (int)Mathf.Clamp(m_screenTexPos[0].y, 0.0f, tgtTex.height - 2);
            int blockWidth = (int)Mathf.Clamp(m_screenTexPos[1].x - m_screenTexPos[0].x, 1.0f, tgtTex.width - 1);
            int blockHeight = (int)Mathf.Clamp(m_screenTexPos[1].y - m_screenTexPos[0].y, 1.0f, tgtTex.height - 1);
            // A double sum avoids float precision loss over many pixels.
            double rateP = 0.0;
            // GetPixels with a block returns rows of blockWidth pixels, indexed y*blockWidth+x
            // below.
            Color[] tgtPix = tgtTex.GetPixels(blockX, blockY, blockWidth, blockHeight, 0);
            for (int y=0; y < blockHeight; ++y) {
                for (int x=0; x < blockWidth; ++x) {
                    rateP += tgtPix[y * blockWidth + x].a;
                }
            }
            // Example: a 100x100 block with 2500 opaque pixels and the rest clear gives a mean of
            // 0.25 and a rate of 0.75.
            rateP /= (double)blockWidth * (double)blockHeight;
            rate = Mathf.Clamp01((float)(1.0 - rateP));
// Logs the rate together with the remaining part count.
Debug.Log("[G-2]painted rate : " + rate + " ( @" + GetRestNum() + " )");
            return rate;
        }
        // 残り画数
        private int GetRestNum()
        {
            // Starts from all parts and subtracts each completed flag; parts with no texture were
            // flagged in Init, so they never count as remaining.
            int restCnt = m_texParts.Count;
            for (int i = 0; i < m_flagPartsComp.Length; ++i) {
                if (m_flagPartsComp[i] == true) { --restCnt; }
            }
            return restCnt;
        }

        // 塗り可能範囲チェック用
        private bool CheckPaintScreen(Vector3 screenPoint)
        {
            // No collider set means the whole screen may be painted.
            if (m_collPaintScreen == null) { return true; }
            // The camera's culling mask is used as the layer mask, so only colliders this camera
            // renders can be hit.
            int layerMask = m_cam.cullingMask;
            float rayLength = 1500.0f;
            Ray ray = m_cam.ScreenPointToRay(screenPoint);
            // Physics2D.Raycast returns the first collider along the ray within 1500 units.
            RaycastHit2D hit2d = Physics2D.Raycast(ray.origin, ray.direction, rayLength, layerMask);
            // Instance IDs confirm the first hit is the paint collider itself and not another
            // collider in front of it.
            if (hit2d.collider != null
             && hit2d.collider.GetInstanceID() == m_collPaintScreen.GetInstanceID()) {
                return true;
            }
            return false;
        }
        //------------------------------------------------------------
        private void PlaySoundPaint()
        {
            // NUMMAX turns the sound off; an SE plays only if the same ID is not already playing,
            // while any other type is played every time.
            if (m_sndType != eSoundType.NUMMAX) {
                if (m_sndType == eSoundType.SE) {
                    if (!SoundControl.Instance.IsPlay_SoundID(m_sndType, m_sndPart, m_sndID)) {
                        SoundControl.Instance.Play(m_sndType, m_sndPart, m_sndID);
                    }
                } else {
                    SoundControl.Instance.Play(m_sndType, m_sndPart, m_sndID);
                }
            }
        }
        //------------------------------------------------------------
        // ガイド
        //------------------------------------------------------------
        private void ShowGuide(bool flag, float deltaTime)
        {
            // Without a guide object the timer is not updated at all.
            if (m_guideObj == null) { return; }
            if (flag) {
                // While the in/out window is not out the timer is held at zero, so the guide never
                // shows over it.
                m_guideTime += deltaTime;
                if(m_iobtnWindow != null && !m_iobtnWindow.IsOutWindow()) {
                    m_guideTime = 0;
                }
                // Once the time is reached, the timer is held at the maximum and the guide, its
                // tweens and its sound start only on the frame it turns on.
                if (m_guideTime >= m_guideTimeMax) {
                    m_guideTime = m_guideTimeMax;
                    if (!m_guideObj.activeSelf) {
                        m_guideObj.SetActive(true);
                        if (m_guideTwn == null) {
                            m_guideTwn = m_guideObj.GetComponentsInChildren<UITweener>();
                        }
                        if (m_guideTwn != null && m_guideTwn.Length > 0) {
                            // restart tween
                            foreach (UITweener tuw in m_guideTwn) {
                                // Turning the tween off, resetting it and playing it forward
                                // restarts it from the start each time the guide appears.
                                tuw.enabled = false;
                                tuw.ResetToBeginning();
                                tuw.Play(true);
                            }
                        }
                        // 効果音
                        if (m_guideSndType != eSoundType.NUMMAX) {
                            if (m_guideSndType == eSoundType.SE) {
                                if (!SoundControl.Instance.IsPlay_SoundID(
                                                            m_guideSndType,
                                                            m_guideSndPart,
                                                            m_guideSndID)) {
                                    SoundControl.Instance.Play(
                                                            m_guideSndType,
                                                            m_guideSndPart,
                                                            m_guideSndID);
                                }
                            } else {
                                SoundControl.Instance.Play(
                                                            m_guideSndType,
                                                            m_guideSndPart,
                                                            m_guideSndID);
                            }
                        }
                    }
                } else {
                    // Below the waiting time the guide stays hidden.
                    if (m_guideObj.activeSelf) {
                        m_guideObj.SetActive(false);
                    }
                }
            } else {
                // Any touch zeroes the timer, so the full waiting time is needed again.
                m_guideTime = 0.0f;
                if (m_guideObj.activeSelf) {
                    m_guideObj.SetActive(false);
                }
            }
        }
        //------------------------------------------------------------
        // 止まった部分を点滅
        //------------------------------------------------------------
        private void FlashingRestParts(float deltaTime)
        {
            // 残りパーツがｎ以下であれば光らせる
            if (0 <= m_flashrestPartsNum && GetRestNum() > m_flashrestPartsNum) {
                if (m_flashrestSyncGuide) {
                    // guideの表示状況に合わせる
                    if (m_guideObj == null
                     || !m_guideObj.activeSelf
                     || (m_guideTwn != null && (m_guideTwn.Length <= 0 || !m_guideTwn[0].enabled))) {
                        // guideが表示されていなければ点滅に必要な情報をリセット
                        m_flashrestStartTime = 0.0f;    // 厚塗り対策
                        m_flashrestStep = 0;
                        m_flashrestTime = 0.0f;
                        m_uiTex.color  = Color.white;
                        // ここから先の点滅は行わない
                        return;
                    }
                } else {
                    // 点滅できないのでリセット
                    m_flashrestStartTime = 0.0f;    // 厚塗り対策
                    m_flashrestStep = 0;
                    m_flashrestTime = 0.0f;
                    m_uiTex.color  = Color.white;
                    return;
                }
            }
            // Unchanged values are kept when the cycle is in a hold phase.
            Color c = m_uiTex.color;
            m_flashrestStartTime += deltaTime;
            // The start delay is held at its maximum, so once passed it stays passed until a
            // reset.
            if (m_flashrestStartTime >= m_flashrestStartTimeMax) {
                m_flashrestStartTime = m_flashrestStartTimeMax;
                m_flashrestTime += deltaTime;
                if (m_flashrestStep <= 0) {
                    // 白 -> 指定色
                    float rate = 0.0f;
                    if (!Mathf.Approximately(m_flashrestStep1TimeMax, 0.0f)) {
                        // Example: step1 0.5 s with 0.25 s elapsed gives a rate of 0.5, halfway
                        // from white to the flash color.
                        rate = Mathf.Clamp01(m_flashrestTime / m_flashrestStep1TimeMax);
                    }
                    c.r = Mathf.Lerp(1.0f, m_flashrestColor.r, rate);
                    c.g = Mathf.Lerp(1.0f, m_flashrestColor.g, rate);
                    c.b = Mathf.Lerp(1.0f, m_flashrestColor.b, rate);
                    c.a = Mathf.Lerp(1.0f, m_flashrestColor.a, rate);
                    // At the end of the phase the exact color is set, so rounding in the fade
                    // never leaves a trace.
                    if (m_flashrestTime >= m_flashrestStep1TimeMax) {
                        c.r = m_flashrestColor.r;
                        c.g = m_flashrestColor.g;
                        c.b = m_flashrestColor.b;
                        c.a = m_flashrestColor.a;
                        // 次へ
                        m_flashrestStep = 1;
                        m_flashrestTime = 0.0f;
                    }
                } else if (m_flashrestStep <= 1) {
                    // 指定色
                    if (m_flashrestTime >= m_flashrestStep2TimeMax) {
                        // 次へ
                        m_flashrestStep = 2;
                        m_flashrestTime = 0.0f;
                    }
                } else if (m_flashrestStep <= 2) {
                    // 指定色 -> 白
                    float rate = 0.0f;
                    if (!Mathf.Approximately(m_flashrestStep3TimeMax, 0.0f)) {
                        // Fades back with the same rate math; a zero duration makes the rate 0,
                        // and the phase ends at once with full white.
                        rate = Mathf.Clamp01(m_flashrestTime / m_flashrestStep3TimeMax);
                    }
                    c.r = Mathf.Lerp(m_flashrestColor.r, 1.0f, rate);
                    c.g = Mathf.Lerp(m_flashrestColor.g, 1.0f, rate);
                    c.b = Mathf.Lerp(m_flashrestColor.b, 1.0f, rate);
                    c.a = Mathf.Lerp(m_flashrestColor.a, 1.0f, rate);
                    if (m_flashrestTime >= m_flashrestStep3TimeMax) {
                        c.r = 1.0f;
                        c.g = 1.0f;
                        c.b = 1.0f;
                        c.a = 1.0f;
                        // 次へ
                        m_flashrestStep = 3;
                        m_flashrestTime = 0.0f;
                    }
                } else {
                    // 白
                    if (m_flashrestTime >= m_flashrestStep4TimeMax) {
                        // 次へ
                        m_flashrestStep = 0;
                        m_flashrestTime = 0.0f;
                    }
                }
            }
            // The tint is written every frame, including the hold phases.
            m_uiTex.color = c;
        }
    }

    //------------------------------------------------------------
    // 使いまわし用
    //------------------------------------------------------------
    [Serializable]
    public class GameObjectList
    {
        /// <summary>
        /// Wrapping the array lets an array of these appear in the Inspector as a list of lists,
        /// which Unity does not serialize for plain nested arrays.
        /// </summary>
        public GameObject[] List;
        public GameObjectList(GameObject[] list)
        {
            List = list;
        }
    }
    //------------------------------------------------------------
}
