/*
 * Sets up one round of a colour quiz. SetPanel picks one of nine questions, never one of the last
 * three asked, and shuffles that question's four candidate colours onto the four buttons. Each
 * button's step is pointed at the step for its colour, and each colour step is pointed at stepOk
 * or stepNg depending on whether it is the question's answer. The chosen question also sets the
 * Spine animation names and the answer image that data_Ng1 enables. The round is then reported to
 * the given object through OnReturnSendMessage. The three previous-question fields are the only
 * state kept between rounds.
 */
using UnityEngine;

namespace pack6_item5 {
	/// <summary>
	/// 12_illust_colour_card 初期設定
	/// </summary>
public class StartUp : MonoBehaviour {
	
	//-----------------------------------------------
	//Inspector OPEN

	[Space(15)]
	public GameObject	seikai_chairo;
	/// <summary>
	/// There is one answer image per question; SetPanel hands the one that matches the chosen
	/// question to data_Ng1.
	/// </summary>
	public GameObject 	seikai_orange;
	public GameObject 	seikai_momoiro;
	public GameObject 	seikai_shiro;
	public GameObject 	seikai_midori;
	public GameObject 	seikai_kiiro;
	public GameObject 	seikai_kuro;
	public GameObject 	seikai_aka;
	public GameObject 	seikai_ao;


	[Space(15)]
	public GameObject button1	= null;			///< UIボタン1
	public GameObject button2	= null;			///< UIボタン
	public GameObject button3	= null;			///< UIボタン
	public GameObject button4	= null;			///< UIボタン

	[Space(15)]
	public GameObject button1on = null;			///< UIボタン1	ON後
	public GameObject button2on = null;			///< UIボタン	ON後
	public GameObject button3on = null;			///< UIボタン	ON後
	public GameObject button4on = null;			///< UIボタン	ON後
	
	[Space(15)]
	public MultiTouchData multiTouchData1 = null;	///< 戻る場合は停止を行う
	public MultiTouchData multiTouchData2 = null;	///< 戻る場合は停止を行う
	public MultiTouchData multiTouchData3 = null;	///< 戻る場合は停止を行う
	public MultiTouchData multiTouchData4 = null;	///< 戻る場合は停止を行う

	[Space(15)]
	public ActionGameCoreStep stepButton1	= null;	///< スキップ
	public ActionGameCoreStep stepButton2	= null;	///< スキップ
	public ActionGameCoreStep stepButton3	= null;	///< スキップ
	public ActionGameCoreStep stepButton4	= null;	///< スキップ

	[Space(15)]
	public ActionGameCoreStep stepShiro		= null;	///< Spineの情報をチェック用
	/// <summary>
	/// These are the colour steps, one per COLORS value; SetPanel lists them in enum order, so a
	/// colour's integer value indexes its step.
	/// </summary>
	public ActionGameCoreStep stepKiiro		= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepOrange	= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepMomoiro	= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepAka		= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepMurasaki	= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepAo		= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepKimidori	= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepMidori	= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepChairo	= null;	///< Spineの情報をチェック用
	public ActionGameCoreStep stepKuro		= null;	///< Spineの情報をチェック用


	[Space(15)]
	public ActionSpineData	spineAnim_start2;			///< actionで利用する変数
	public ActionSpineData	spineAnim_finish3;			///< actionで利用する変数

	[Space(15)]
	public ActionGameCoreStep stepOk;					///< 正解した時
	public ActionGameCoreStep stepNg;					///< 不正解した時
	

	[Space(15)]
	public ActionGameCoreData data_Ng1;					///< 不正解した時
	
	[Space(15)]
	public ActionSpineData	spineAnim_Ok1;				///< actionで利用する変数
	public ActionSpineData	spineAnim_Ng1;				///< actionで利用する変数
	public ActionSpineData	spineAnim_Ng3;				///< actionで利用する変数

	//Inspector CLOSE
	//-----------------------------------------------


	private enum COLORS {
		/// <summary>
		/// This order must match color_no and the step list in SetPanel, because a colour's integer
		/// value indexes both.
		/// </summary>
		SHIRO=0,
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
	}

	/// <summary>
	/// These hold the last three questions asked, newest first; -1 matches no question, so the
	/// first rounds are unrestricted.
	/// </summary>
	private int			mPrevQ1 = -1;
	private int			mPrevQ2 = -1;
	private int			mPrevQ3 = -1;

