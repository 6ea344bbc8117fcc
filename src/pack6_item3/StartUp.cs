/*
 * Prepares one round of a fruit color-picking game by rewiring scene components before play.
 * SetupColor picks a fruit kind different from the last round and a target color, then randomly
 * gives one of two looks to each of five positions. It then pushes sprite names, sound IDs,
 * enabled objects, Spine targets and animation names into the Inspector-assigned data and Spine
 * components. It also routes each position's touch node to its match or mismatch step. mCount, set
 * there, holds how many positions match the target; ClearCheck counts it down. Both methods reply
 * through OnReturnSendMessage on the caller's object.
 */
using UnityEngine;

namespace pack6_item3
{
	/// <summary>
	/// The numbered fields 01 to 05 line up with positions "01" to "05" and with mFruits[0] to
	/// mFruits[4]. Each fruit kind has five position objects, one character object, one gepu object
	/// and five buttons.
	/// </summary>
	public class StartUp : MonoBehaviour
	{
		public GameObject animApple01;
		public GameObject animApple02;
		public GameObject animApple03;
		public GameObject animApple04;
		public GameObject animApple05;
		[Space(15)]
		public GameObject animGrape01;
		public GameObject animGrape02;
		public GameObject animGrape03;
		public GameObject animGrape04;
		public GameObject animGrape05;
		[Space(15)]
		public GameObject animPersimmon01;
		public GameObject animPersimmon02;
		public GameObject animPersimmon03;
		public GameObject animPersimmon04;
		public GameObject animPersimmon05;
		[Space(15)]
		public GameObject animAppleChara;
		public GameObject animGrapeChara;
		public GameObject animPersimmonChara;
		[Space(15)]
		public GameObject animAppleGepu;
		public GameObject animGrapeGepu;
		public GameObject animPersimmonGepu;
		[Space(15)]
		public GameObject spriteBoard;
		public GameObject spriteMesAppleG;
		public GameObject spriteMesAppleR;
		public GameObject spriteMesGrapeG;
		public GameObject spriteMesGrapeP;
		public GameObject spriteMesPersimmonG;
		public GameObject spriteMesPersimmonO;
		[Space(15)]
		public ActionGameCoreData dataTitle4;
		public ActionGameCoreData dataBoardUp3;
		[Space(15)]
		public ActionGameCoreData dataStart1;
		public ActionSpineData spineAnimStart1;
		public ActionGameCoreData dataStart2_01;
		public ActionGameCoreData dataStart2_02;
		public ActionGameCoreData dataStart2_03;
		public ActionGameCoreData dataStart2_04;
		public ActionGameCoreData dataStart2_05;
		public ActionSpineData spineAnimStart2_01;
		public ActionSpineData spineAnimStart2_02;
		public ActionSpineData spineAnimStart2_03;
		public ActionSpineData spineAnimStart2_04;
		public ActionSpineData spineAnimStart2_05;
		[Space(15)]
		public ActionGameCoreData dataOk1;
		public ActionGameCoreData dataLoop1;
		[Space(15)]
		public ActionGameCoreData dataOk2;
		public ActionSpineData spineAnimOk2;
		public ActionSpineData spineAnimLast3;
		public ActionGameCoreData dataOk5;
		public ActionSpineData spineAnimOk5;
		public ActionSpineData spineAnimLast7;
		public ActionGameCoreData dataOk8;
		public ActionGameCoreData dataOk6_01;
		public ActionGameCoreData dataOk6_02;
		public ActionGameCoreData dataOk6_03;
		public ActionGameCoreData dataOk6_04;
		public ActionGameCoreData dataOk6_05;
		public ActionSpineData spineAnimOk6_01;
		public ActionSpineData spineAnimOk6_02;
		public ActionSpineData spineAnimOk6_03;
		public ActionSpineData spineAnimOk6_04;
		public ActionSpineData spineAnimOk6_05;
		[Space(15)]
		public ActionGameCoreData dataLoop21;
		public ActionGameCoreData dataLoop22;
		public ActionGameCoreData dataLoop23;
		public ActionGameCoreData dataLoop24;
		public ActionGameCoreData dataLoop25;
		public ActionSpineData spineAnimLoop21;
		public ActionSpineData spineAnimLoop22;
		public ActionSpineData spineAnimLoop23;
		public ActionSpineData spineAnimLoop24;
		public ActionSpineData spineAnimLoop25;
		[Space(15)]
		public MultiTouchData multiTouchData1;
		public MultiTouchData multiTouchData2;
		public MultiTouchData multiTouchData3;
		public MultiTouchData multiTouchData4;
		public MultiTouchData multiTouchData5;
		[Space(15)]
		public GameObject fruits_root01;
		public GameObject fruits_root02;
		public GameObject fruits_root03;
		public GameObject fruits_root04;
		public GameObject fruits_root05;
		[Space(15)]
		public GameObject buttonApple01;
		public GameObject buttonApple02;
		public GameObject buttonApple03;
		public GameObject buttonApple04;
		public GameObject buttonApple05;
		public GameObject buttonGrape01;
		public GameObject buttonGrape02;
		public GameObject buttonGrape03;
		public GameObject buttonGrape04;
		public GameObject buttonGrape05;
		public GameObject buttonPersimmon01;
		public GameObject buttonPersimmon02;
		public GameObject buttonPersimmon03;
		public GameObject buttonPersimmon04;
		public GameObject buttonPersimmon05;

