/*
 * Sets up one round of a quiz that shows a character and offers four color buttons. SetPanel picks
 * one of nine questions not asked in the last three rounds. It points the shared title, ok and
 * finish data at that question's animation object and animation names, then deals the question's
 * four colors onto the buttons in shuffled order. Each button step is chained to the step for its
 * color, and each color step to stepOk or stepNg depending on whether it matches the first entry
 * of the question's choices row. It replies 0 to the given object when done.
 */
using UnityEngine;

namespace pack6_item6
{
	public class StartUp : MonoBehaviour
	{
	//------------------------------
	//Animation
	//------------------------------
		
		public GameObject animAkatyan;
		public GameObject animAnpan;
		public GameObject animBaga;
		public GameObject animBaikin;
		public GameObject animBatako;
		public GameObject animKurimu;
		public GameObject animMeron;
		public GameObject animRoru;
		public GameObject animSL;
	
	//------------------------------
	//Seikai_Anim
	//------------------------------
	
		[Space(15)]
		public GameObject		seikai_aka;
		public GameObject		seikai_kuro;
		public GameObject		seikai_murasaki;
		public GameObject		seikai_ao;
		public GameObject		seikai_kiiro;
		public GameObject		seikai_midori;
		public GameObject		seikai_shiro;
		public GameObject		seikai_chairo;
		public GameObject		seikai_momoiro;
		public GameObject		seikai_kimidori;

	//------------------------------
	//Button
	//------------------------------
		
		[Space(15)]
		public GameObject		button1;
		public GameObject		button2;
		public GameObject		button3;
		public GameObject		button4;
		
	//------------------------------
	//Button_on
	//------------------------------
		
		[Space(15)]
		public GameObject		button1on;
		public GameObject		button2on;
		public GameObject		button3on;
		public GameObject		button4on;
		
	//------------------------------
	//MultiTouchData
	//------------------------------

		[Space(15)]
		public MultiTouchData	multiTouchData1;
		public MultiTouchData	multiTouchData2;
		public MultiTouchData	multiTouchData3;
		public MultiTouchData	multiTouchData4;

	//------------------------------
	//ActionGameCoreStep
	//------------------------------
		
		[Space(15)]
		public ActionGameCoreStep stepButton1;
		public ActionGameCoreStep stepButton2;
		public ActionGameCoreStep stepButton3;
		public ActionGameCoreStep stepButton4;
		
		//========================
		//Under0
		//========================
		
		[Space(15)]
		public ActionGameCoreStep stepShiro;
		public ActionGameCoreStep stepKiiro;
		public ActionGameCoreStep stepOrange;
		public ActionGameCoreStep stepMomoiro;
		
		//========================
		//Under1
		//========================

		public ActionGameCoreStep stepAka;
		public ActionGameCoreStep stepMurasaki;
		public ActionGameCoreStep stepAo;
		public ActionGameCoreStep stepKimidori;
		
		//========================
		//Under2
		//========================

		public ActionGameCoreStep stepMidori;
		public ActionGameCoreStep stepChairo;
		public ActionGameCoreStep stepKuro;
		
	//------------------------------
	//DataList
	//------------------------------
		
		[Space(15)]
		public ActionGameCoreData		data2;
		public ActionSpineData			spineAnim2;
		
		/// <summary>
		/// SetPanel retargets these, like the ok and finish data below, to the selected question's
		/// animation object.
		/// </summary>
		public ActionGameCoreData		dataTitle6;
		public ActionSpineData			spineAnimTitle61;
		public ActionSpineData			spineAnimTitle62;

	//------------------------------
	//Control
	//------------------------------

		//========================
		//Q_Clear
		//========================

		[Space(15)]
		[Space(15)]
		public ActionGameCoreStep stepOk;
		public ActionGameCoreStep stepNg;
		
		[Space(15)]
		public ActionGameCoreData		data_Ok1;
		public ActionSpineData			spineAnim_Ok1;

		//========================
		//Finish
		//========================
		
		public ActionGameCoreData		data_finish1;
		public ActionSpineData			spineAnim_finish11;
		public ActionSpineData			spineAnim_finish12;
		
		public ActionGameCoreData		data_finish2a;
		
		public ActionGameCoreData		data_finish4;
		public ActionSpineData			spineAnim_finish41;
		public ActionSpineData			spineAnim_finish42;

		//========================
		//Debug
		//========================
		
		public ActionGameCoreData		data_ng1;

		
		static string[] question_name = new string[9]{
			"chestnut",
			"orange",
			"peach",
			"moti",
			"green_peppers",
			"chick",
			"ari",
			"apple",
			"fish"
		};

		/// <summary>
		/// Indexed by (int)COLORS to build button sprite names, so its eleven entries must follow
		/// enum order; for example, AO (value 6) gives G-7_button_06.
		/// </summary>
		static string[] color_no = new string[11]{
			"00",
			"01",
			"02",
			"03",
			"04",
			"murasaki",
			"06",
			"kimidori",
			"08",
			"09",
			"10"
			};