	/// <summary>
	/// Indexed by question number 0 to 8, in the same order as the rows of choices and the cases of
	/// the answer-image switch.
	/// </summary>
	static string[] question_name = {
		"chestnut",
		"orange",
		"peach",
		"moti",
		"green_peppers",
		"chick",
		"ari",
		"apple",
		"fish",
	};

	/// <summary>
	/// Two-digit suffix for each colour, indexed by the colour's integer value and used to build
	/// the button sprite names.
	/// </summary>
	static string[] color_no = {
		"00",	// SHIRO
		"01",	// KIIRO
		"02",	// ORANGE
		"03",	// MOMOIRO
		"04",	// AKA
		"05",	// MURASAKI
		"06",	// AO
		"07",	// KIMIDORI
		"08",	// MIDORI
		"09",	// CHAIRO
		"10",	// KURO
	};

	/// <summary>
	/// Nine rows, one per question; the first entry of each row is the correct colour and the other
	/// three are the wrong choices.
	/// </summary>
	static COLORS[,] choices = {
		{ COLORS.CHAIRO, 	COLORS.AKA,	COLORS.ORANGE,	COLORS.MIDORI	},
		{ COLORS.ORANGE, 	COLORS.KIMIDORI,	COLORS.MOMOIRO,	COLORS.AKA	},
		{ COLORS.MOMOIRO, 	COLORS.ORANGE,	COLORS.KIMIDORI,	COLORS.AKA	},
		{ COLORS.SHIRO, 	COLORS.KIIRO,	COLORS.KURO,	COLORS.MOMOIRO	},
		{ COLORS.MIDORI, 	COLORS.CHAIRO,	COLORS.AO,	COLORS.SHIRO	},
		{ COLORS.KIIRO, 	COLORS.MIDORI,	COLORS.AKA,	COLORS.ORANGE	},
		{ COLORS.KURO, 	COLORS.MURASAKI,	COLORS.CHAIRO,	COLORS.MIDORI	},
		{ COLORS.AKA, 	COLORS.MURASAKI,	COLORS.ORANGE,	COLORS.MIDORI	},
		{ COLORS.AO, 	COLORS.MIDORI,	COLORS.AKA,	COLORS.KIIRO	}
	};


	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
	}


