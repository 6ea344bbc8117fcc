/*
 * Runs a two-panel slide mini-game. ResetColor picks two different color indices for the left and
 * right panels and tints them. It also sets the blended background color and a result code, and
 * configures sound IDs and animation names for the later sequence. After gameStart sets
 * gameEnable, Update lets the player drag each panel inward from ±outPos toward ±slideMax;
 * timestamp fields drive short spring, settle and shake animations, and SetPanel applies every
 * position. checkFinish polls until both panels rest at ±slideMax, relaying guide and slide-sound
 * flags as message codes 6, 7 and 8, then reports the result code. Every public step reports back
 * to the passed object through an OnReturnSendMessage SendMessage call that needs no receiver.
 */
using UnityEngine;
using System.Collections;

namespace pack6_item0
{
	public class Slide : MonoBehaviour
	{
		public Camera worldCamera;
		public GameObject colorLeft1;
		public GameObject colorLeft2;
		public GameObject colorRight1;
		public GameObject colorRight2;
		[Space(15)]
		public GameObject back;
		public GameObject white;
		[Space(15)]
		public GameObject guideLeft;
		public GameObject guideRight;
		[Space(15)]
		public GameObject arrowLeft;
		public GameObject arrowRight;
		public GameObject fingerLeft;
		public GameObject fingerRight;
		public GameObject guideText1;
		public GameObject guideText2;
		[Space(15)]
		public GameObject aka_left;
		public GameObject aka_right;
		public GameObject ao_left;
		public GameObject ao_right;
		public GameObject kiiro_left;
		public GameObject kiiro_right;
		public GameObject shiro_left;
		public GameObject shiro_right;
		[Space(15)]
		public float mes1Time;
		[Space(15)]
		public GameObject animBaikin1;
		public GameObject animDokin1;
		public GameObject animMeron1;
		public GameObject animAkatyan1;
		public GameObject animKokin1;
		public GameObject animKurimu1;
		[Space(15)]
		public GameObject animBaikin2;
		public GameObject animDokin2;
		public GameObject animMeron2;
		public GameObject animAkatyan2;
		public GameObject animKokin2;
		public GameObject animKurimu2;
		[Space(15)]
		public ActionGameCoreData dataFadeLeft2;
		public ActionGameCoreData dataFadeRight2;
		public ActionGameCoreData dataActiveColor;
		public ActionSpineData spineAnimActiveColor;
		[Space(15)]
		public ActionSpineData spineAnimMurasaki2;
		public ActionSpineData spineAnimMurasaki3;
		public ActionSpineData spineAnimOrange2;
		public ActionSpineData spineAnimOrange3;
		public ActionSpineData spineAnimMomoiro2;
		public ActionSpineData spineAnimMomoiro3;
		public ActionSpineData spineAnimMizuiro2;
		public ActionSpineData spineAnimMizuiro3;
		public ActionSpineData spineAnimMidori2;
		public ActionSpineData spineAnimMidori3;
		public ActionSpineData spineAnimCream2;
		public ActionSpineData spineAnimCream3;
		[Space(15)]
		public GameObject tutorialTitle;
		public GameObject tutorialRightArrow;
		public GameObject tutorialLeftArrow;
		public GameObject tutorialRightMes;
		public GameObject tutorialLeftMes;
		public GameObject tutorialCenterMes;
		[Space(15)]
		public bool gameEnable;

		/// <summary>
		/// Guide-voice flags are raised by Update on a timer and consumed by checkFinish2, which
		/// turns each into one message; the Done flags stop a flag from being raised again.
		/// </summary>
		private bool mGuideVoice1;
		private bool mGuideVoice2;
		private bool mGuideVoice1Done;
		private bool mGuideVoice2Done;
		private bool mSlideSe;
		private bool mSlideSeDone;
		/// <summary>
		/// Time.time at which gameStart began the guide clock; a negative value means the clock is
		/// not running.
		/// </summary>
		private float mGuideDispTime = -1f;