		/// <summary>
		/// The values run from 0 to 10 in declaration order. SetPanel uses them as indexes into
		/// color_no and into its local steps array, so reordering here changes both lookups.
		/// </summary>
		enum COLORS
		{
			SHIRO,
			KIIRO,
			ORANGE,
			MOMOIRO,
			
			AKA,
			MURASAKI,
			AO,
			KIMIDORI,
			
			MIDORI,
			CHAIRO,
			KURO,
		};
		
		/// <summary>
		/// Each row is a question index, and column 0 holds the correct color. Every row holds four
		/// distinct colors, so exactly one button leads to stepOk.
		/// </summary>
		static COLORS[,] choices =new COLORS[9,4]{
			{COLORS.AKA, COLORS.MURASAKI, COLORS.ORANGE, COLORS.MIDORI},
			{COLORS.KURO, COLORS.MURASAKI, COLORS.CHAIRO, COLORS.MIDORI},
			{COLORS.MURASAKI, COLORS.ORANGE, COLORS.KIMIDORI, COLORS.AKA},
			{COLORS.AO, COLORS.KIMIDORI, COLORS.AKA, COLORS.SHIRO},
			{COLORS.KIIRO, COLORS.MIDORI, COLORS.AKA, COLORS.AO},
			{COLORS.KIMIDORI, COLORS.AO, COLORS.KIIRO, COLORS.MURASAKI},
			{COLORS.SHIRO, COLORS.KIIRO, COLORS.KURO, COLORS.MOMOIRO},
			{COLORS.CHAIRO, COLORS.MIDORI, COLORS.AKA, COLORS.ORANGE},
			{COLORS.MOMOIRO, COLORS.AKA, COLORS.AO, COLORS.SHIRO}
		};

