//----------------------------------------------------------------------
//! 図鑑
//! @file StartUp.cs
//! 
using UnityEngine;

namespace pack6_item7 {
	/// <summary>
	/// 12_illust_colour_card 初期設定
	/// </summary>
public class StartUp : MonoBehaviour {
	
	//-----------------------------------------------
	//Inspector OPEN

	[Space(15)]
	public GameObject anpan_mes;
	/// <summary>
	/// These are the message objects for characters 1 to 4; SetDoll adds the chosen one to
	/// dataOpenChara2, and character 0 gets none.
	/// </summary>
	public GameObject baikin_mes;
	public GameObject dokin_mes;
	public GameObject meron_mes;


	[Space(15)]
	public ActionSpineData	spineAnim_title2_1;			///< actionで利用する変数
	public ActionSpineData	spineAnim_start1;			///< actionで利用する変数
	public ActionSpineData	spineAnim_start31;			///< actionで利用する変数
	public ActionSpineData	spineAnim_start32;			///< actionで利用する変数
	public ActionSpineData	spineAnim_openL2;			///< actionで利用する変数
	public ActionSpineData	spineAnim_openL3;			///< actionで利用する変数
	public ActionSpineData	spineAnim_openM2;			///< actionで利用する変数
	public ActionSpineData	spineAnim_openM3;			///< actionで利用する変数
	public ActionSpineData	spineAnim_openChara1;	///< actionで利用する変数
	public ActionSpineData	spineAnim_openChara2;	///< actionで利用する変数
	public ActionSpineData	spineAnim_openNothing1;	///< actionで利用する変数
	public ActionSpineData	spineAnim_openNothing2;	///< actionで利用する変数
	public ActionSpineData	spineAnim_finish3;		///< actionで利用する変数

	[Space(15)]
	public ActionGameCoreStep stepOpenS1;					///< Spineの情報をチェック用
	public ActionGameCoreStep stepOpenChara1;					///< Spineの情報をチェック用
	public ActionGameCoreStep stepOpenNothing1;					///< Spineの情報をチェック用

	[Space(15)]
	public ActionGameCoreData dataStart4;	///< actionで利用する変数
	public ActionGameCoreData dataOpenL3;	///< actionで利用する変数
	public ActionGameCoreData dataOpenM3;	///< actionで利用する変数
	public ActionGameCoreData dataOpenChara2;	///< actionで利用する変数

	//Inspector CLOSE
	//-----------------------------------------------
	private int mPrevLarge = -1;
	/// <summary>
	/// mPrevLarge and mPrevChara keep the previous round's large colour and character so neither
	/// repeats twice in a row; -1 matches nothing, so the first round is free.
	/// </summary>
	private int mPrevChara = -1;

	/// <summary>
	/// Five colours, indexed in the same way by soundColor; with five entries, the three distinct
	/// picks in SetDoll always find a value.
	/// </summary>
	static string[] color = {
		"red",
		"blue",
		"yellow",
		"green",
		"peach",
	};
	/// <summary>
	/// Index 0 means no character; soundChara holds one sound per entry, in the same order.
	/// </summary>
	static string[] chara_name = {
		"nochara",
		"anpan",
		"baikin",
		"dokin",
		"meron",
	};
	static string[] eye_name = {
		"normal",
		"wink",
	};