		[Space(15)]
		public float startPos = 800f;
		public float slideMax = 460f;
		public float outPos = 700f;
		public float fadeInStep = 5f;
		public float mes2Time = 2f;
		[Space(15)]
		public float fit = 10f;

		private bool mTapBegin;
		private float mStartX;
		private float mLeftX;
		private float mRightX;
		private float mStartLeftX;
		private float mStartRightX;
		private bool mLeftMove;
		private bool mRightMove;
		/// <summary>
		/// Animation start times taken from Time.time; a negative value means that animation is
		/// idle. Update runs at most one of them per frame.
		/// </summary>
		private float mTapUpTime;
		private float mUpTimeLeft;
		private float mUpTimeRight;
		private float mFitTimeLeft;
		private float mFitTimeRight;
		float mUpLeftX = 0f;
		float mUpRightX = 0f;

		/// <summary>
		/// Set once a panel has reached its target; a finished panel ignores further drags.
		/// </summary>
		private bool mLeftFinish;
		private bool mRightFinish;

		/// <summary>
		/// Current color indices 0 to 3 chosen by ResetColor; -1 until the first call.
		/// </summary>
		int mRightColor = -1;
		int mLeftColor = -1;

		private int mResult;
		Color mOverColor;

		/// <summary>
		/// Previous pair of indices, kept so ResetColor never repeats the same pair twice in a row
		/// in either order.
		/// </summary>
		private int mPrevRight = -1;
		private int mPrevLeft = -1;

		private static Color colorBack = new Color(1f,1f,1f);
		private static Color colorAka = new Color(1f,26f/255f,26f/255f);
		private static Color colorAo = new Color(30f/255f,80f/255f,1f);
		private static Color colorKiiro = new Color(1f,200f/255f,0f);
		private static Color colorShiro = new Color(1f,1f,1f);
		private static Color colorGray = new Color(153f/255f,153f/255f,153f/255f);
		private static Color colorTranparent = new Color(0f,0f,0f,0f);

		/// <summary>
		/// Per-color-index tints for the two sprite layers of each panel, indexed 0 to 3 like
		/// mLeftColor and mRightColor.
		/// </summary>
		private static Color[] colorSrc1 = {colorAka, colorAo, colorKiiro, colorShiro};
		private static Color[] colorSrc2 = {colorTranparent, colorTranparent, colorTranparent, colorGray};

		private static Color colorMurasaki = new Color(140f/255f,0f,1f);
		private static Color colorOrange = new Color(1f,102f/255f,0f);
		private static Color colorMomoIro = new Color(1f,150f/255f,140f/255f);
		private static Color colorMuzuIro = new Color(100f/255f,180f/255f,1f);
		private static Color colorMidori = new Color(0f,150f/255f,40f/255f);
		private static Color colorCreamIro = new Color(1f,220f/255f,130f/255f);

		/// <summary>
		/// Background color for a left/right index pair. The table is symmetric, so swapping the
		/// sides gives the same color.
		/// </summary>
		private static Color[,] colorOver = {
			{ colorAka,    colorMurasaki, colorOrange, colorMomoIro },
			{ colorMurasaki,   colorAo,   colorMidori, colorMuzuIro },
			{ colorOrange, colorMidori, colorKiiro,    colorCreamIro },
			{ colorMomoIro, colorMuzuIro, colorCreamIro, colorShiro }
		};

		/// <summary>
		/// Result code for each unordered pair, 0 to 5. The -1 diagonal is never read, because
		/// ResetColor always picks two different indices.
		/// </summary>
		private static int[,] resultCode = {
			{ -1,  0,  1, 2 },
			{  0, -1,  4, 3 },
			{  1,  4, -1, 5 },
			{  2,  3,  5,-1 },
		};

		private static eSoundID[] soundIdSrc = { eSoundID.ID_1, eSoundID.ID_2, eSoundID.ID_3, eSoundID.ID_4 };