		/// <summary>
		/// Cached component references for one position. The y and last fields are configured only
		/// when that position matches the target color, and the n fields only when it does not.
		/// </summary>
		private class Fruits
		{
			public ActionGameCoreStep step_y1;
			public ActionGameCoreStep step_y3;
			public ActionGameCoreData data_y31;
			public ActionSpineData spineAnim_y31;
			public ActionGameCoreData data_y32;
			public ActionGameCoreStep step_last1;
			public ActionGameCoreData data_last12;
			public ActionGameCoreData data_last16;
			public ActionSpineData spineAnim_last161;
			public ActionSpineData spineAnim_last162;
			public ActionGameCoreData data_last17;
			public ActionSpineData spineAnim_last17;
			public ActionGameCoreStep step_n1;
			public ActionGameCoreData data_n11;
			public ActionGameCoreData data_n12;
			public ActionSpineData spineAnim_n12;
			public ActionGameCoreStep step_n4;
			public ActionGameCoreData data_n42;
			public ActionSpineData spineAnim_n42;
			public ActionGameCoreData data_n43;
			public ActionSpineData spineAnim_n43;
		}

		/// <summary>
		/// Built on the first SetupColor call and reused on later rounds. Index i holds the
		/// components found under fruits_root0(i+1), whatever fruit kind is chosen.
		/// </summary>
		private StartUp.Fruits[] mFruits;