	/// <summary>
	/// ボタンの設定
	/// </summary>
	private void SetPanel( GameObject go )
	{
		// 問題のランダム選択
		int selectQ = Random.Range(0, 9);
		// Integer Random.Range excludes its upper bound, so selectQ runs from 0 to 8; with three
		// of nine excluded, six remain and the loop ends. For example, after questions 4, 2 and 7,
		// a draw of 2 is redrawn.
		while (selectQ == mPrevQ1 || selectQ == mPrevQ2 || selectQ == mPrevQ3) {
			selectQ = Random.Range(0, 9);
		}
		// The history shifts down one place so the oldest entry drops out.
		mPrevQ3 = mPrevQ2;
		mPrevQ2 = mPrevQ1;
		mPrevQ1 = selectQ;

		// ボタンの色とランダム選択
		COLORS[] colors = new COLORS[4];
		for (int item = 0; item < 4; item++) {
			colors[item] = choices[selectQ, item];
		}
		// 正解
		COLORS ok = colors[0];
		// The answer is taken from slot 0 before this shuffle of ten random two-slot swaps (a slot
		// swapped with itself stays put), so the answer can land on any button.
		for (int i = 0; i < 10; i++) {
			int a = Random.Range(0, 4);
			int b = Random.Range(0, 4);
			COLORS tmp = colors[a];
			colors[a] = colors[b];
			colors[b] = tmp;
		}

		//ボタンに色を設定
		button1.GetComponent<UISprite>().spriteName = "G-7_button_"		+color_no[(int)colors[0]];
		// A button and its pressed version get the same colour suffix; for example, AKA gives
		// G-7_button_04 and G-7_button_on_04.
		button2.GetComponent<UISprite>().spriteName = "G-7_button_"		+color_no[(int)colors[1]];
		button3.GetComponent<UISprite>().spriteName = "G-7_button_"		+color_no[(int)colors[2]];
		button4.GetComponent<UISprite>().spriteName = "G-7_button_"		+color_no[(int)colors[3]];
		button1on.GetComponent<UISprite>().spriteName = "G-7_button_on_"+color_no[(int)colors[0]];
		button2on.GetComponent<UISprite>().spriteName = "G-7_button_on_"+color_no[(int)colors[1]];
		button3on.GetComponent<UISprite>().spriteName = "G-7_button_on_"+color_no[(int)colors[2]];
		button4on.GetComponent<UISprite>().spriteName = "G-7_button_on_"+color_no[(int)colors[3]];

		//ボタンを設定
		ActionGameCoreStep[] stepList = new ActionGameCoreStep[] {
			stepShiro,
			stepKiiro,
			stepOrange,
			stepMomoiro,
			stepAka,
			stepMurasaki,
			stepAo,
			stepKimidori,
			stepMidori,
			stepChairo,
			stepKuro,
		};
		// Pressing a button jumps to its colour's step, so the mapping from button to colour
		// follows the shuffle.
		stepButton1.SetGotoStep( stepList[(int)colors[0]] );
		stepButton2.SetGotoStep( stepList[(int)colors[1]] );
		stepButton3.SetGotoStep( stepList[(int)colors[2]] );
		stepButton4.SetGotoStep( stepList[(int)colors[3]] );

		// Spineに正解と問題の設定
		stepShiro.SetGotoStep    ( (ok == COLORS.SHIRO)    ? stepOk : stepNg );
		// Only the answer's colour step leads to stepOk; every other colour step leads to stepNg,
		// including colours that are on no button this round.
		stepKiiro.SetGotoStep    ( (ok == COLORS.KIIRO)    ? stepOk : stepNg );
		stepOrange.SetGotoStep   ( (ok == COLORS.ORANGE)   ? stepOk : stepNg );
		stepMomoiro.SetGotoStep  ( (ok == COLORS.MOMOIRO)  ? stepOk : stepNg );
		stepAka.SetGotoStep      ( (ok == COLORS.AKA)      ? stepOk : stepNg );
		stepMurasaki.SetGotoStep ( (ok == COLORS.MURASAKI) ? stepOk : stepNg );
		stepAo.SetGotoStep       ( (ok == COLORS.AO)       ? stepOk : stepNg );
		stepKimidori.SetGotoStep ( (ok == COLORS.KIMIDORI) ? stepOk : stepNg );
		stepMidori.SetGotoStep   ( (ok == COLORS.MIDORI)   ? stepOk : stepNg );
		stepChairo.SetGotoStep   ( (ok == COLORS.CHAIRO)   ? stepOk : stepNg );
		stepKuro.SetGotoStep     ( (ok == COLORS.KURO)     ? stepOk : stepNg );

		// Spineに正解と問題の設定
		spineAnim_start2		.SetAnimName( "G-7_"+question_name[selectQ]+"_start" );
		// Names are built from the question name; for example, question 1 gives G-7_orange_start,
		// G-7_orange_action01 for the right answer and G-7_orange_action02 for a wrong one.
		spineAnim_finish3		.SetAnimName( "G-7_"+question_name[selectQ]+"_start" );
		spineAnim_Ok1   		.SetAnimName( "G-7_"+question_name[selectQ]+"_action01" );
		spineAnim_Ng1   		.SetAnimName( "G-7_"+question_name[selectQ]+"_action02" );
		spineAnim_Ng3   		.SetAnimName( "G-7_"+question_name[selectQ]+"_start" );

		// 正解の画像を設定
		if (data_Ng1 != null) 
		{
			// The question's answer image becomes entry 0 of data_Ng1's enable list; this step is
			// skipped when data_Ng1 is unassigned.
			switch(selectQ) {
			case 0: // chestnut==kuri
				data_Ng1.SetEnableList(0, seikai_chairo);
			    break;

			case 1: // orange==mikan
				data_Ng1.SetEnableList(0, seikai_orange);
			    break;

			case 2: // peach==momo
				data_Ng1.SetEnableList(0, seikai_momoiro);
			    break;

			case 3: // moti
				data_Ng1.SetEnableList(0, seikai_shiro);
			    break;

			case 4: // green_peppers==pooman
				data_Ng1.SetEnableList(0, seikai_midori);
			    break;

			case 5: // chick==hiyoko
				data_Ng1.SetEnableList(0, seikai_kiiro);
			    break;

			case 6: // ari
				data_Ng1.SetEnableList(0, seikai_kuro);
			    break;

			case 7: // apple==ringo
				data_Ng1.SetEnableList(0, seikai_aka);
			    break;

			case 8: // fish==sakana
				data_Ng1.SetEnableList(0, seikai_ao);
			    break;
			}
		}

   		// The round is reported to go with argument 0; DontRequireReceiver keeps the call from
   		// failing when go has no OnReturnSendMessage handler.
   		go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);

	}

}
}