		void Start ()
		{
			gameEnable = false;

			worldCamera = Camera.main;
			mGuideDispTime = -1f;
			mGuideVoice1 = false;
			mGuideVoice2 = false;
			mGuideVoice1Done = false;
			mGuideVoice2Done = false;

			// Panels start fully out at ±outPos, e.g. -700 and 700 with the defaults.
			mLeftX = -outPos;
			mRightX = outPos;
			SetPanel(mLeftX, mRightX);

			guideLeft.transform.localPosition = new Vector3(-slideMax, 0, 100);
			guideRight.transform.localPosition = new Vector3(slideMax, 0, 100);
			mFitTimeLeft = -1f;
			mFitTimeRight = -1f;
			mUpTimeLeft = -1f;
			mUpTimeRight = -1f;
			mTapUpTime = -1f;
			mTapBegin = false;
		}
		
		void Update ()
		{
			if (!gameEnable) return;

			if (mTapUpTime >= 0){
				float pass = Time.time-mTapUpTime;
				float MAX = 0.5f;
				float leftX = mLeftX;
				float rightX = mRightX;
				if (pass <= MAX){
					// (1 - cos) runs three full cycles in 0.5 s and gives an offset from 0 to 20
					// units, pushing both panels toward the center and back. E.g. at pass ≈ 0.083
					// s (half a cycle) the offset peaks at 20.
					leftX = mLeftX + (-Mathf.Cos(pass/MAX*Mathf.PI*2f*3f)+1f)*10f;
					rightX = mRightX - (-Mathf.Cos(pass/MAX*Mathf.PI*2f*3f)+1f)*10f;
				} else {
					mTapUpTime = -1f;
					DispGuide();
				}
				SetPanel(leftX, rightX);
			}
			else
			if (mFitTimeLeft >= 0){
				float pass = Time.time-mFitTimeLeft;
				float MAX = 0.5f;
				float leftX = mLeftX;
				if (pass <= MAX){
					// |sin| over 0 to 4π gives four bounces of up to 50 units outward from the
					// left target, after which the position snaps exactly to -slideMax.
					leftX = mLeftX-Mathf.Abs(Mathf.Sin(pass/MAX*Mathf.PI*2f*2f))*50f;
				} else {
					mLeftX = -slideMax;
					mFitTimeLeft = -1f;
					DispGuide();
				}
				SetPanel(leftX, mRightX);
			}
			else
			if (mFitTimeRight >= 0){
				float pass = Time.time-mFitTimeRight;
				float MAX = 0.5f;
				float rightX = mRightX;
				if (pass <= MAX){
					// Mirror of the left settle bounce, moving outward to the right.
					rightX = mRightX+Mathf.Abs(Mathf.Sin(pass/MAX*Mathf.PI*2f*2f))*50f;
				} else {
					mRightX = slideMax;
					mFitTimeRight = -1f;
					DispGuide();
				}
				SetPanel(mLeftX, rightX);
			}
			else
			if (mUpTimeLeft >= 0){
				float leftX = mLeftX;
				// Springs a released panel inward at 500 units per second. Once it reaches
				// -slideMax, it clamps there, marks the side finished and hands over to the settle
				// bounce.
				leftX += Time.deltaTime * 500f;
				if (leftX >= -slideMax){
					mUpTimeLeft = -1f;
					leftX = -slideMax;
					guideLeft.SetActive(false);
					mLeftFinish = true;
					mFitTimeLeft = Time.time;
					DispGuide();
				}
				mLeftX = leftX;
				SetPanel(mLeftX, mRightX);
			}
			else
			if (mUpTimeRight >= 0){
				float rightX = mRightX;
				rightX -= Time.deltaTime * 500f;
				if (rightX <= slideMax){
					mUpTimeRight = -1f;
					rightX = slideMax;
					guideRight.SetActive(false);
					mRightFinish = true;
					mFitTimeRight = Time.time;
					DispGuide();
				}
				mRightX = rightX;
				SetPanel(mLeftX, mRightX);
			}
			else
			{
				// Input is read only when no animation is pending, so a drag cannot fight an
				// animation.
				TouchData touch = Input.GetTouch();
				if (touch.phase == TouchPhase.Began){
					mTapBegin = true;

					Vector3 point = worldCamera.ScreenToWorldPoint(touch.GetPos());
					// Scales world x by 360 into panel units so the touch can be compared with
					// mLeftX and mRightX.
					mStartX = point.x*720f/2f;

					mStartLeftX = mLeftX;
					mStartRightX = mRightX;
					// The side is chosen by which side of the midpoint between the panels the
					// touch starts on. E.g. with panels at -700 and 700 the midpoint is 0, so a
					// touch at x < 0 drags the left panel.
					mLeftMove = mStartX < (mLeftX+mRightX)/2f;
					mRightMove = !mLeftMove;
					guideLeft.SetActive( mLeftMove && !mLeftFinish);
					guideRight.SetActive(!mLeftMove && !mRightFinish);
					if (arrowLeft != null) arrowLeft.SetActive(false);
					if (arrowRight != null) arrowRight.SetActive(false);
					fingerLeft.SetActive(false);
					fingerRight.SetActive(false);
				}
				if (touch.phase == TouchPhase.Moved && mTapBegin){
					Vector3 point = worldCamera.ScreenToWorldPoint(touch.GetPos());
					float move = point.x*720f/2f;
					if (mLeftMove){
						if (!mLeftFinish){
							// The drag is applied relative to where both the finger and the panel
							// started. The clamps below let the left panel only move inward (never
							// back out) and never past -slideMax.
							float leftX = mStartLeftX+(move-mStartX);
							if (leftX > -slideMax){
								leftX = -slideMax;
							}
							if (leftX < mLeftX){
								leftX = mLeftX;
							}
							// Any real movement requests the slide sound and marks both guide
							// voices done, so the timed guide voices no longer fire once the
							// player is sliding.
							if (mLeftX != leftX){
								mSlideSe = true;
								mSlideSeDone = false;
								mGuideVoice1Done = true;
								mGuideVoice2Done = true;
							}
							mLeftX = leftX;
							// Landing exactly on the target by dragging finishes the side right
							// away and starts the settle bounce.
							if (mLeftX == -slideMax){
								mFitTimeLeft = Time.time;
								mLeftFinish = true;
								guideLeft.SetActive(false);
							}
						}
					}
					else {
						if (!mRightFinish){
							// Mirror of the left drag: the right panel can only decrease toward
							// slideMax.
							float rightX = mStartRightX+(move-mStartX);
							if (rightX < slideMax){
								rightX = slideMax;
							}
							if (rightX > mRightX){
								rightX = mRightX;
							}
							if (mRightX != rightX){
								mSlideSe = true;
								mSlideSeDone = false;
								mGuideVoice1Done = true;
								mGuideVoice2Done = true;
							}
							mRightX = rightX;
							if (mRightX == slideMax){
								mFitTimeRight = Time.time;
								mRightFinish = true;
								guideRight.SetActive(false);
							}
						}
					}
					SetPanel(mLeftX, mRightX);
				}
				if (touch.phase == TouchPhase.Ended){
					if (mTapBegin){
						if (mLeftMove || mRightMove){
							mUpLeftX = mLeftX;
							mUpRightX = mRightX;
							
							// E.g. slideMax 460 and fit 10: a left panel released at -465 springs
							// in to -460, while one released at -480 stays there and its guide is
							// hidden.
							if (mLeftMove && (mUpLeftX > -(slideMax+fit))){
								if (!mLeftFinish){
									mUpTimeLeft = Time.time;
								}
							} else {
								guideLeft.SetActive(false);
							}
							if (mRightMove && (mUpRightX < (slideMax+fit))){
								if (!mRightFinish){
									mUpTimeRight = Time.time;
								}
							} else {
								guideRight.SetActive(false);
							}
							// The shake runs only when no spring started, a panel moved at least
							// 20 units during this touch, and the left position ended beyond the
							// right one.
							if (mUpTimeLeft < 0 && mUpTimeRight < 0){
								if ((Mathf.Abs(mStartLeftX-mLeftX) >= 20f) || (Mathf.Abs(mStartRightX-mRightX) >= 20f)){
									if (mLeftX > mRightX){
										mTapUpTime = Time.time;
									}
								}
							}
						}
						mLeftMove = false;
						mRightMove = false;
						DispGuide();
					}
					mTapBegin = false;
				}
				if (touch.phase == TouchPhase.Canceled){
					mTapBegin = false;
				}
			}

			// Raises each guide-voice flag once its delay since gameStart has passed, unless a
			// drag has already marked it done.
			if (mGuideDispTime >= 0){
				float pass = Time.time-mGuideDispTime;
				if (pass > mes1Time){
					if (!mGuideVoice1Done){
						mGuideVoice1 = true;
						mGuideVoice1Done = false;
					}
				}
				if (pass > mes2Time){
					if (!mGuideVoice2Done){
						mGuideVoice2 = true;
						mGuideVoice2Done = false;
					}
				}
			}
		}