	static eSoundID[] soundColor = {
		eSoundID.ID_7,	// 色名_red(赤)
		eSoundID.ID_8,	// 色名_blue(青)
		eSoundID.ID_9,	// 色名_yellow(黄)
		eSoundID.ID_10,	// 色名_green(緑)
		eSoundID.ID_11	// 色名_peach(桃)
	};
	static eSoundID[] soundChara = {
		eSoundID.ID_2,
		eSoundID.ID_3,
		eSoundID.ID_4,
		eSoundID.ID_5,
		eSoundID.ID_6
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
	private void SetDoll( GameObject go )
	{
		// 大の絵
		int new_L = Random.Range(0, color.Length);
		// The large colour differs from the last round's large colour; the medium differs from the
		// large, and the small differs from both, but medium and small may repeat earlier rounds.
		while( new_L == mPrevLarge ) {
			new_L = Random.Range(0, color.Length);
		}
		mPrevLarge = new_L;

		// 中の絵は大と違う絵
		int new_M = Random.Range(0, color.Length);
		while( new_M == new_L ) {
			new_M = Random.Range(0, color.Length);
		}

		// 小の絵は大・中と違う絵
		int new_S = Random.Range(0, color.Length);
		while( new_S == new_M || new_S == new_L  ) {
			new_S = Random.Range(0, color.Length);
		}

		// キャラクターの絵
		int new_chara = Random.Range(0, chara_name.Length);
		while( new_chara == mPrevChara ) {
			new_chara = Random.Range(0, chara_name.Length);
		}
		mPrevChara = new_chara;

		// Each size separately gets index 0 or 1 into eye_name.
		int fLarg = Random.Range(0, eye_name.Length);	// 大まばたきあり/なし
		int fMedi = Random.Range(0, eye_name.Length);	// 中まばたきあり/なし
		int fSmll = Random.Range(0, eye_name.Length);	// 小まばたきあり/なし

		// Sounds go to the large colour on the start data, the medium colour on the open-large
		// data and the small colour on the open-medium data.
		dataStart4		.SetSndId( soundColor[new_L] );
		dataOpenL3		.SetSndId( soundColor[new_M] );
		dataOpenM3		.SetSndId( soundColor[new_S] );
		dataOpenChara2	.SetSndId( soundChara[new_chara] );

		// Character 0 has no case, so no message object is added to dataOpenChara2 for it.
		switch (new_chara) {
		case 1:
			dataOpenChara2.SetEnableList(0, anpan_mes);
			break;
		case 2:
			dataOpenChara2.SetEnableList(0, baikin_mes);
			break;
		case 3:
			dataOpenChara2.SetEnableList(0, dokin_mes);
			break;
		case 4:
			dataOpenChara2.SetEnableList(0, meron_mes);
			break;
		}

		// Names combine a prefix with colour, size and eye state; for example, a large red doll
		// with wink gives action01_red_L_wink, and an open animation joins two dolls, as in
		// action02_red_L_wink_blue_M_normal.
		spineAnim_title2_1		.SetAnimName ("action01_"+color[new_L]+"_L_"+eye_name[fLarg]);
		spineAnim_start1  		.SetAnimName ("action01_"+color[new_L]+"_L_"+eye_name[fLarg]);
		spineAnim_finish3 		.SetAnimName ("action01_"+color[new_L]+"_L_"+eye_name[fLarg]);
		spineAnim_start31		.SetAnimName ("loop01_" +color[new_L]+"_L_"+eye_name[fLarg]);
		spineAnim_start32 		.SetAnimName ("action01_"+color[new_L]+"_L_"+eye_name[fLarg]);
		spineAnim_openL2  		.SetAnimName ("action02_"+color[new_L]+"_L_"+eye_name[fLarg] + "_" + color[new_M]+"_M_"+eye_name[fMedi]);
		spineAnim_openL3  		.SetAnimName ("loop02_" +color[new_M]+"_M_"+eye_name[fMedi]);
		spineAnim_openM2  		.SetAnimName ("action03_"+color[new_M]+"_M_"+eye_name[fMedi] + "_" + color[new_S]+"_S_"+eye_name[fSmll]);
		spineAnim_openM3  		.SetAnimName ("loop03_" +color[new_S]+"_S_"+eye_name[fSmll]);
		// With no character, stepOpenS1 is routed to stepOpenNothing1 and only that animation is
		// named; otherwise it goes to stepOpenChara1 and both character animations are set.
		if (chara_name[new_chara].Equals("nochara")){
			stepOpenS1.SetGotoStep( stepOpenNothing1 );
			spineAnim_openNothing1	.SetAnimName ("action04_"+color[new_S]+"_S_"+eye_name[fSmll]+"_"+chara_name[new_chara]);
		}else{
			stepOpenS1.SetGotoStep( stepOpenChara1 );
			spineAnim_openChara1	.SetAnimName ("action04_"+color[new_S]+"_S_"+eye_name[fSmll]+"_"+chara_name[new_chara]);
			spineAnim_openChara2	.SetAnimName ("loop04_"+chara_name[new_chara]);
		}


   		// The setup is reported to go with argument 0; DontRequireReceiver lets the call pass when
   		// go has no handler.
   		go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);

	}

}
}
