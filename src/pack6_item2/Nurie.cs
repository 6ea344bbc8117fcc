/*
 * Runs a colouring-book screen in which each mask part is a UI texture that is tinted when tapped
 * with the current palette colour, and the tinted masks can also be blended into a pixel texture.
 * Init runs from Start, or again after InitNurie, and reads each part's texture, resets it to
 * white and unpainted, and places it relative to the base image. ExecPaint is started by
 * StartNurie and checks touches each frame through UpdatePaint. It also drives the idle guide
 * through ShowGuide and pulses unpainted parts through FlashingRestParts. It stops when every part
 * is painted or a multi-touch press arrives, then messages the caller. DrawParts and
 * DrawPartsOriginal blend the parts into a caller-supplied texture over several frames, splitting
 * the fixed parts by whether their configured z is zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace pack6_item2
{
    // 塗り絵
    public class Nurie : MonoBehaviour
    {
        //! パーツのマスク判定アルファ閾値
        private const float PARTS_ALPHA_THRESHOLD = 0.5f;

        // ----------------------------------------------
        // Inspector

        //! カメラ
        [SerializeField]
        private Camera m_cam = null;

        //! ベース画像
        [SerializeField]
        private UITexture m_uiTexBase = null;

        //! パーツ画像
        [Space(15)]
        [SerializeField]
        private UITexture[] m_uiTexParts = null;

        //! パーツ画像の座標
        [SerializeField]
        private Vector3[] m_uiTexPartsPos = null;

        //! マスクパーツ
        private Texture2D[] m_texParts = null;

        //! マスクパーツを塗っているかフラグ
        private bool[] m_texPartsPaintFlag = null;


        //! 固定パーツ
        [SerializeField]
        private UITexture[] m_originalParts = null;

        //! 固定パーツの座標
        [SerializeField]
        private Vector3[] m_originalPartsPos = null;

        //! 固定パーツの画像
        private Texture2D[] m_texOriginalParts = null;


        //! 塗り用のUIコリジョン
        [Space(15)]
        [SerializeField]
        private Collider2D m_collPaintScreen = null;

        //! パレット
        [Space(15)]
        [SerializeField]
        private ColorPalette m_palette = null;


        /// <summary>
        /// The guide appears once the condition passed to ShowGuide has held for m_guideTimeMax
        /// seconds of accumulated deltaTime, and m_guideTwn is filled from the guide's children the
        /// first time it appears. The m_flashrest*TimeMax fields time the four steps of
        /// FlashingRestParts, and m_flashrestSyncGuide ties its part-count cap to whether the guide
        /// is showing.
        /// </summary>
        [Header("Guide:Paint")]
        [Space(7)]

        //! ガイドオブジェクト
        [SerializeField]
        private GameObject m_guideObj = null;

        //! ガイド表示時間
        [SerializeField]
        private float m_guideTimeMax = 0f;


        //! ガイド表示時間カウント
        private float m_guideTime = 0f;

        //! ガイドオブジェクトのトゥイーン
        private UITweener[] m_guideTwn = null;


        //! フラッシグ開始までの待ち時間
        [Tooltip("Start wait Time(max)")]
        [SerializeField]
        private float m_flashrestStartTimeMax = 0f;

        //! フラッシグさせる時間
        [Tooltip("Step1 Time(max)")]
        [SerializeField]
        private float m_flashrestStep1TimeMax = 0.5f;

        //! フラッシグさせた後の余韻時間（白->色反映中）
        [Tooltip("Step2 Time(max)")]
        [SerializeField]
        private float m_flashrestStep2TimeMax = 0f;

        //! フラッシグさせる時間（色->白）
        [Tooltip("Step3 Time(max)")]
        [SerializeField]
        private float m_flashrestStep3TimeMax = 0.5f;

        //! フラッシグさせる間隔（余韻時間）
        [Tooltip("Step4 Time(max)")]
        [SerializeField]
        private float m_flashrestStep4TimeMax = 0f;

        //! フラッシグと塗る方向のガイドと同期させるか
        [Tooltip("Sync Guide")]
        [SerializeField]
        private bool m_flashrestSyncGuide = false;

        //! フラッシグステップ
        private int m_flashrestStep = 0;

        //! フラッシグカウント
        private float m_flashrestTime = 0f;

        //! フラッシグ開始遅延カウント
        private float m_flashrestStartTime = 0f;

        // ----------------------------------------------
        // Parameter

        // 初期化完了フラグ
        private bool m_initFlag = false;

        // ----------------------------------------------

        [Header("Sound:Paint")]
        [Space(7)]

        //! 塗る音
        [Tooltip("Sound : Sound Type(eSoundType)")]
        [SerializeField]
        private eSoundType m_sndType = eSoundType.NUMMAX;

        //! 塗る音
        [Tooltip("Sound : Sound Part(eSoundPart)")]
        [SerializeField]
        private eSoundPart m_sndPart = eSoundPart.Part_Invalid;

        //! 塗る音
        [Tooltip("Sound : Sound ID(eSoundID)")]
        [SerializeField]
        private eSoundID m_sndID = eSoundID.ID_Invalid;


        /// <summary>
        /// The guide sound plays each time ShowGuide switches the guide from inactive to active; a
        /// type of NUMMAX means no sound, as with the paint and multi-touch sounds.
        /// </summary>
        [Header("Sound:Guide")]

        //! ガイド音
        [Space(7)]
        [Tooltip("Sound : Sound Type(eSoundType)")]
        [SerializeField]
        private eSoundType m_guideSndType = eSoundType.NUMMAX;

        //! ガイド音
        [Tooltip("Sound : Sound Part(eSoundPart)")]
        [SerializeField]
        private eSoundPart m_guideSndPart = eSoundPart.Part_Invalid;

        //! ガイド音
        [Tooltip("Sound : Sound ID(eSoundID)")]
        [SerializeField]
        private eSoundID m_guideSndID = eSoundID.ID_Invalid;


        /// <summary>
        /// m_flashrestPartsNum caps how many unpainted parts may remain for flashing to run, and -1
        /// means the cap never applies; for example, a cap of 2 with 3 unpainted parts stops
        /// flashing, while 2 unpainted parts lets it run. m_flashrestColor is the far end of each
        /// white-to-colour pulse.
        /// </summary>
        [Header("Guide:Flashing Rest")]

        //! フラッシグ実行する未塗パーツ数（-1=全パーツ）
        [Tooltip("Flashing Rest Num")]
        [Space(7)]
        [SerializeField]
        private int m_flashrestPartsNum = -1;

        //! フラッシグ色
        [Tooltip("Flash Color")]
        [SerializeField]
        private Color m_flashrestColor = Color.white;


        //! マルチタッチ

        [Header("Sound:MultiTouch")]

        //! マルチタッチ音
        [Space(7)]
        [Tooltip("Sound : Sound Type(eSoundType)")]
        [SerializeField]
        private eSoundType m_multiTouchSndType = eSoundType.NUMMAX;

        //! マルチタッチ音
        [Tooltip("Sound : Sound Part(eSoundPart)")]
        [SerializeField]
        private eSoundPart m_multiTouchSndPart = eSoundPart.Part_Invalid;

        //! マルチタッチ音
        [Tooltip("Sound : Sound ID(eSoundID)")]
        [SerializeField]
        private eSoundID m_multiTouchSndID = eSoundID.ID_Invalid;


        // ----------------------------------------------

        /// <summary>
        // 描画する
        /// </summary>
        public class DrawPartsInfo
        {
            /// <summary>
            /// Centre of the part in drawTex pixels with the origin at the bottom-left, derived
            /// from the part's top-left offset inside the base image.
            /// </summary>
            public Vector2      v1;			//! 割り当てる座標
            /// <summary>
            /// The per-pixel alpha of this texture weights the blend; its rgb is used only when
            /// calcType is 1.
            /// </summary>
            public Texture2D    mask;		//! マスク
            /// <summary>
            /// Supplies the tint colour and the depth used to order drawing.
            /// </summary>
            public UITexture    uitex;      //! 元UITexture
            /// <summary>
            /// 0 blends the tint colour alone by mask alpha; 1 multiplies the mask rgb by the tint
            /// and also scales the weight by the tint's alpha.
            /// </summary>
            public int          calcType;   //! 計算方法（0=通常、1=加算）
        };


        // ----------------------------------------------
        // Game Event

        // 開始時に呼ばれる
        void Start()
        {
            // 初期化
            Init();
        }


        /// <summary>
        /// 初期化
        /// </summary>
        public void InitNurie()
        {
            // Clearing the flag lets Init run again, so parts go back to white, unpainted, active
            // and repositioned, and the flashing counters restart.
            m_initFlag = false;

            Init();
        }


        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // 初期化済み？
            if(m_initFlag == true)
            {
                // Repeated calls, including Start after an earlier InitNurie, do nothing until
                // InitNurie clears the flag.
                return;
            }

            // 初期化完了フラグ
            m_initFlag = true;


            // ----------------------------------------------
            // UI

            // パレット初期化
            if(m_palette != null)
            {
                // The palette is set up once per Init, before any painting can read its colour.
                m_palette.InitPalette();
            }


            // ----------------------------------------------


            // カメラが不明な場合はメインから取得
            if(m_cam == null)
            {
                // The camera is needed by CalcTexturePosition and CheckPaintScreen to map screen
                // touches onto the base image.
                m_cam = Camera.main;
            }


            // パーツ
            m_texParts = new Texture2D[m_uiTexParts.Length];
            // Both arrays are indexed like m_uiTexParts, and m_uiTexPartsPos must have at least as
            // many entries; a null slot keeps a null texture and a false flag.
            m_texPartsPaintFlag = new bool[m_uiTexParts.Length];
            // Position example: a 1024x768 base with a 100x50 part at offset (0,0) gives local
            // (0+50-512, -(0+25-384)) = (-462, 359). So the offset is the part's top-left corner
            // with y counting downward from the base's top edge, while z is passed through
            // unchanged.
            for(int i = 0; i < m_uiTexParts.Length; i++)
            {
                // 設定が足りない場合は飛ばす
                if(m_uiTexParts[i] == null)
                {
                    // Null slots are also skipped in DisableParts, GetRestNum and
                    // FlashingRestParts.
                    continue;
                }

                // マスクパーツ
                m_texParts[i] = (Texture2D)m_uiTexParts[i].mainTexture;

                // 白で初期化
                m_uiTexParts[i].color           = Color.white;

                // 塗った状態
                m_texPartsPaintFlag[i]          = false;


                // ゲームオブジェクトを有効にする
                m_uiTexParts[i].gameObject.SetActive(true);

                // 表示位置(中央を0,0と見た場合に、画像左下を0,0とするTexture2Dに正しく合わせる)
                m_uiTexParts[i].transform.localPosition = new Vector3(
                    m_uiTexPartsPos[i].x + m_uiTexParts[i].width / 2.0f - m_uiTexBase.width / 2.0f,
                    -(m_uiTexPartsPos[i].y + m_uiTexParts[i].height / 2.0f - m_uiTexBase.height / 2.0f),
                    m_uiTexPartsPos[i].z);


                // 回転無し
                m_uiTexParts[i].transform.localRotation = Quaternion.identity;

                // スケール無し
                m_uiTexParts[i].transform.localScale    = Vector3.one;
            }

            // オリジナルパーツ
            m_texOriginalParts = new Texture2D[m_originalParts.Length];
            // Fixed parts are placed by the same top-left rule but always at z 0. Their configured
            // z is read instead by DrawParts and DrawPartsOriginal to decide which of the two
            // composites them.
            for(int i = 0; i < m_originalParts.Length; i++)
            {
                // 設定が足りない場合は飛ばす
                if(m_originalParts[i] == null)
                {
                    continue;
                }

                // 固定パーツの画像
                m_texOriginalParts[i] = (Texture2D)m_originalParts[i].mainTexture;

                // ゲームオブジェクトを有効にする
                m_originalParts[i].gameObject.SetActive(true);

                // 表示位置(中央を0,0と見た場合に、画像左下を0,0とするTexture2Dに正しく合わせる)
                m_originalParts[i].transform.localPosition = new Vector3(
                    m_originalPartsPos[i].x + m_originalParts[i].width / 2.0f - m_uiTexBase.width / 2.0f, 
                    -(m_originalPartsPos[i].y + m_originalParts[i].height / 2.0f - m_uiTexBase.height / 2.0f),
                    0.0f);


                // 回転無し
                m_originalParts[i].transform.localRotation = Quaternion.identity;

                // スケール無し
                m_originalParts[i].transform.localScale = Vector3.one;
            }

            // フラッシグ初期化
            m_flashrestStartTime     = 0.0f;            // フラッシグ遅延カウント
            m_flashrestStep          = 0;               // フラッシグステップ
            m_flashrestTime          = 0.0f;            // フラッシグカウント

        }


        /// <summary>
        /// リセット
        /// </summary>
        public void CompNurie()
        {
            // フラッシグリセット
            m_flashrestStartTime     = 0.0f;                        // フラッシグ遅延カウント
            // Only the flashing counters are cleared here; paint flags and part colours stay as
            // they are, and ExecPaint calls this only when the loop ended by painting every part.
            m_flashrestStep          = 0;                           // フラッシグステップ
            m_flashrestTime          = 0.0f;                        // フラッシグカウント
        }


        /// <summary>
        /// 全パーツ無効
        /// </summary>
        public void DisableParts()
        {
            // Parts deactivated here are reactivated only by the next Init that actually runs,
            // that is, after InitNurie.
            for(int i = 0; i < m_uiTexParts.Length; i++)
            {
                // 設定が足りない場合は飛ばす
                if(m_uiTexParts[i] == null)
                {
                    continue;
                }

                // ゲームオブジェクトを無効にする
                m_uiTexParts[i].gameObject.SetActive(false);
            }

            for(int i = 0; i < m_originalParts.Length; i++)
            {
                // 設定が足りない場合は飛ばす
                if(m_originalParts[i] == null)
                {
                    continue;
                }

                // ゲームオブジェクトを無効にする
                m_originalParts[i].gameObject.SetActive(false);
            }

        }


        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="drawTex"></param>
        /// <returns></returns>
        public IEnumerator DrawParts(Texture2D drawTex, int sleepImgNum)
        {
            // 描画用リスト作成
            List<DrawPartsInfo> dlist = new List<DrawPartsInfo>();

            // リスト用データ作成
            for(int i = 0; i < m_texParts.Length; i++)
            {
                // Builds one entry per mask part in array order, reading m_uiTexParts,
                // m_uiTexPartsPos and m_texParts at the same index. Example: a 1024x768 drawTex
                // and base with a 100x50 part at (0,0) gives v1 = (512-462, 384+359) = (50, 743),
                // the part's centre 25 pixels below the top edge.
                DrawPartsInfo dpi = new DrawPartsInfo();

                // 座標計算(描画画像の中央を0,0とした場合の座標)
                dpi.v1 = new Vector2(
                    (drawTex.width / 2.0f) + (m_uiTexPartsPos[i].x + m_uiTexParts[i].width / 2.0f - m_uiTexBase.width / 2.0f),
                    (drawTex.height / 2.0f) - (m_uiTexPartsPos[i].y + m_uiTexParts[i].height / 2.0f - m_uiTexBase.height / 2.0f));

                dpi.mask    = m_texParts[i];
                dpi.uitex   = m_uiTexParts[i];
                // Paint parts use the tint-only blend.
                dpi.calcType = 0;

                dlist.Add(dpi);
            }

            // マスクされているパーツを足してリスト化
            if(m_texOriginalParts != null)
            {
                // Fixed parts whose configured z is not zero are drawn here with the masked blend;
                // those with z of zero are left to DrawPartsOriginal.
                for(int i = 0; i < m_texOriginalParts.Length; i++)
                {
                    // マスクの無いものはスキップ
                    if(Mathf.Approximately(m_originalPartsPos[i].z, 0.0f))
                    {
                        continue;
                    }

                    DrawPartsInfo dpi = new DrawPartsInfo();

                    // 座標計算(描画画像の中央を0,0とした場合の座標)
                    dpi.v1 = new Vector2(
                        (drawTex.width / 2.0f) + (m_originalPartsPos[i].x + m_originalParts[i].width / 2.0f - m_uiTexBase.width / 2.0f),
                        (drawTex.height / 2.0f) - (m_originalPartsPos[i].y + m_originalParts[i].height / 2.0f - m_uiTexBase.height / 2.0f));

                    dpi.mask    = m_texOriginalParts[i];
                    dpi.uitex   = m_originalParts[i];
                    dpi.calcType = 1;

                    dlist.Add(dpi);
                }
            }

            // Depth順にソート
            dlist.Sort((DrawPartsInfo a, DrawPartsInfo b) => {
                // Sorts by ascending depth, so a higher-depth part is blended later and covers
                // lower ones where masks overlap.
                return (a.uitex.depth - b.uitex.depth);
            });

            // Yields one frame after building the list, before the pixel work begins.
            yield return null;

            // 描絵実行
            int cntwk = 0;
            // drawTex is modified in place, and GetPixels and SetPixels need it to be a readable
            // Texture2D.
            Texture2D texture = drawTex;
            int w = texture.width;
            int h = texture.height;

            // 画像切り取り位置
            foreach(DrawPartsInfo dpi in dlist)
            {
                // マスク画像のサイズ
                int mw = dpi.mask.width;
                int mh = dpi.mask.height;

                // 始点計算(マスク画像の左下座標を基準)
                int ldx = (int)dpi.v1.x - (int)(mw * 0.5f);
                // ldx and ldy are the mask's bottom-left corner in drawTex; with v1 (50, 743) and
                // a 100x50 mask they are (0, 718).
                int ldy = (int)dpi.v1.y - (int)(mh * 0.5f);

                // 座標が画像外に行ったら使用するサイズに補正
                int vec_ldx = ldx;
                int vec_ldy = ldy;
                // Clamping to at most 0 leaves vec_ldx and vec_ldy as the negative amount the mask
                // hangs past the left or bottom edge, or 0 when it is inside.
                if(0 <= vec_ldx)
                {
                    vec_ldx = 0;
                }
                if(0 <= vec_ldy)
                {
                    vec_ldy = 0;
                }

                // 右上
                int vec_rtx = (ldx + mw - (w));
                int vec_rty = (ldy + mh - (h));
                // vec_rtx and vec_rty become the positive amount the mask hangs past the right or
                // top edge, or 0.
                if(vec_rtx <= 0)
                {
                    vec_rtx = 0;
                }
                if(vec_rty <= 0)
                {
                    vec_rty = 0;
                }


                // 幅と高さ
                int mw_vec_rdx = mw - (vec_rtx) + (vec_ldx);
                int mh_vec_rdy = mh - (vec_rty) + (vec_ldy);


                // オーバー部分を含まない場合のみ描絵実行
                if((0 < mw_vec_rdx) && (0 < mh_vec_rdy))
                {
                    // The visible width is mw minus both overhangs. Example: texture width 100,
                    // mask width 40 and ldx -10 give vec_ldx -10, vec_rtx 0 and width 30, with the
                    // mask read from x 10 and the texture from x 0, so both blocks cover the same
                    // pixels. A mask wholly off the texture gives a width of 0 or less and is
                    // skipped.
                    Color cols3 = dpi.uitex.color;
                    Color[] cols2 = dpi.mask.GetPixels(0 - (vec_ldx), 0 - (vec_ldy), mw_vec_rdx, mh_vec_rdy);
                    Color[] cols1 = texture.GetPixels((ldx - (vec_ldx)), (ldy - (vec_ldy)), mw_vec_rdx, mh_vec_rdy);


                    // ミックス計算は指定によって切り替え
                    if(dpi.calcType == 1)
                    {
                        for(int y = 0; y < mh_vec_rdy; y++)
                        {
                            for(int x = 0; x < mw_vec_rdx; x++)
                            {
                                // GetPixels returns rows from bottom to top, each from left to
                                // right, so this index lines up the mask block, the texture block
                                // and the write-back.
                                int index = y * mw_vec_rdx + x;

                                // マスク画像の色
                                float a2 = cols2[index].a;

                                // 指定画像の色
                                float a3 = cols3.a;

                                // Example: a white destination, mask rgb 1 with alpha 0.5, and a
                                // red tint with alpha 1 give weight 0.5, so r = 0.5+0.5 = 1 and g
                                // = 0.5, which is pink. A tint alpha of 0 leaves the pixel
                                // unchanged.
                                cols1[index].r = cols1[index].r * (1.0f - (a3 * a2)) + (cols2[index].r * cols3.r) * (a3 * a2);
                                cols1[index].g = cols1[index].g * (1.0f - (a3 * a2)) + (cols2[index].g * cols3.g) * (a3 * a2);
                                cols1[index].b = cols1[index].b * (1.0f - (a3 * a2)) + (cols2[index].b * cols3.b) * (a3 * a2);
                                // The result is always written opaque, whatever the destination
                                // alpha was.
                                cols1[index].a = 1.0f;
                            }
                        }
                    }
                    else
                    {
                        for(int y = 0; y < mh_vec_rdy; y++)
                        {
                            for(int x = 0; x < mw_vec_rdx; x++)
                            {
                                // Tint-only blend: with the same white pixel, mask alpha 0.5 and a
                                // red tint, r = 1 and g = 0.5; the mask rgb and the tint alpha are
                                // ignored.
                                int index = y * mw_vec_rdx + x;

                                // マスク画像の色
                                float a2 = cols2[index].a;

                                // 指定画像の色
                                cols1[index].r = cols1[index].r * (1.0f - a2) + cols3.r * a2;
                                cols1[index].g = cols1[index].g * (1.0f - a2) + cols3.g * a2;
                                cols1[index].b = cols1[index].b * (1.0f - a2) + cols3.b * a2;
                                cols1[index].a = 1.0f;
                            }
                        }
                    }

                    // Writes the blended block back at the clamped origin; the texture is uploaded
                    // only once, by Apply after all parts are done.
                    texture.SetPixels((ldx - (vec_ldx)), (ldy - (vec_ldy)), mw_vec_rdx, mh_vec_rdy, cols1);
                }

                // 指定間隔で待機を挟む
                if(sleepImgNum <= cntwk)
                {
                    // Pacing example: with sleepImgNum 2, the first yield follows the third part
                    // and later yields come every second part; with 0, it yields after every part.
                    cntwk = 0;

                    yield return null;
                }
                cntwk++;
            }

            // 画像変更を反映
            texture.Apply(true, false);
        }


        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="drawTex"></param>
        /// <returns></returns>
        public IEnumerator DrawPartsOriginal(Texture2D drawTex, int sleepImgNum)
        {
            // With no fixed parts nothing is drawn and Apply is not called.
            if(m_texOriginalParts == null || m_texOriginalParts.Length <= 0)
            {
                yield break;
            }

            // 描絵実行
            Texture2D texture = drawTex;
            int w = texture.width;
            int h = texture.height;

            // 画像切り取り位置
            for(int i = 0, cntwk = 0; i < m_texOriginalParts.Length; i++, cntwk++)
            {
                // マスクのあるものはスキップ
                if(!Mathf.Approximately(m_originalPartsPos[i].z, 0.0f))
                {
                    // Only fixed parts with z of zero are drawn here. Skipped ones still advance
                    // cntwk through the for header, so they count toward the pacing.
                    continue;
                }


                // 座標計算(描画画像の中央を0,0とした場合の座標)
                Vector2 v1 = new Vector2(
                    (drawTex.width / 2.0f) + (m_originalPartsPos[i].x + m_originalParts[i].width / 2.0f - m_uiTexBase.width / 2.0f),
                    (drawTex.height / 2.0f) - (m_originalPartsPos[i].y + m_originalParts[i].height / 2.0f - m_uiTexBase.height / 2.0f));


                // マスク画像取得
                Texture2D mask = m_texOriginalParts[i];


                // マスク画像のサイズ
                int mw = mask.width;
                // Placement, clipping and the masked blend below follow DrawParts exactly, using
                // the fixed part's own colour as the tint.
                int mh = mask.height;

                // 始点計算(マスク画像の左下座標を基準)
                int ldx = (int)v1.x - (int)(mw * 0.5f);
                int ldy = (int)v1.y - (int)(mh * 0.5f);

                // 座標が画像外に行ったら使用するサイズに補正
                int vec_ldx = ldx;
                int vec_ldy = ldy;
                if(0 <= vec_ldx)
                {
                    vec_ldx = 0;
                }
                if(0 <= vec_ldy)
                {
                    vec_ldy = 0;
                }

                // 右上
                int vec_rtx = (ldx + mw - (w));
                int vec_rty = (ldy + mh - (h));
                if(vec_rtx <= 0)
                {
                    vec_rtx = 0;
                }
                if(vec_rty <= 0)
                {
                    vec_rty = 0;
                }


                // 幅と高さ
                int mw_vec_rdx = mw - (vec_rtx) + (vec_ldx);
                int mh_vec_rdy = mh - (vec_rty) + (vec_ldy);


                // オーバー部分を含まない場合のみ描絵実行
                if((0 < mw_vec_rdx) && (0 < mh_vec_rdy))
                {
                    Color cols3 = m_originalParts[i].color;
                    Color[] cols2 = mask.GetPixels(0 - (vec_ldx), 0 - (vec_ldy), mw_vec_rdx, mh_vec_rdy);
                    Color[] cols1 = texture.GetPixels((ldx - (vec_ldx)), (ldy - (vec_ldy)), mw_vec_rdx, mh_vec_rdy);


                    for(int y = 0; y < mh_vec_rdy; y++)
                    {
                        for(int x = 0; x < mw_vec_rdx; x++)
                        {
                            int index = y * mw_vec_rdx + x;

                            // マスク画像の色
                            float a2 = cols2[index].a;

                            // 指定画像の色
                            float a3 = cols3.a;

                            cols1[index].r = cols1[index].r * (1.0f - (a3 * a2)) + (cols2[index].r * cols3.r) * (a3 * a2);
                            cols1[index].g = cols1[index].g * (1.0f - (a3 * a2)) + (cols2[index].g * cols3.g) * (a3 * a2);
                            cols1[index].b = cols1[index].b * (1.0f - (a3 * a2)) + (cols2[index].b * cols3.b) * (a3 * a2);
                            cols1[index].a = 1.0f;
                        }
                    }

                    texture.SetPixels((ldx - (vec_ldx)), (ldy - (vec_ldy)), mw_vec_rdx, mh_vec_rdy, cols1);
                }

                // 指定間隔で待機を挟む
                if(sleepImgNum <= cntwk)
                {
                    cntwk = 0;

                    // Yields follow the same pacing as DrawParts.
                    yield return null;
                }
            }

            // 画像変更を反映
            texture.Apply(true, false);
        }


        /// <summary>
        /// ぬりえ開始
        /// </summary>
        /// <param name="go"></param>
        void StartNurie(GameObject go)
        {
            // Runs ExecPaint as a coroutine on this component; go is the object that later
            // receives OnReturnSendMessage.
            StartCoroutine(ExecPaint(go));
        }


        /// <summary>
        /// ぬりえ実行
        /// </summary>
        /// <returns></returns>
        private IEnumerator ExecPaint(GameObject re)
        {
            // Waits one frame before starting. A missing ActionGameCoreData leaves agcd null,
            // which simply disables the multi-touch exit.
            yield return null;
            ActionGameCoreData agcd = re.GetComponent<ActionGameCoreData>();

            // ガイド非表示
            ShowGuide(false, 0.0f);

            // パレット有効化
            if(m_palette != null)
            {
                m_palette.EnablePalette();
            }

            // 塗りつぶし完了
            bool rate = false;

            //マルチタッチフラグ
            bool flag = false;

            // 塗りつぶし完了状態以外にする
            while((rate == false) && (flag == false))
            {
                // 塗りの更新
                bool ud = UpdatePaint();

                // 塗った時は音を鳴らす
                if(ud == true)
                {
                    // The sound plays only on a tap that actually tinted a part.
                    PlaySoundPaint();
                }

                // 1ループ待機
                yield return null;


                // ガイド更新
                TouchData td = Input.GetTouch();
                // The guide timer accumulates only while Input is enabled and the current touch
                // reports Canceled; any other frame hides the guide and restarts the wait.
                if(Input.enabled == false || td.phase != TouchPhase.Canceled)
                {
                    ShowGuide(false, Time.deltaTime);
                }
                else
                {
                    ShowGuide(true, Time.deltaTime);
                }

                // まだ塗っていないパーツのフラッシグ
                FlashingRestParts(Time.deltaTime);


                // 塗りつぶし率更新
                if(ud == true)
                {
                    // Completion is rechecked only after a successful paint, since paint flags
                    // change nowhere else in this loop.
                    rate = CalcPaintedRate();
                }

                // マルチタッチタイマーで起動してきたか
                if(agcd != null && agcd.multiTouchEnabled && agcd.multiTouchPress)
                {
                    // A multi-touch press ends the loop even if parts remain. multiTouchSetupGoto
                    // is called on every such press, and the sound plays only when it returns true
                    // and a sound type is set.
                    flag = true;

                    // マルチタッチ遷移するか
                    if(agcd.multiTouchSetupGoto() == true && m_multiTouchSndType != eSoundType.NUMMAX)
                    {
                        // 音を再生
                        if(m_multiTouchSndType == eSoundType.BGM)
                        {
                            // A BGM already playing with this ID is not restarted, while other
                            // types always play.
                            if(SoundControl.Instance.IsPlay_SoundID(m_multiTouchSndType, m_multiTouchSndPart, m_multiTouchSndID) == false)
                            {
                                SoundControl.Instance.Play(m_multiTouchSndType, m_multiTouchSndPart, m_multiTouchSndID, 0.0f);
                            }
                        }
                        else
                        {
                            SoundControl.Instance.Play(m_multiTouchSndType, m_multiTouchSndPart, m_multiTouchSndID, 0.0f);
                        }
                    }
                }
            }

            // パレット無効化
            if(m_palette != null)
            {
                m_palette.DisablePalette();
            }

            // 塗りつぶし完了状態ならリセット
            if(flag == false)
            {
                // CompNurie runs only when the loop ended because every part was painted.
                CompNurie();
            }

            // After one more frame the guide is hidden and the caller is told the session ended
            // through OnReturnSendMessage.
            yield return null;

            // ガイド非表示
            ShowGuide(false, 0.0f);

            // 終了
            re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
        }


        /// <summary>
        /// 塗り更新
        /// </summary>
        /// <returns></returns>
        private bool UpdatePaint()
        {
            TouchData td = Input.GetTouch();
            // Only the Began phase paints, so one touch tints at most one part however long it is
            // held.
            if(Input.enabled == true && td.phase == TouchPhase.Began)
            {
                // 対象UIか？
                if(CheckPaintScreen(td.GetPos()) == false)
                {
                    // Touches whose raycast does not reach the paint collider are ignored.
                    return false;
                }

                // 座標計算
                Vector2 v = CalcTexturePosition(td.GetPos());

                // 範囲チェック
                if(0.0f <= v.x && v.x < m_uiTexBase.width && 0.0f <= v.y && v.y < m_uiTexBase.height)
                {
                    // 色を取得
                    Color c = m_palette.GetPaletteColor();
                    // A palette colour with zero alpha paints nothing.
                    if(0.0f < c.a)
                    {
                        // Parts are tested in array order and the first hit wins, so an earlier
                        // part takes priority where parts overlap.
                        for(int i = 0; i < m_texParts.Length; i++)
                        {
                            // マスク画像
                            Texture2D tex = m_texParts[i];

                            // 座標計算
                            Vector2 v1 = new Vector2(
                                m_uiTexPartsPos[i].x,
                                m_uiTexBase.height - (m_uiTexPartsPos[i].y + m_uiTexParts[i].height));

                            // タッチ座標でパーツ座標を視野に入れているか？
                            if(v.x < v1.x || v1.x + tex.width <= v.x || v.y < v1.y || v1.y + tex.height <= v.y)
                            {
                                // v1 is the part's bottom-left corner in base coordinates.
                                // Example: base height 768 with a part at offset y 0 that is 50
                                // high gives v1.y 718, so a touch at y 730 is inside and samples
                                // mask row 12.
                                continue;
                            }

                            // 画像の切り取り位置
                            int px = (int)Mathf.Clamp(((v.x) - (v1.x)), 0.0f, tex.width - 1);
                            int py = (int)Mathf.Clamp(((v.y) - (v1.y)), 0.0f, tex.height - 1);

                            // タッチ座標はマスク部分の上か
                            if(tex.GetPixel(px, py).a < PARTS_ALPHA_THRESHOLD)
                            {
                                // Areas of a part's rectangle with alpha below 0.5 let the touch
                                // fall through to later parts.
                                continue;
                            }

                            // 色を設定
                            m_uiTexParts[i].color = c;

                            // 塗った
                            m_texPartsPaintFlag[i] = true;

                            // ぬりえした
                            return true;
                        }
                    }
                }
            }

            // ぬってない
            return false;
        }


        /// <summary>
        /// ワールド座標->ベース画像座標に変更する
        /// </summary>
        /// <param name="screenPoint"></param>
        /// <returns></returns>
        private Vector2 CalcTexturePosition(Vector3 screenPoint)
        {
            // Converts a screen point to integer base-image pixels with the origin at the base's
            // bottom-left corner.
            Vector2 v = default(Vector2);

            // world座標をだし、ローカル座標変換した後にテクスチャ座標変換
            Vector3 v3 = m_cam.ScreenToWorldPoint(screenPoint);
            v3 = m_uiTexBase.transform.InverseTransformPoint(v3);
            v3.z = 0.0f;

            int tw = m_uiTexBase.width;
            int th = m_uiTexBase.height;

            // Shifting by half the size moves the centre origin to the corner: on a 1024x768 base,
            // local (0,0) becomes (512, 384). The int cast truncates toward zero, so points up to
            // one pixel left of or below the base also map to 0.
            int x = (int)(v3.x + m_uiTexBase.width / 2.0f);
            int y = (int)(v3.y + m_uiTexBase.height / 2.0f);

            x = (int)(((float)tw / (float)m_uiTexBase.width) * x);
            y = (int)(((float)th / (float)m_uiTexBase.height) * y);


            v.Set(
                (float)x,
                (float)y);

            return v;
        }


        /// <summary>
        /// ぬりえ率計算
        /// </summary>
        /// <returns></returns>
        private bool CalcPaintedRate()
        {
            // パーツすべて塗っているか
            bool flag = true;
            for(int i = 0; i < m_texPartsPaintFlag.Length; i++)
            {
                // まだ塗っていないパーツがある
                if(m_texPartsPaintFlag[i] == false)
                {
                    flag = false;
                }
            }

            // An empty flag array counts as fully painted.
            return flag;
        }


        /// <summary>
        /// 未塗パーツ数取得
        /// </summary>
        /// <returns></returns>
        private int GetRestNum()
        {
            // Counts down from the array size, removing each null slot and each painted part; for
            // example, 5 slots with one null and two painted gives 2.
            int restNum = m_texPartsPaintFlag.Length;
            for(int i = 0; i < m_uiTexParts.Length; i++)
            {
                // 欠けパーツ
                if(m_uiTexParts[i] == null)
                {
                    restNum--;
                    continue;
                }

                // 塗ったフラグが立っている
                if(m_texPartsPaintFlag[i] == true)
                {
                    restNum--;
                }
            }

            return restNum;
        }


        /// <summary>
        /// 塗る対象はどこか
        /// </summary>
        /// <param name="screenPoint"></param>
        /// <returns></returns>
        private bool CheckPaintScreen(Vector3 screenPoint)
        {
            // 設定されていない場合は常に対象
            if(m_collPaintScreen == null)
            {
                // Without a paint collider every touch is accepted.
                return true;
            }


            // コリジョンの位置を変更
            m_palette.SetButtonColl(true);

            // カメラのカリングマスク
            int layerMask = m_cam.cullingMask;


            // カメラから飛ばす光線の長さ
            float distance = 1500.0f;


            // 座標からレイキャスト取得
            Ray ray = m_cam.ScreenPointToRay(screenPoint);


            // レイキャスト
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, distance, layerMask);

            // コリジョンの位置を変更
            m_palette.SetButtonColl(false);

            // 対象コリジョン
            if(hit.collider != null && hit.collider.GetInstanceID() == m_collPaintScreen.GetInstanceID())
            {
                // A touch is accepted only when the first 2D collider hit along the camera ray,
                // within 1500 units and on the camera's culling layers, is the paint collider
                // itself. The palette's SetButtonColl(true) and SetButtonColl(false) calls bracket
                // this raycast.
                return true;
            }

            // ノータッチ
            return false;
        }


        /// <summary>
        /// 塗る音再生
        /// </summary>
        private void PlaySoundPaint()
        {
            // 音を再生
            if(m_sndType != eSoundType.NUMMAX)
            {
                // A BGM already playing with the same ID is left running, while any other type
                // plays on every call.
                if(m_sndType == eSoundType.BGM)
                {
                    if(SoundControl.Instance.IsPlay_SoundID(m_sndType, m_sndPart, m_sndID) == false)
                    {
                        SoundControl.Instance.Play(m_sndType, m_sndPart, m_sndID, 0.0f);
                    }
                }
                else
                {
                    SoundControl.Instance.Play(m_sndType, m_sndPart, m_sndID, 0.0f);
                }
            }
        }


        /// <summary>
        /// ガイド表示切替
        /// </summary>
        private void ShowGuide(bool flag, float deltaTime)
        {
            // 画像が不明な場合は何もしない
            if(m_guideObj == null)
            {
                return;
            }


            // フラグが立っている
            if(flag == true)
            {
                // カウンタ更新
                m_guideTime += deltaTime;
                // Example: with a max of 3 at 60 frames per second, the guide appears after about
                // 180 consecutive flagged frames. The counter is clamped at the max so the guide
                // stays shown.
                if(m_guideTime >= m_guideTimeMax)
                {
                    // 指定値に補正
                    m_guideTime = m_guideTimeMax;

                    // Activation, the tween restart and the sound happen once per appearance, only
                    // on the change from inactive to active.
                    if(m_guideObj.activeSelf == false)
                    {
                        // ガイドタイム経過
                        m_guideObj.SetActive(true);

                        // トゥウィーンが空の場合は探索
                        if(m_guideTwn == null)
                        {
                            // The tween list is fetched once and cached, even when it comes back
                            // empty.
                            m_guideTwn = m_guideObj.GetComponentsInChildren<UITweener>();
                        }

                        // トゥウィーン再生
                        if(m_guideTwn != null && m_guideTwn.Length > 0)
                        {
                            foreach(UITweener twn in m_guideTwn)
                            {
                                // Disabling, rewinding and playing forward restarts every tween
                                // from its beginning each time the guide appears.
                                twn.enabled = false;
                                twn.ResetToBeginning();
                                twn.Play(true);
                            }
                        }

                        // 音を再生
                        if(m_guideSndType != eSoundType.NUMMAX)
                        {
                            if(m_guideSndType == eSoundType.BGM)
                            {
                                if(SoundControl.Instance.IsPlay_SoundID(m_guideSndType, m_guideSndPart, m_guideSndID) == false)
                                {
                                    SoundControl.Instance.Play(m_guideSndType, m_guideSndPart, m_guideSndID, 0.0f);
                                }
                            }
                            else
                            {
                                SoundControl.Instance.Play(m_guideSndType, m_guideSndPart, m_guideSndID, 0.0f);
                            }
                        }
                    }
                }
                else
                {
                    // Until the wait has elapsed the guide is kept hidden.
                    if(m_guideObj.activeSelf == true)
                    {
                        // ガイドタイム未経過
                        m_guideObj.SetActive(false);
                    }
                }
            }
            else
            {
                // カウンタリセット
                m_guideTime = 0;

                // A false flag both resets the wait and hides the guide, so the wait must run
                // unbroken for the guide to show.
                if(m_guideObj.activeSelf == true)
                {
                    // ガイドタイム未経過
                    m_guideObj.SetActive(false);
                }
            }
        }


        /// <summary>
        /// フラッシグ実行
        /// </summary>
        private void FlashingRestParts(float deltaTime)
        {
            // フラッシグさせるパーツ数を越えている時は初期化して終了
            if(0 <= m_flashrestPartsNum && m_flashrestPartsNum < GetRestNum())
            {
                // フラッシグと塗る方向のガイドと同期させる場合
                if(m_flashrestSyncGuide == true)
                {
                    // 塗る方向のガイドがOFFの場合は初期化
                    if(m_guideObj == null || m_guideObj.activeSelf == false ||
                        ((m_guideTwn == null || m_guideTwn.Length <= 0 || m_guideTwn[0].enabled == false) && m_guideTwn != null))
                    {
                        // フラッシグ初期化
                        m_flashrestStartTime     = 0.0f;            // フラッシグ遅延カウント
                        // Reached only when a cap is set and more parts remain unpainted than it
                        // allows. With sync on, the guide counts as off when it is missing or
                        // inactive, or when its cached tweens are empty or the first is disabled;
                        // then flashing resets and unpainted parts go back to white. If the guide
                        // is on, control falls through and flashing runs despite the cap.
                        m_flashrestStep          = 0;               // フラッシグステップ
                        m_flashrestTime          = 0.0f;            // フラッシグカウント

                        // 白で初期化
                        for(int i = 0; i < m_uiTexParts.Length; i++)
                        {
                            // 設定が足りない場合は飛ばす
                            if(m_uiTexParts[i] == null)
                            {
                                continue;
                            }
                            // 塗ってあるもの対象はスキップ
                            if(m_texPartsPaintFlag[i] == true)
                            {
                                continue;
                            }

                            // 白で初期化
                            m_uiTexParts[i].color = Color.white;
                        }
                        return;
                    }
                }
                else
                {
                    // フラッシグ初期化
                    m_flashrestStartTime     = 0.0f;            // フラッシグ遅延カウント
                    // Without sync, exceeding the cap always resets the state and whitens the
                    // unpainted parts.
                    m_flashrestStep          = 0;               // フラッシグステップ
                    m_flashrestTime          = 0.0f;            // フラッシグカウント

                    // 白で初期化
                    for(int i = 0; i < m_uiTexParts.Length; i++)
                    {
                        // 設定が足りない場合は飛ばす
                        if(m_uiTexParts[i] == null)
                        {
                            continue;
                        }
                        // 塗ってあるもの対象はスキップ
                        if(m_texPartsPaintFlag[i] == true)
                        {
                            continue;
                        }

                        // 白で初期化
                        m_uiTexParts[i].color = Color.white;
                    }
                    return;
                }
            }

            // 基準色を取得
            bool flag = false;
            // Every unpainted part is given the same colour below, so the last one's current
            // colour serves as the starting value. The hold steps 1 and 3 keep it unchanged for
            // the frame.
            Color fc = Color.white;
            for(int i = 0; i < m_uiTexParts.Length; i++)
            {
                // 設定が足りない場合は飛ばす
                if(m_uiTexParts[i] == null)
                {
                    continue;
                }
                // 塗ってあるもの対象はスキップ
                if(m_texPartsPaintFlag[i] == true)
                {
                    continue;
                }


                // 基準色を取得
                fc      = m_uiTexParts[i].color;
                // flag stays false when all parts are painted or null, and then no flash state
                // advances.
                flag    = true;
            }


            // フラッシグ対象がある場合
            if(flag == true)
            {
                // フラッシグ開始までの待機
                m_flashrestStartTime += deltaTime;
                // The start delay accumulates once per reset and is clamped, so once it has
                // elapsed the steps advance every frame until the next reset.
                if(m_flashrestStartTime >= m_flashrestStartTimeMax)
                {
                    // 指定値に補正
                    m_flashrestStartTime = m_flashrestStartTimeMax;


                    // 最大時間計測
                    m_flashrestTime += deltaTime;
                    // Steps cycle through 0 fade in, 1 hold, 2 fade out and 3 pause, then back to
                    // 0. Any time beyond a step's end is dropped when m_flashrestTime is reset.
                    if(m_flashrestStep <= 0)
                    {
                        // ステップ１
                        float time = 0.0f;
                        if(!Mathf.Approximately(m_flashrestStep1TimeMax, 0.0f))
                        {
                            // Example: a step max of 0.5 with 0.1 seconds elapsed gives time 0.2,
                            // so r = Lerp(1, flash.r, 0.2). The zero check avoids dividing by
                            // zero: a max of zero keeps time at 0, and the next check ends the
                            // step at once with the full colour.
                            time = Mathf.Clamp01(m_flashrestTime / m_flashrestStep1TimeMax);
                        }

                        // 色変更（白->色）
                        fc.r = Mathf.Lerp(1.0f, m_flashrestColor.r, time);
                        fc.g = Mathf.Lerp(1.0f, m_flashrestColor.g, time);
                        fc.b = Mathf.Lerp(1.0f, m_flashrestColor.b, time);
                        fc.a = Mathf.Lerp(1.0f, m_flashrestColor.a, time);

                        // 最後まで設定したら次へ
                        if(m_flashrestTime >= m_flashrestStep1TimeMax)
                        {
                            fc.r = m_flashrestColor.r;
                            fc.g = m_flashrestColor.g;
                            fc.b = m_flashrestColor.b;
                            fc.a = m_flashrestColor.a;

                            m_flashrestStep = 1;
                            m_flashrestTime = 0.0f;
                        }
                    }
                    else if(m_flashrestStep <= 1)
                    {
                        // ステップ２
                        if(m_flashrestTime >= m_flashrestStep2TimeMax)
                        {
                            m_flashrestStep = 2;
                            m_flashrestTime = 0.0f;
                        }
                    }
                    else if(m_flashrestStep <= 2)
                    {
                        // ステップ３
                        float time = 0.0f;
                        if(!Mathf.Approximately(m_flashrestStep3TimeMax, 0.0f))
                        {
                            // The same interpolation runs from the flash colour back to white.
                            time = Mathf.Clamp01(m_flashrestTime / m_flashrestStep3TimeMax);
                        }

                        // 色変更（色->白）
                        fc.r = Mathf.Lerp(m_flashrestColor.r, 1.0f, time);
                        fc.g = Mathf.Lerp(m_flashrestColor.g, 1.0f, time);
                        fc.b = Mathf.Lerp(m_flashrestColor.b, 1.0f, time);
                        fc.a = Mathf.Lerp(m_flashrestColor.a, 1.0f, time);

                        // 最後まで設定したら次へ
                        if(m_flashrestTime >= m_flashrestStep3TimeMax)
                        {
                            fc.r = 1.0f;
                            fc.g = 1.0f;
                            fc.b = 1.0f;
                            fc.a = 1.0f;

                            m_flashrestStep = 3;
                            m_flashrestTime = 0.0f;
                        }
                    }
                    else
                    {
                        // ステップ４
                        if(m_flashrestTime >= m_flashrestStep4TimeMax)
                        {
                            m_flashrestStep = 0;
                            m_flashrestTime = 0.0f;
                        }
                    }
                }

                // パーツ更新
                for(int i = 0; i < m_uiTexParts.Length; i++)
                {
                    // 設定が足りない場合は飛ばす
                    if(m_uiTexParts[i] == null)
                    {
                        continue;
                    }
                    // 塗ってあるもの対象はスキップ
                    if(m_texPartsPaintFlag[i] == true)
                    {
                        continue;
                    }

                    // 色変更
                    m_uiTexParts[i].color = fc;
                }
            }
        }
    }
}