		/// <summary>
		/// Arrows and fingers appear only while no spring, settle or shake animation is pending,
		/// and only for sides not yet finished.
		/// </summary>
		void DispGuide () 
		{
			bool showLeft = (mUpTimeLeft < 0) && (mUpTimeRight < 0) && (mFitTimeLeft < 0) && (mFitTimeRight < 0) && (mTapUpTime < 0) && !mLeftFinish;
			bool showRight = (mUpTimeLeft < 0) && (mUpTimeRight < 0) && (mFitTimeLeft < 0) && (mFitTimeRight < 0) && (mTapUpTime < 0) && !mRightFinish;
			if (arrowLeft != null) arrowLeft.SetActive(showLeft);
			if (arrowRight != null) arrowRight.SetActive(showRight);
			fingerLeft.SetActive(showLeft);
			fingerRight.SetActive(showRight);
		}
		
		/// <summary>
		/// While the panels have not crossed, each panel's second layer sits 5 units inward of the
		/// first and the white object shows. Once they cross, the two panels' positions swap
		/// between the objects and the white object is hidden.
		/// </summary>
		private void SetPanel (float lx, float rx)
		{
			if (lx < rx){
				colorLeft1.transform.localPosition = new Vector3(lx, 0, 100);
				colorLeft2.transform.localPosition = new Vector3(lx+5, 0, 100);
				colorRight1.transform.localPosition = new Vector3(rx, 0, 100);
				colorRight2.transform.localPosition = new Vector3(rx-5, 0, 100);
				white.SetActive(true);
			}
			else {
				colorLeft1.transform.localPosition = new Vector3(rx, 0, 100);
				colorLeft2.transform.localPosition = new Vector3(rx-5, 0, 100);
				colorRight1.transform.localPosition = new Vector3(lx, 0, 100);
				colorRight2.transform.localPosition = new Vector3(lx+5, 0, 100);
				white.SetActive(false);
			}
		}