		/// <summary>
		/// Resolves components by fixed child names: steps directly under root, data objects under
		/// each step, and Spine animation objects under each data object. Transform.Find returns
		/// null for an absent child, so a renamed or missing child makes the following GetComponent
		/// call throw and stops setup.
		/// </summary>
		private StartUp.Fruits GetFruits(GameObject root)
		{
			StartUp.Fruits fruits = new StartUp.Fruits();
			fruits.step_y1 = root.transform.Find("step_y1").GetComponent<ActionGameCoreStep>();

			fruits.step_y3 = root.transform.Find("step_y3").GetComponent<ActionGameCoreStep>();
			fruits.data_y31 = fruits.step_y3.transform.Find("data1").GetComponent<ActionGameCoreData>();
			fruits.spineAnim_y31 = fruits.data_y31.transform.Find("SpineAnim").GetComponent<ActionSpineData>();
			fruits.data_y32 = fruits.step_y3.transform.Find("data2").GetComponent<ActionGameCoreData>();

			fruits.step_last1 = root.transform.Find("step_last1").GetComponent<ActionGameCoreStep>();
			fruits.data_last12 = fruits.step_last1.transform.Find("data2").GetComponent<ActionGameCoreData>();
			fruits.data_last16 = fruits.step_last1.transform.Find("data6").GetComponent<ActionGameCoreData>();
			fruits.spineAnim_last161 = fruits.data_last16.transform.Find("SpineAnim1").GetComponent<ActionSpineData>();
			fruits.spineAnim_last162 = fruits.data_last16.transform.Find("SpineAnim2").GetComponent<ActionSpineData>();
			fruits.data_last17 = fruits.step_last1.transform.Find("data7").GetComponent<ActionGameCoreData>();
			fruits.spineAnim_last17 = fruits.data_last17.transform.Find("SpineAnim").GetComponent<ActionSpineData>();

			fruits.step_n1 = root.transform.Find("step_n1").GetComponent<ActionGameCoreStep>();
			fruits.data_n11 = fruits.step_n1.transform.Find("data1").GetComponent<ActionGameCoreData>();
			fruits.data_n12 = fruits.step_n1.transform.Find("data2").GetComponent<ActionGameCoreData>();
			fruits.spineAnim_n12 = fruits.data_n12.transform.Find("SpineAnim").GetComponent<ActionSpineData>();

			fruits.step_n4 = root.transform.Find("step_n4").GetComponent<ActionGameCoreStep>();
			fruits.data_n42 = fruits.step_n4.transform.Find("data2").GetComponent<ActionGameCoreData>();
			fruits.spineAnim_n42 = fruits.data_n42.transform.Find("SpineAnim").GetComponent<ActionSpineData>();
			fruits.data_n43 = fruits.step_n4.transform.Find("data3").GetComponent<ActionGameCoreData>();
			fruits.spineAnim_n43 = fruits.data_n43.transform.Find("SpineAnim").GetComponent<ActionSpineData>();
			return fruits;
		}

		/// <summary>
		/// Configures one position. match is the target color and r is that position's random
		/// value; both are 0 or 1. The start and Ok6 data get this position's fruit object and
		/// button. Only the branch chosen by r == match has its components set; the other branch's
		/// components keep whatever they held before.
		/// </summary>
		private void setParams(int match, int r, string fruitsName, string fruitsNameOk, string fruitsNameNg, string pos, GameObject fruitsObject, GameObject fruitsCharaObject, GameObject fruitsGepuObject, GameObject buttonObject, string woodOnlyAnimName, ActionGameCoreData dataStart2, ActionSpineData spineAnimStart2, ActionGameCoreData dataOk6, ActionSpineData spineAnimOk6, MultiTouchData multiTouchData, StartUp.Fruits fruits)
		{
			dataStart2.SetEnableList(0, fruitsObject);
			dataStart2.SetEnableList(1, buttonObject);
			dataStart2.SetSpineObj(fruitsObject.GetComponent<SkeletonAnimation>());
			// For example, pos "03" in an apple round with targetColor 0 and r 0 gives
			// fruitsNameOk G_apple, so the name is G-4_position03_G_apple_start.
			spineAnimStart2.SetAnimName("G-4_position" + pos + "_" + ((r != match) ? fruitsNameNg : fruitsNameOk) + "_start");

			dataOk6.SetEnableList(0, fruitsObject);
			dataOk6.SetEnableList(1, buttonObject);
			dataOk6.SetSpineObj(fruitsObject.GetComponent<SkeletonAnimation>());
			spineAnimOk6.SetAnimName("G-4_position" + pos + "_" + ((r != match) ? fruitsNameNg : fruitsNameOk) + "_start");
			multiTouchData.btnObj = buttonObject.GetComponent<UIButton>();
			// Matching position: a touch runs step_y1. The character plays the Ok action02, and
			// later the Ok action04 with the shared loop04. The gepu object then plays a name
			// built from fruitsName, for example G-4_position02_apple_gepu_action04.
			if (r == match) {
				multiTouchData.nodeList[0].step = fruits.step_y1;

				fruits.data_y31.SetSpineObj(fruitsCharaObject.GetComponent<SkeletonAnimation>());
				fruits.spineAnim_y31.SetAnimName("G-4_position" + pos + "_" + fruitsNameOk + "_action02");
				fruits.data_y32.SetSpineObj(fruitsObject.GetComponent<SkeletonAnimation>());

				fruits.data_last12.SetSpineObj(fruitsObject.GetComponent<SkeletonAnimation>());
				fruits.data_last16.SetSpineObj(fruitsCharaObject.GetComponent<SkeletonAnimation>());
				fruits.spineAnim_last161.SetAnimName("G-4_position" + pos + "_" + fruitsNameOk + "_action04");
				fruits.spineAnim_last162.SetAnimName("G-4_position" + pos + "_loop04");
				fruits.data_last17.SetSpineObj(fruitsGepuObject.GetComponent<SkeletonAnimation>());
				fruits.spineAnim_last17.SetAnimName("G-4_position" + pos + "_" + fruitsName + "_gepu_action04");
			}
			else {
				multiTouchData.nodeList[0].step = fruits.step_n1;

				fruits.data_n11.SetSpineObj(fruitsObject.GetComponent<SkeletonAnimation>());
				fruits.data_n12.SetSpineObj(fruitsCharaObject.GetComponent<SkeletonAnimation>());
				fruits.spineAnim_n12.SetAnimName("G-4_position" + pos + "_" + fruitsNameNg + "_action03");
				fruits.data_n42.SetSpineObj(fruitsCharaObject.GetComponent<SkeletonAnimation>());
				fruits.spineAnim_n42.SetAnimName(woodOnlyAnimName);
				fruits.data_n43.SetSpineObj(fruitsObject.GetComponent<SkeletonAnimation>());
				fruits.spineAnim_n43.SetAnimName("G-4_position" + pos + "_" + fruitsNameNg + "_start");
			}
		}