		/// <summary>
		/// Holds the last three question indexes, newest first. A value of -1 marks an empty place
		/// that rejects nothing.
		/// </summary>
		int mPrevQ1 = -1;
		int mPrevQ2 = -1;
		int mPrevQ3 = -1;

		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		private void SetPanel(GameObject go)
		{
			//直近3問と重複しないように問題を出す
			int selectQ = Random.Range(0, 9);
			// With nine questions and at most three excluded, at least six values are accepted;
			// for example, a history of 4, 7, 1 leaves 0, 2, 3, 5, 6 and 8.
			while((selectQ == mPrevQ1) || (selectQ == mPrevQ2) || (selectQ == mPrevQ3))
			{
				selectQ = Random.Range(0, 9);
			}
			// The oldest entry is shifted out before selectQ is stored, which keeps the history at
			// three entries.
			mPrevQ3 = mPrevQ2;
			mPrevQ2 = mPrevQ1;
			mPrevQ1 = selectQ;

			GameObject seikaiAnim = null;
			string qname = null;
			eSoundID soundId = eSoundID.ID_Invalid;
			GameObject seikai = null;

			// Each case supplies the animation object, the name used in every G-6_ animation name,
			// the sound for data_finish1 and the seikai object. The seikai color matches column 0
			// of the same choices row.
			switch(selectQ)
			{
			case 0:
				seikaiAnim = animAnpan;
				qname = "anpan";
				soundId = eSoundID.ID_17;
				seikai = seikai_aka;
				break;
				
			case 1:
				seikaiAnim = animSL;
				qname = "SL";
				soundId = eSoundID.ID_18;
				seikai = seikai_kuro;
				break;
				
			case 2:
				seikaiAnim = animBaikin;
				qname = "baikin";
				soundId = eSoundID.ID_19;
				seikai = seikai_murasaki;
				break;

			case 3:
				seikaiAnim = animRoru;
				qname = "roru";
				soundId = eSoundID.ID_20;
				seikai = seikai_ao;
				break;

			case 4:
				seikaiAnim = animKurimu;
				qname = "kurimu";
				soundId = eSoundID.ID_21;
				seikai = seikai_kiiro;
				break;

			case 5:
				seikaiAnim = animMeron;
				qname = "meron";
				soundId = eSoundID.ID_22;
				seikai = seikai_kimidori;
				break;

			case 6:
				seikaiAnim = animBatako;
				qname = "batako";
				soundId = eSoundID.ID_23;
				seikai = seikai_shiro;
				break;

			case 7:
				seikaiAnim = animBaga;
				qname = "baga";
				soundId = eSoundID.ID_24;
				seikai = seikai_chairo;
				break;

			case 8:
				seikaiAnim = animAkatyan;
				qname = "akatyan";
				soundId = eSoundID.ID_25;
				seikai = seikai_momoiro;
				break;
			}

			// selectQ is always 0 to 8 here, so seikaiAnim is set, and every GetComponent below
			// needs it to carry a SkeletonAnimation.
			data2.SetEnableList(0, seikaiAnim);
			data2.SetSpineObj(seikaiAnim.GetComponent<SkeletonAnimation>());
			spineAnim2.SetAnimName("G-6_" + qname + "_start");

			// Suffixes by use: action01/loop01 for the title and finish4, action02 for ok, and
			// action03/loop03 for finish1. Question 0, for example, gives G-6_anpan_action02.
			dataTitle6.SetSpineObj(seikaiAnim.GetComponent<SkeletonAnimation>());
			spineAnimTitle61.SetAnimName("G-6_" + qname + "_action01");
			spineAnimTitle62.SetAnimName("G-6_" + qname + "_loop01");
			
			data_finish4.SetEnableList(0, seikaiAnim);
			data_finish4.SetSpineObj(seikaiAnim.GetComponent<SkeletonAnimation>());
			spineAnim_finish41.SetAnimName("G-6_" + qname + "_action01");
			spineAnim_finish42.SetAnimName("G-6_" + qname + "_loop01");
			
			data_Ok1.SetSpineObj(seikaiAnim.GetComponent<SkeletonAnimation>());
			spineAnim_Ok1.SetAnimName("G-6_" + qname + "_action02");
						
			data_finish1.SetSpineObj(seikaiAnim.GetComponent<SkeletonAnimation>());
			data_finish1.SetSndId(soundId);
			spineAnim_finish11.SetAnimName("G-6_" + qname + "_action03");
			spineAnim_finish12.SetAnimName("G-6_" + qname + "_loop03");
			
			data_finish2a.SetSpineObj(seikaiAnim.GetComponent<SkeletonAnimation>());
			
			// data_ng1 may be left unassigned; only when it is set does it receive the answer's
			// seikai object.
			if(data_ng1 != null)
			{
				data_ng1.SetEnableList(0, seikai);
			}


			COLORS[] colors = new COLORS[4];
			for(int i = 0; i < 4; i++)
			{
				colors[i] = choices[selectQ, i];
			}
			// The answer is read before the shuffle, which can move it onto any button.
			COLORS ok = colors[0];

			//10回ランダムに入れ替える
			for(int loop = 0; loop < 10; loop++)
			{
				// The two indices are drawn independently, so a swap may hit the same position and
				// change nothing.
				int change0 = Random.Range(0, 4);
				int change1 = Random.Range(0, 4);

				COLORS temp = colors[change0];
				colors[change0] = colors[change1];
				colors[change1] = temp;
			}

			// Button N shows colors[N-1], and the on sprites use the same order, so a button's
			// plain and pressed sprites show the same color.
			button1.GetComponent<UISprite>().spriteName = "G-7_button_" + color_no[(int)(colors[0])];
			button2.GetComponent<UISprite>().spriteName = "G-7_button_" + color_no[(int)(colors[1])];
			button3.GetComponent<UISprite>().spriteName = "G-7_button_" + color_no[(int)(colors[2])];
			button4.GetComponent<UISprite>().spriteName = "G-7_button_" + color_no[(int)(colors[3])];
			
			button1on.GetComponent<UISprite>().spriteName = "G-7_button_on_" + color_no[(int)(colors[0])];
			button2on.GetComponent<UISprite>().spriteName = "G-7_button_on_" + color_no[(int)(colors[1])];
			button3on.GetComponent<UISprite>().spriteName = "G-7_button_on_" + color_no[(int)(colors[2])];
			button4on.GetComponent<UISprite>().spriteName = "G-7_button_on_" + color_no[(int)(colors[3])];
			
			// Must list the steps in COLORS order, because (int)colors[i] indexes this array.
			ActionGameCoreStep[] steps = new ActionGameCoreStep[11]{
				stepShiro, stepKiiro, stepOrange, stepMomoiro,
				stepAka, stepMurasaki, stepAo, stepKimidori,
				stepMidori, stepChairo, stepKuro	
			};
			stepButton1.SetGotoStep(steps[(int)(colors[0])]);
			stepButton2.SetGotoStep(steps[(int)(colors[1])]);
			stepButton3.SetGotoStep(steps[(int)(colors[2])]);
			stepButton4.SetGotoStep(steps[(int)(colors[3])]);
			
			// All eleven color steps are rewired on every call, including those not on any button,
			// so no stepOk link from an earlier question remains.
			stepShiro.SetGotoStep((ok == COLORS.SHIRO)? stepOk : stepNg);
			stepKiiro.SetGotoStep((ok == COLORS.KIIRO)? stepOk : stepNg);
			stepOrange.SetGotoStep((ok == COLORS.ORANGE)? stepOk : stepNg);
			stepMomoiro.SetGotoStep((ok == COLORS.MOMOIRO)? stepOk : stepNg);
			stepAka.SetGotoStep((ok == COLORS.AKA)? stepOk : stepNg);
			stepMurasaki.SetGotoStep((ok == COLORS.MURASAKI)? stepOk : stepNg);
			stepAo.SetGotoStep((ok == COLORS.AO)? stepOk : stepNg);
			stepKimidori.SetGotoStep((ok == COLORS.KIMIDORI)? stepOk : stepNg);
			stepMidori.SetGotoStep((ok == COLORS.MIDORI)? stepOk : stepNg);
			stepChairo.SetGotoStep((ok == COLORS.CHAIRO)? stepOk : stepNg);
			stepKuro.SetGotoStep((ok == COLORS.KURO)? stepOk : stepNg);


			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);		
		}
	}
}