		private void StartScroll(GameObject go)
		{
			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}

		public void resetPosition(GameObject go)
		{
			mLeftX = -outPos;
			mRightX = outPos;
			SetPanel(mLeftX, mRightX);

			mLeftFinish = false;
			mRightFinish = false;
			mLeftMove = false;
			mRightMove = false;

			// Clears the finish and move flags so a new round can be dragged. The timers are not
			// touched here.
			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}

		public void gameStart(GameObject go)
		{
			// Each finger tween is disabled, rewound and replayed forward, so the hint animation
			// restarts from its first frame every round.
			UITweener[] tweener1 = fingerLeft.GetComponents<UITweener>();
			foreach (UITweener t in tweener1) {
				t.enabled = false;
				t.ResetToBeginning();
				t.Play(true);
			}
			UITweener[] tweener2 = fingerRight.GetComponents<UITweener>();
			foreach (UITweener t in tweener2) {
				t.enabled = false;
				t.ResetToBeginning();
				t.Play(true);
			}
			if (arrowLeft != null) arrowLeft.SetActive(true);
			if (arrowRight != null) arrowRight.SetActive(true);
			fingerLeft.SetActive(true);
			fingerRight.SetActive(true);

			mTapBegin = false;

			mFitTimeLeft = -1f;
			mFitTimeRight = -1f;
			mUpTimeLeft = -1f;
			mUpTimeRight = -1f;

			gameEnable = true;
			// Starts the guide-voice clock that Update compares against mes1Time and mes2Time.
			mGuideDispTime = Time.time;
			mGuideVoice1Done = false;
			mGuideVoice2Done = false;

			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}
		