		private void setParams2(StartUp.Fruits fruits, int[] r, GameObject fruitsObject01, GameObject fruitsObject02, GameObject fruitsObject03, GameObject fruitsObject04, GameObject fruitsObject05, string fruitsName0, string fruitsName1)
		{
		}

		/// <summary>
		/// Fruit kind chosen by the last SetupColor call: 0 apple, 1 grape, 2 persimmon. It starts
		/// at -1, so the first call may pick any kind.
		/// </summary>
		private int prevFruits = -1;
		/// <summary>
		/// End transition name for the next round. SetupColor applies the stored value before
		/// replacing it with the current kind's, so the end animation trails the start animation by
		/// one round. The first call uses the apple name.
		/// </summary>
		private string mTransitionEndAnimName = "apple_transition_end";
		/// <summary>
		/// Number of positions whose random value equals the target color; SetupColor leaves it
		/// between 1 and 4. ClearCheck decrements it.
		/// </summary>
		private int mCount;

		/// <summary>
		/// Order matters here: mFruits must exist before setParams reads it, and
		/// mTransitionEndAnimName is read before it is overwritten. go receives the reply only
		/// after every component is configured.
		/// </summary>
		private void SetupColor(GameObject go)
		{
			// Unity's integer Random.Range excludes its upper bound, so rand is 0, 1 or 2.
			// Rerolling while it equals prevFruits keeps the same fruit from appearing in two
			// consecutive rounds.
			int rand = Random.Range(0, 3);
			while (rand == prevFruits) {
				rand = Random.Range(0, 3);
			}
			prevFruits = rand;
			string obj_name = null;
			GameObject sprite_mes_win = null;
			GameObject anim_fruits1 = null;
			GameObject anim_fruits2 = null;
			GameObject anim_fruits3 = null;
			GameObject anim_fruits4 = null;
			GameObject anim_fruits5 = null;
			GameObject anim_fruits_chara = null;
			GameObject anim_fruits_gepu = null;
			string sProvisionalName = null;
			string sFruitsName = null;
			string sDifferentName = null;
			string sWoodOnlyAnimName = "G-4_saku_only";
			string start_animation_name = "apple_transition_start";
			string end_animation_name = "apple_transition_end";
			GameObject button1 = null;
			GameObject button2 = null;
			GameObject button3 = null;
			GameObject button4 = null;
			GameObject button5 = null;
			// Selects which of the kind's two looks is the target. A value of 0 picks the _04
			// board sprite, the gg sound and the G message; 1 picks the _02 sprite and the other
			// color's sound and message.
			int targetColor = UnityEngine.Random.Range(0, 2);
			eSoundID sound = eSoundID.ID_Invalid;
			// rand is always 0 to 2, so one case always fills every null local. The Spine and
			// button lookups below depend on that.
			switch (rand) {
				case 0: {
					// apple
					obj_name = targetColor != 0 ? "G-4_apple_02" : "G-4_apple_04";
					sound = targetColor != 0 ? eSoundID.ID_puzzle_apple_gl : eSoundID.ID_puzzle_apple_gg;
					sprite_mes_win = targetColor != 0 ? this.spriteMesAppleR : this.spriteMesAppleG;
					anim_fruits1 = this.animApple01;
					anim_fruits2 = this.animApple02;
					anim_fruits3 = this.animApple03;
					anim_fruits4 = this.animApple04;
					anim_fruits5 = this.animApple05;
					anim_fruits_chara = this.animAppleChara;
					anim_fruits_gepu = this.animAppleGepu;
					sProvisionalName = "apple";
					sFruitsName = "G_apple";
					sDifferentName = "R_apple";
					sWoodOnlyAnimName = "G-4_wood_only";
					start_animation_name = "apple_transition_start";
					end_animation_name = "apple_transition_end";
					button1 = this.buttonApple01;
					button2 = this.buttonApple02;
					button3 = this.buttonApple03;
					button4 = this.buttonApple04;
					button5 = this.buttonApple05;
					break;
				}
				case 1: {
					// grape
					obj_name = targetColor != 0 ? "G-4_budou_02" : "G-4_budou_04";
					sound = targetColor != 0 ? eSoundID.ID_puzzle_grape_pg : eSoundID.ID_puzzle_grape_gg;
					sprite_mes_win = targetColor != 0 ? this.spriteMesGrapeP : this.spriteMesGrapeG;
					anim_fruits1 = this.animGrape01;
					anim_fruits2 = this.animGrape02;
					anim_fruits3 = this.animGrape03;
					anim_fruits4 = this.animGrape04;
					anim_fruits5 = this.animGrape05;
					anim_fruits_chara = this.animGrapeChara;
					anim_fruits_gepu = this.animGrapeGepu;
					sProvisionalName = "grape";
					sFruitsName = "G_grape";
					sDifferentName = "P_grape";
					sWoodOnlyAnimName = "G-4_saku_only";
					start_animation_name = "grape_transition_start";
					end_animation_name = "grape_transition_end";
					button1 = this.buttonGrape01;
					button2 = this.buttonGrape02;
					button3 = this.buttonGrape03;
					button4 = this.buttonGrape04;
					button5 = this.buttonGrape05;
					break;
				}
				case 2: {
					// persimmon
					targetColor = 1;
					obj_name = targetColor != 0 ? "G-4_kaki_02" : "G-4_kaki_04";
					sound = targetColor != 0 ? eSoundID.ID_puzzle_kaki_og : eSoundID.ID_puzzle_kaki_gg;
					sprite_mes_win = targetColor != 0 ? this.spriteMesPersimmonO : this.spriteMesPersimmonG;
					anim_fruits1 = this.animPersimmon01;
					anim_fruits2 = this.animPersimmon02;
					anim_fruits3 = this.animPersimmon03;
					anim_fruits4 = this.animPersimmon04;
					anim_fruits5 = this.animPersimmon05;
					anim_fruits_chara = this.animPersimmonChara;
					anim_fruits_gepu = this.animPersimmonGepu;
					sProvisionalName = "Persimmon";
					sFruitsName = "G_Persimmon";
					sDifferentName = "O_Persimmon";
					sWoodOnlyAnimName = "G-4_wood_only";
					start_animation_name = "persimmon_transition_start";
					end_animation_name = "persimmon_transition_end";
					button1 = this.buttonPersimmon01;
					button2 = this.buttonPersimmon02;
					button3 = this.buttonPersimmon03;
					button4 = this.buttonPersimmon04;
					button5 = this.buttonPersimmon05;
					break;
				}
			}
			// Each loop data animates the chosen kind's fruit object at the matching position.
			this.dataLoop21.SetSpineObj(anim_fruits1.GetComponent<SkeletonAnimation>());
			this.dataLoop22.SetSpineObj(anim_fruits2.GetComponent<SkeletonAnimation>());
			this.dataLoop23.SetSpineObj(anim_fruits3.GetComponent<SkeletonAnimation>());
			this.dataLoop24.SetSpineObj(anim_fruits4.GetComponent<SkeletonAnimation>());
			this.dataLoop25.SetSpineObj(anim_fruits5.GetComponent<SkeletonAnimation>());
			// fruits
			if (this.mFruits == null) {
				this.mFruits = new Fruits[5];
				this.mFruits[0] = this.GetFruits(this.fruits_root01);
				this.mFruits[1] = this.GetFruits(this.fruits_root02);
				this.mFruits[2] = this.GetFruits(this.fruits_root03);
				this.mFruits[3] = this.GetFruits(this.fruits_root04);
				this.mFruits[4] = this.GetFruits(this.fruits_root05);
			}
			// タイトル
			dataTitle4.SetSndId(sound);
			dataOk8.SetSndId(sound);
			spriteBoard.GetComponent<UISprite>().spriteName = obj_name;
			// Slot 0 of the board data enables only the win message for the chosen kind and color.
			dataBoardUp3.SetEnableList(0, sprite_mes_win);

			// スタート
			dataStart1.SetEnableList(0, anim_fruits_chara);
			dataStart1.SetSpineObj(anim_fruits_chara.GetComponent<SkeletonAnimation>());
			spineAnimStart1.SetAnimName(sWoodOnlyAnimName);
			dataOk2.SetSpineObj(anim_fruits_chara.GetComponent<SkeletonAnimation>());
			spineAnimOk2.SetAnimName(sWoodOnlyAnimName);
			spineAnimLast3.SetAnimName(start_animation_name);
			dataOk5.SetEnableList(0, anim_fruits_chara);
			dataOk5.SetSpineObj(anim_fruits_chara.GetComponent<SkeletonAnimation>());
			spineAnimOk5.SetAnimName(sWoodOnlyAnimName);
			// Applies the previous round's end transition before remembering this round's. For a
			// persimmon round after an apple round, spineAnimLast7 gets apple_transition_end while
			// spineAnimLast3 gets persimmon_transition_start.
			spineAnimLast7.SetAnimName(this.mTransitionEndAnimName);
			this.mTransitionEndAnimName = end_animation_name;

			// Ok and Ng names swap with targetColor. For example, with targetColor 1 the target is
			// the R_apple look and the non-target is G_apple.
			var sOkName = targetColor != 0 ? sDifferentName : sFruitsName;
			var sNgName = targetColor != 0 ? sFruitsName : sDifferentName;
			int[] r = new int[5];
			// 1つ以上、5つ未満に設定する。
			do {
				this.mCount = 0;
				for (int index = 0; index < 5; index++) {
					r[index] = Random.Range(0, 2);
					if (targetColor == r[index]) {
						this.mCount++;
					}
				}
			} while (this.mCount == 0 || this.mCount == 5);

			// 待機モーション
			this.spineAnimLoop21.SetAnimName("G-4_position01_" + (r[0] != 0 ? sDifferentName : sFruitsName) + "_action01");
			this.spineAnimLoop22.SetAnimName("G-4_position02_" + (r[1] != 0 ? sDifferentName : sFruitsName) + "_action01");
			this.spineAnimLoop23.SetAnimName("G-4_position03_" + (r[2] != 0 ? sDifferentName : sFruitsName) + "_action01");
			this.spineAnimLoop24.SetAnimName("G-4_position04_" + (r[3] != 0 ? sDifferentName : sFruitsName) + "_action01");
			this.spineAnimLoop25.SetAnimName("G-4_position05_" + (r[4] != 0 ? sDifferentName : sFruitsName) + "_action01");

			// Touch slots 0 to 4 are assigned again on both datas every round, including any slot
			// set to null earlier.
			this.dataOk1.SetMultiTouchData(0, this.multiTouchData1);
			this.dataOk1.SetMultiTouchData(1, this.multiTouchData2);
			this.dataOk1.SetMultiTouchData(2, this.multiTouchData3);
			this.dataOk1.SetMultiTouchData(3, this.multiTouchData4);
			this.dataOk1.SetMultiTouchData(4, this.multiTouchData5);

			dataLoop1.SetMultiTouchData(0, this.multiTouchData1);
			dataLoop1.SetMultiTouchData(1, this.multiTouchData2);
			dataLoop1.SetMultiTouchData(2, this.multiTouchData3);
			dataLoop1.SetMultiTouchData(3, this.multiTouchData4);
			dataLoop1.SetMultiTouchData(4, this.multiTouchData5);

			// One call per position, each with its own pos string, fruit object, button, data,
			// touch data and cached Fruits. The character object, the gepu object and the names
			// are shared by all five positions.
			this.setParams(targetColor, r[0], sProvisionalName, sOkName, sNgName, "01", anim_fruits1, anim_fruits_chara, anim_fruits_gepu, button1, sWoodOnlyAnimName, dataStart2_01, spineAnimStart2_01, dataOk6_01, spineAnimOk6_01, multiTouchData1, this.mFruits[0]);
			this.setParams(targetColor, r[1], sProvisionalName, sOkName, sNgName, "02", anim_fruits2, anim_fruits_chara, anim_fruits_gepu, button2, sWoodOnlyAnimName, dataStart2_02, spineAnimStart2_02, dataOk6_02, spineAnimOk6_02, multiTouchData2, this.mFruits[1]);
			this.setParams(targetColor, r[2], sProvisionalName, sOkName, sNgName, "03", anim_fruits3, anim_fruits_chara, anim_fruits_gepu, button3, sWoodOnlyAnimName, dataStart2_03, spineAnimStart2_03, dataOk6_03, spineAnimOk6_03, multiTouchData3, this.mFruits[2]);
			this.setParams(targetColor, r[3], sProvisionalName, sOkName, sNgName, "04", anim_fruits4, anim_fruits_chara, anim_fruits_gepu, button4, sWoodOnlyAnimName, dataStart2_04, spineAnimStart2_04, dataOk6_04, spineAnimOk6_04, multiTouchData4, this.mFruits[3]);
			this.setParams(targetColor, r[4], sProvisionalName, sOkName, sNgName, "05", anim_fruits5, anim_fruits_chara, anim_fruits_gepu, button5, sWoodOnlyAnimName, dataStart2_05, spineAnimStart2_05, dataOk6_05, spineAnimOk6_05, multiTouchData5, this.mFruits[4]);
			
			this.setParams2(this.mFruits[0], r, anim_fruits1, anim_fruits2, anim_fruits3, anim_fruits4, anim_fruits5, sFruitsName, sDifferentName);
			this.setParams2(this.mFruits[1], r, anim_fruits1, anim_fruits2, anim_fruits3, anim_fruits4, anim_fruits5, sFruitsName, sDifferentName);
			this.setParams2(this.mFruits[2], r, anim_fruits1, anim_fruits2, anim_fruits3, anim_fruits4, anim_fruits5, sFruitsName, sDifferentName);
			this.setParams2(this.mFruits[3], r, anim_fruits1, anim_fruits2, anim_fruits3, anim_fruits4, anim_fruits5, sFruitsName, sDifferentName);
			this.setParams2(this.mFruits[4], r, anim_fruits1, anim_fruits2, anim_fruits3, anim_fruits4, anim_fruits5, sFruitsName, sDifferentName);

			// Replies 0 once configuration is done. DontRequireReceiver avoids an error when go
			// has no OnReturnSendMessage handler.
			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Each call decrements mCount and replies 1 when it reaches zero, otherwise 0. With mCount
		/// 3, the third call replies 1; a further call takes it to -1 and replies 0.
		/// </summary>
		private void ClearCheck(GameObject go)
		{
			this.mCount--;
			go.SendMessage("OnReturnSendMessage", (this.mCount != 0) ? 0 : 1, SendMessageOptions.DontRequireReceiver);
		}
	}
}