		public void ResetColor(GameObject go)
		{
			// Blocks input until gameStart enables it again.
			gameEnable = false;

			int leftColor = Random.Range(0,4);
			int rightColor = Random.Range(0,4);
			// Redraws the right index until it differs from the left.
			while (leftColor == rightColor){
				rightColor = Random.Range(0,4);
			}
			// Rerolls both indices while the pair equals the previous one in either order. E.g.
			// with a previous pair (0,2), drawing (2,0) is rejected. The -1 start values let the
			// first call pass at once.
			while (mPrevLeft == leftColor && mPrevRight == rightColor || mPrevLeft == rightColor && mPrevRight == leftColor){
				leftColor = Random.Range(0,4);
				rightColor = Random.Range(0,4);
				while (leftColor == rightColor){
					rightColor = Random.Range(0,4);
				}
			}
			mPrevLeft = leftColor;
			mPrevRight = rightColor;

			mRightColor = rightColor;
			mLeftColor = leftColor;
			colorLeft1.GetComponent<UISprite>().color = colorSrc1[leftColor];
			colorLeft2.GetComponent<UISprite>().color = colorSrc2[leftColor];
			colorRight1.GetComponent<UISprite>().color = colorSrc1[rightColor];
			colorRight2.GetComponent<UISprite>().color = colorSrc2[rightColor];

			mOverColor = colorOver[leftColor, rightColor];
			back.GetComponent<UISprite>().color = mOverColor;

			// mResult is held until checkFinish2 reports it as the final message value.
			mResult = resultCode[leftColor, rightColor];

			dataFadeLeft2.SetSndId(soundIdSrc[leftColor]);
			dataFadeRight2.SetSndId(soundIdSrc[rightColor]);

			GameObject charaObj = null;
			string charaName = null;
			// The animation side suffix is random for results 0 and 4. For the other results it
			// depends on which side holds a given color index. E.g. result 1 comes from indices 0
			// and 2, and the suffix is "R" when the left index is 0 and "L" otherwise.
			string anim_suffix = Random.Range(0, 2) != 0 ? "R" : "L";
			switch(mResult) {
				case 0:
					charaObj = animBaikin1;
					charaName = "baikin";
					spineAnimMurasaki2.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_action01");
					spineAnimMurasaki3.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_loop01");
					break;
				case 1:
					charaObj = animDokin1;
					charaName = "dokin";
					anim_suffix = leftColor != 0 ? "L" : "R";
					spineAnimOrange2.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_action01");
					spineAnimOrange3.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_loop01");
					break;
				case 2:
					charaObj = animAkatyan1;
					charaName = "akatyan";
					anim_suffix = leftColor != 0 ? "L" : "R";
					spineAnimMomoiro2.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_action01");
					spineAnimMomoiro3.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_loop01");
					break;
				case 3:
					charaObj = animKokin1;
					charaName = "kokin";
					anim_suffix = leftColor != 1 ? "L" : "R";
					spineAnimMizuiro2.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_action01");
					spineAnimMizuiro3.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_loop01");
					break;
				case 4:
					charaObj = animMeron1;
					charaName = "meron";
					spineAnimMidori2.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_action01");
					spineAnimMidori3.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_loop01");
					break;
				case 5:
					charaObj = animKurimu1;
					charaName = "kurimu";
					anim_suffix = leftColor != 2 ? "L" : "R";
					spineAnimCream2.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_action01");
					spineAnimCream3.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_loop01");
					break;
			}
			// charaObj is set by every case, because distinct indices always give a result from 0
			// to 5.
			dataActiveColor.SetEnableList(0, charaObj);
			dataActiveColor.SetSpineObj(charaObj.GetComponent<SkeletonAnimation>());
			spineAnimActiveColor.SetAnimName("G-1_"+charaName+"_"+anim_suffix+"_start");

			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}

		public void ActiveColorLeft(GameObject go)
		{
			// Exactly one of the four left-side objects is active, matching mLeftColor.
			aka_left.SetActive(mLeftColor == 0);
			ao_left.SetActive(mLeftColor == 1);
			kiiro_left.SetActive(mLeftColor == 2);
			shiro_left.SetActive(mLeftColor == 3);

			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}

		public void ActiveColorRight(GameObject go)
		{
			aka_right.SetActive(mRightColor == 0);
			ao_right.SetActive(mRightColor == 1);
			kiiro_right.SetActive(mRightColor == 2);
			shiro_right.SetActive(mRightColor == 3);

			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}

		public void checkFinish(GameObject go)
		{
			StartCoroutine(checkFinish2(go));
		}
		public IEnumerator checkFinish2(GameObject re)
		{
			// Polls every frame until both panels rest on their targets and no spring or settle
			// animation is pending. Meanwhile it forwards each raised flag exactly once as message
			// 6, 7 or 8.
			while (mLeftX < -slideMax || mRightX > slideMax || mFitTimeLeft >= 0 || mFitTimeRight >= 0 || mUpTimeLeft >= 0 || mUpTimeRight >= 0){
				if (mGuideVoice1){
					mGuideVoice1 = false;
					mGuideVoice1Done = true;
					re.SendMessage("OnReturnSendMessage", 6, SendMessageOptions.DontRequireReceiver);
				}
				if (mGuideVoice2){
					mGuideVoice2 = false;
					mGuideVoice2Done = true;
					re.SendMessage("OnReturnSendMessage", 7, SendMessageOptions.DontRequireReceiver);
				}
				if (mSlideSe){
					mSlideSe = false;
					mSlideSeDone = true;
					re.SendMessage("OnReturnSendMessage", 8, SendMessageOptions.DontRequireReceiver);
				}
				yield return null;
			}
			// Disables input and hides all guides before reporting the result code 0 to 5.
			gameEnable = false;
			guideLeft.SetActive(false);
			guideRight.SetActive(false);
			if (arrowLeft != null) arrowLeft.SetActive(false);
			if (arrowRight != null) arrowRight.SetActive(false);
			fingerLeft.SetActive(false);
			fingerRight.SetActive(false);

			re.SendMessage("OnReturnSendMessage", mResult, SendMessageOptions.DontRequireReceiver);
		}

		public void finish(GameObject go)
		{
			StartCoroutine(finish2(go));
		}
		public IEnumerator finish2(GameObject re)
		{
			// Waits one frame before replying.
			yield return null;
			re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}

		public void fadeOut(GameObject go)
		{
			StartCoroutine(fadeOut2(go));
		}

		public IEnumerator fadeOut2(GameObject re)
		{
			yield return null;
			
			float step = 20f;
			// Moves both panels outward 20 units per frame, mirrored around the center. E.g. from
			// -460 to -700 that takes 12 frames (-460, -480, …, -680). mLeftX and mRightX are not
			// updated here.
			for (float x = -slideMax; x > -outPos; x -= step){
				SetPanel(x, -x);
				yield return null;
			}
			re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}
		
		public void fadeInLeft(GameObject go)
		{
			StartCoroutine(fadeInLeft2(go));
		}

		public IEnumerator fadeInLeft2(GameObject re)
		{
			yield return null;

			// Steps the left panel by fadeInStep each frame from -outPos while it stays at or
			// below -startPos, storing each step in mLeftX so later drags start from there.
			for (float x = -outPos; x <= -startPos; x += fadeInStep){
				mLeftX = x;
				SetPanel(x, mRightX);
				yield return null;
			}
			re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}

		public void fadeInRight(GameObject go)
		{
			StartCoroutine(fadeInRight2(go));
		}

		public IEnumerator fadeInRight2(GameObject re)
		{
			yield return null;
			
			// Mirror of fadeInLeft2 for the right panel, storing the negated position in mRightX.
			for (float x = -outPos; x <= -startPos; x += fadeInStep){
				mRightX = -x;
				SetPanel(mLeftX, mRightX);
				yield return null;
			}
			re.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}
	}
}
