/*
 * Sets up one round of a pick-the-color touch game over fifteen character slots, then counts
 * correct touches down to zero. SetChara caches each slot's branch steps once through GetPart. It
 * then draws an answer color that differs from the previous round and deals a color to every slot
 * so that each of the three appears at least twice. setOneChara wires each slot's touch to a
 * correct or a wrong branch. mCount is shared between the two entry points: SetChara fills it and
 * ClearCheck counts it down, so SetChara must run first in each round.
 */
using UnityEngine;

namespace pack6_item4
{
	/// <summary>
	/// Every per-slot field group is numbered by row digit then column digit, 00 to 24. Slot index
	/// k in SetChara maps to row k/5 and column k%5, so index 7 uses the fields ending in 12.
	/// </summary>
	public class StartUp : MonoBehaviour
	{
		/// <summary>
		/// The L, S and R groups hold three alternative character objects per slot. setOneChara
		/// picks one at random each round, and each must carry a SkeletonAnimation because its
		/// component is fetched without a null check.
		/// </summary>
		[Space(15)]
		public GameObject		chara_L00;
		public GameObject		chara_L01;
		public GameObject		chara_L02;
		public GameObject		chara_L03;
		public GameObject		chara_L04;
		public GameObject		chara_L10;
		public GameObject		chara_L11;
		public GameObject		chara_L12;
		public GameObject		chara_L13;
		public GameObject		chara_L14;
		public GameObject		chara_L20;
		public GameObject		chara_L21;
		public GameObject		chara_L22;
		public GameObject		chara_L23;
		public GameObject		chara_L24;

		[Space(15)]
		public GameObject		chara_S00;
		public GameObject		chara_S01;
		public GameObject		chara_S02;
		public GameObject		chara_S03;
		public GameObject		chara_S04;
		public GameObject		chara_S10;
		public GameObject		chara_S11;
		public GameObject		chara_S12;
		public GameObject		chara_S13;
		public GameObject		chara_S14;
		public GameObject		chara_S20;
		public GameObject		chara_S21;
		public GameObject		chara_S22;
		public GameObject		chara_S23;
		public GameObject		chara_S24;

		[Space(15)]
		public GameObject		chara_R00;
		public GameObject		chara_R01;
		public GameObject		chara_R02;
		public GameObject		chara_R03;
		public GameObject		chara_R04;
		public GameObject		chara_R10;
		public GameObject		chara_R11;
		public GameObject		chara_R12;
		public GameObject		chara_R13;
		public GameObject		chara_R14;
		public GameObject		chara_R20;
		public GameObject		chara_R21;
		public GameObject		chara_R22;
		public GameObject		chara_R23;
		public GameObject		chara_R24;

		/// <summary>
		/// setOneChara overwrites nodeList[0].step every round, so a slot's touch always follows
		/// the latest assignment.
		/// </summary>
		[Space(15)]
		public MultiTouchData	multiTouchData00;
		public MultiTouchData	multiTouchData01;
		public MultiTouchData	multiTouchData02;
		public MultiTouchData	multiTouchData03;
		public MultiTouchData	multiTouchData04;
		public MultiTouchData	multiTouchData10;
		public MultiTouchData	multiTouchData11;
		public MultiTouchData	multiTouchData12;
		public MultiTouchData	multiTouchData13;
		public MultiTouchData	multiTouchData14;
		public MultiTouchData	multiTouchData20;
		public MultiTouchData	multiTouchData21;
		public MultiTouchData	multiTouchData22;
		public MultiTouchData	multiTouchData23;
		public MultiTouchData	multiTouchData24;

		/// <summary>
		/// Only one of these three goes into data4's enable list per round, chosen by the answer
		/// index.
		/// </summary>
		[Space(15)]
		public GameObject		aka_touch;
		public GameObject		ao_touch;
		public GameObject		kiiro_touch;

		[Space(15)]
		public GameObject		spriteBoard;

		/// <summary>
		/// setOneChara puts the chosen character into enable list slot 0 and sets its start
		/// animation on the matching spineAnim2 entry.
		/// </summary>
		[Space(15)]
		public ActionGameCoreData		data2_00;
		public ActionGameCoreData		data2_01;
		public ActionGameCoreData		data2_02;
		public ActionGameCoreData		data2_03;
		public ActionGameCoreData		data2_04;
		public ActionGameCoreData		data2_10;
		public ActionGameCoreData		data2_11;
		public ActionGameCoreData		data2_12;
		public ActionGameCoreData		data2_13;
		public ActionGameCoreData		data2_14;
		public ActionGameCoreData		data2_20;
		public ActionGameCoreData		data2_21;
		public ActionGameCoreData		data2_22;
		public ActionGameCoreData		data2_23;
		public ActionGameCoreData		data2_24;

		[Space(15)]
		public ActionSpineData			spineAnim2_00;
		public ActionSpineData			spineAnim2_01;
		public ActionSpineData			spineAnim2_02;
		public ActionSpineData			spineAnim2_03;
		public ActionSpineData			spineAnim2_04;
		public ActionSpineData			spineAnim2_10;
		public ActionSpineData			spineAnim2_11;
		public ActionSpineData			spineAnim2_12;
		public ActionSpineData			spineAnim2_13;
		public ActionSpineData			spineAnim2_14;
		public ActionSpineData			spineAnim2_20;
		public ActionSpineData			spineAnim2_21;
		public ActionSpineData			spineAnim2_22;
		public ActionSpineData			spineAnim2_23;
		public ActionSpineData			spineAnim2_24;

		[Space(15)]
		public ActionSpineData		spineAnim3;

		[Space(15)]
		public ActionGameCoreData		data4;

		/// <summary>
		/// Wrong-color slots get their character and a seikou animation carrying the slot's
		/// direction letter. Answer-colored slots get a null spine object, and their spineAnimClear
		/// name is left unchanged.
		/// </summary>
		[Space(15)]
		public ActionGameCoreData		dataClear_00;
		public ActionGameCoreData		dataClear_01;
		public ActionGameCoreData		dataClear_02;
		public ActionGameCoreData		dataClear_03;
		public ActionGameCoreData		dataClear_04;
		public ActionGameCoreData		dataClear_10;
		public ActionGameCoreData		dataClear_11;
		public ActionGameCoreData		dataClear_12;
		public ActionGameCoreData		dataClear_13;
		public ActionGameCoreData		dataClear_14;
		public ActionGameCoreData		dataClear_20;
		public ActionGameCoreData		dataClear_21;
		public ActionGameCoreData		dataClear_22;
		public ActionGameCoreData		dataClear_23;
		public ActionGameCoreData		dataClear_24;

		[Space(15)]
		public ActionSpineData		spineAnimClear_00;
		public ActionSpineData		spineAnimClear_01;
		public ActionSpineData		spineAnimClear_02;
		public ActionSpineData		spineAnimClear_03;
		public ActionSpineData		spineAnimClear_04;
		public ActionSpineData		spineAnimClear_10;
		public ActionSpineData		spineAnimClear_11;
		public ActionSpineData		spineAnimClear_12;
		public ActionSpineData		spineAnimClear_13;
		public ActionSpineData		spineAnimClear_14;
		public ActionSpineData		spineAnimClear_20;
		public ActionSpineData		spineAnimClear_21;
		public ActionSpineData		spineAnimClear_22;
		public ActionSpineData		spineAnimClear_23;
		public ActionSpineData		spineAnimClear_24;

		/// <summary>
		/// A correct touch is chained on to stepClearCheck and a wrong touch to stepLoop.
		/// </summary>
		[Space(15)]
		public ActionGameCoreStep		stepLoop;
		public ActionGameCoreStep		stepClearCheck;

		/// <summary>
		/// GetPart searches these roots. Each must hold the children step1, step_y1 and step_n1,
		/// with the data and animation children that GetPart expects.
		/// </summary>
		[Space(15)]
		public GameObject		root00;
		public GameObject		root01;
		public GameObject		root02;
		public GameObject		root03;
		public GameObject		root04;
		public GameObject		root10;
		public GameObject		root11;
		public GameObject		root12;
		public GameObject		root13;
		public GameObject		root14;
		public GameObject		root20;
		public GameObject		root21;
		public GameObject		root22;
		public GameObject		root23;
		public GameObject		root24;


		/// <summary>
		/// Holds the components cached from one slot root: the y1 branch, used for a correct touch
		/// with one animation, and the n1 branch, used for a wrong touch with two animations.
		/// </summary>
		class Part
		{
			public ActionGameCoreStep	step1;

			public ActionGameCoreStep	step_y1;
			public ActionGameCoreData	data_y1;
			public ActionSpineData		spineAnim_y1;

			public ActionGameCoreStep	step_n1;
			public ActionGameCoreData	data_n1;
			public ActionSpineData		spineAnim_n11;
			public ActionSpineData		spineAnim_n12;
		}

		/// <summary>
		/// Built on the first SetChara call and reused afterwards, so changes to the root
		/// hierarchies made after that point are not picked up.
		/// </summary>
		private Part[] mParts;
		/// <summary>
		/// Counts the answer-colored slots still expected in the current round. SetChara resets and
		/// fills it; ClearCheck decrements it.
		/// </summary>
		private int mCount;
		/// <summary>
		/// Starts at -1, so the first draw is never rejected.
		/// </summary>
		private int mPrevAns = -1;

		/// <summary>
		/// Indexed by a color number from 0 to 2, the same numbering as ans and regist; for
		/// example, color 1 builds chara_s_B_start.
		/// </summary>
		private static string[] color = new string[3] {"Y", "B", "G"};

		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		/// <summary>
		/// Transform.Find returns null for a missing child, so any absent child or component here
		/// throws a NullReferenceException instead of returning a partial Part.
		/// </summary>
		private Part GetPart(GameObject root)
		{
			Part ret = new Part();

			ret.step1 = root.transform.Find("step1").GetComponent<ActionGameCoreStep>();
			{
				ret.step_y1 = root.transform.Find("step_y1").GetComponent<ActionGameCoreStep>();
				// data is found under the step and the animation under data, so the required
				// nesting is root, then step, then data, then animation.
				ret.data_y1 = ret.step_y1.transform.Find("data").GetComponent<ActionGameCoreData>();
				ret.spineAnim_y1 = ret.data_y1.transform.Find("SpineAnim").GetComponent<ActionSpineData>();
			}
			{
				ret.step_n1 = root.transform.Find("step_n1").GetComponent<ActionGameCoreStep>();
				ret.data_n1 = ret.step_n1.transform.Find("data").GetComponent<ActionGameCoreData>();
				ret.spineAnim_n11 = ret.data_n1.transform.Find("SpineAnim1").GetComponent<ActionSpineData>();
				ret.spineAnim_n12 = ret.data_n1.transform.Find("SpineAnim2").GetComponent<ActionSpineData>();
			}

			return ret;
		}

		/// <summary>
		/// c is the slot's color and ans is the round's answer, both from 0 to 2. When they match,
		/// the slot adds to mCount and its touch leads to stepClearCheck; otherwise it leads to
		/// stepLoop.
		/// </summary>
		private void setOneChara(int c, int ans
			, Part part
			, MultiTouchData multiTouchData
			, ActionGameCoreData data, ActionSpineData spineAnim
			, ActionGameCoreData dataClear, ActionSpineData spineAnimClear
			, string dirStr
			, GameObject chara_L, GameObject chara_S, GameObject chara_R)
		{
			//Charaを決める
			GameObject chara = null;
			// Random.Range with int arguments excludes the upper bound, so type is 0, 1 or 2 and
			// every case sets chara.
			int type = Random.Range(0, 3);
			switch(type)
			{
			case 0: chara = chara_L; break;
			case 1: chara = chara_S; break;
			case 2: chara = chara_R; break;
			}
			data.SetEnableList(0, chara);
			data.SetSpineObj(chara.GetComponent<SkeletonAnimation>());
			spineAnim.SetAnimName("chara_s_" + color[c] + "_start");

			//正解かどうか
			if(ans == c)
			{
				mCount++;
				// Routing the first touch node to step_y1, chained to stepClearCheck, makes each
				// correct touch end in a ClearCheck pass.
				multiTouchData.nodeList[0].step = part.step_y1;
				part.step_y1.SetGotoStep(stepClearCheck);
				part.data_y1.SetSpineObj(chara.GetComponent<SkeletonAnimation>());
				part.spineAnim_y1.SetAnimName("chara_s_" + color[c] + "_atari_action01");
					
				dataClear.SetSpineObj(null);
					
			}
			else
			{
				// The wrong branch gets two animations: n11 gets sipai and n12 gets the start
				// animation.
				multiTouchData.nodeList[0].step = part.step_n1;
				part.step_n1.SetGotoStep(stepLoop);
				part.data_n1.SetSpineObj(chara.GetComponent<SkeletonAnimation>());
				part.spineAnim_n11.SetAnimName("chara_s_" + color[c] + "_sipai_action01");
				part.spineAnim_n12.SetAnimName("chara_s_" + color[c] + "_start");
					
				dataClear.SetSpineObj(chara.GetComponent<SkeletonAnimation>());
				// dirStr is the slot's letter from SetChara; for example, color 1 with R gives
				// chara_s_B_seikou_R_action01.
				spineAnimClear.SetAnimName("chara_s_" + color[c] + "_seikou_" + dirStr + "_action01");
			}
		}

		/// <summary>
		/// Replies 0 to go through OnReturnSendMessage once every slot is set. DontRequireReceiver
		/// means no error is raised if go has no receiver.
		/// </summary>
		private void SetChara(GameObject go)
		{
			if(mParts == null)
			{
				mParts = new Part[15];
				mParts[0] = GetPart(root00);
				mParts[1] = GetPart(root01);
				mParts[2] = GetPart(root02);
				mParts[3] = GetPart(root03);
				mParts[4] = GetPart(root04);
				mParts[5] = GetPart(root10);
				mParts[6] = GetPart(root11);
				mParts[7] = GetPart(root12);
				mParts[8] = GetPart(root13);
				mParts[9] = GetPart(root14);
				mParts[10] = GetPart(root20);
				mParts[11] = GetPart(root21);
				mParts[12] = GetPart(root22);
				mParts[13] = GetPart(root23);
				mParts[14] = GetPart(root24);
			}

			// Reset here before setOneChara increments it, so the count covers only this round.
			mCount = 0;

			//答えを取得
			int ans = Random.Range(0, 3);
			//前と別の数を引くまで抽選
			while(ans == mPrevAns)
			{
				ans = Random.Range(0, 3);
			}
			// The loop above redraws until it gets one of the two other values; for example, a
			// previous answer of 2 leaves 0 or 1.
			mPrevAns = ans;

			// Each answer selects a matching opening animation, board sprite and touch object.
			switch(ans)
			{
			case 0:
				spineAnim3.SetAnimName("G-5_op_Y");
				spriteBoard.GetComponent<UISprite>().spriteName = "G-5_01-03";
				data4.SetEnableList(0, kiiro_touch);
				break;
				
			case 1:
				spineAnim3.SetAnimName("G-5_op_B");
				spriteBoard.GetComponent<UISprite>().spriteName = "G-5_01-01";
				data4.SetEnableList(0, aka_touch);
				break;
				
			case 2:
				spineAnim3.SetAnimName("G-5_op_G");
				spriteBoard.GetComponent<UISprite>().spriteName = "G-5_01-02";
				data4.SetEnableList(0, ao_touch);
				break;
			}

			//3種以上ないと成り立たないのでやり直し
			int[] regist = new int[15];
			// temp counts how many slots drew each color, and the do-while redraws all 15 until
			// every color appears at least twice. For example, counts of 7, 6, 2 pass, while 9, 5,
			// 1 trigger a redraw. This keeps mCount at 2 or more.
			int[] temp = new int[3];
			do
			{
				temp[0] = 0;
				temp[1] = 0;
				temp[2] = 0;
				for(int i = 0; i < 15; i++)
				{
					regist[i] = Random.Range(0,3);
					temp[regist[i]]++;
				}
			}
			while(temp[0] < 2 || temp[1] < 2 || temp[2] < 2);

			// Slot k uses regist[k], mParts[k] and the fields for row k/5 and column k%5. The
			// direction letter is R for slots 0, 1, 5, 6, 7, 10 and 11, and L for the rest.
			setOneChara(regist[ 0], ans, mParts[ 0], multiTouchData00, data2_00, spineAnim2_00, dataClear_00, spineAnimClear_00, "R", chara_L00, chara_S00, chara_R00);
			setOneChara(regist[ 1], ans, mParts[ 1], multiTouchData01, data2_01, spineAnim2_01, dataClear_01, spineAnimClear_01, "R", chara_L01, chara_S01, chara_R01);
			setOneChara(regist[ 2], ans, mParts[ 2], multiTouchData02, data2_02, spineAnim2_02, dataClear_02, spineAnimClear_02, "L", chara_L02, chara_S02, chara_R02);
			setOneChara(regist[ 3], ans, mParts[ 3], multiTouchData03, data2_03, spineAnim2_03, dataClear_03, spineAnimClear_03, "L", chara_L03, chara_S03, chara_R03);
			setOneChara(regist[ 4], ans, mParts[ 4], multiTouchData04, data2_04, spineAnim2_04, dataClear_04, spineAnimClear_04, "L", chara_L04, chara_S04, chara_R04);
			setOneChara(regist[ 5], ans, mParts[ 5], multiTouchData10, data2_10, spineAnim2_10, dataClear_10, spineAnimClear_10, "R", chara_L10, chara_S10, chara_R10);
			setOneChara(regist[ 6], ans, mParts[ 6], multiTouchData11, data2_11, spineAnim2_11, dataClear_11, spineAnimClear_11, "R", chara_L11, chara_S11, chara_R11);
			setOneChara(regist[ 7], ans, mParts[ 7], multiTouchData12, data2_12, spineAnim2_12, dataClear_12, spineAnimClear_12, "R", chara_L12, chara_S12, chara_R12);
			setOneChara(regist[ 8], ans, mParts[ 8], multiTouchData13, data2_13, spineAnim2_13, dataClear_13, spineAnimClear_13, "L", chara_L13, chara_S13, chara_R13);
			setOneChara(regist[ 9], ans, mParts[ 9], multiTouchData14, data2_14, spineAnim2_14, dataClear_14, spineAnimClear_14, "L", chara_L14, chara_S14, chara_R14);
			setOneChara(regist[10], ans, mParts[10], multiTouchData20, data2_20, spineAnim2_20, dataClear_20, spineAnimClear_20, "R", chara_L20, chara_S20, chara_R20);
			setOneChara(regist[11], ans, mParts[11], multiTouchData21, data2_21, spineAnim2_21, dataClear_21, spineAnimClear_21, "R", chara_L21, chara_S21, chara_R21);
			setOneChara(regist[12], ans, mParts[12], multiTouchData22, data2_22, spineAnim2_22, dataClear_22, spineAnimClear_22, "L", chara_L22, chara_S22, chara_R22);
			setOneChara(regist[13], ans, mParts[13], multiTouchData23, data2_23, spineAnim2_23, dataClear_23, spineAnimClear_23, "L", chara_L23, chara_S23, chara_R23);
			setOneChara(regist[14], ans, mParts[14], multiTouchData24, data2_24, spineAnim2_24, dataClear_24, spineAnimClear_24, "L", chara_L24, chara_S24, chara_R24);

			go.SendMessage("OnReturnSendMessage", 0, SendMessageOptions.DontRequireReceiver);		
		}

		/// <summary>
		/// Each call replies 1 while answer slots remain and 0 when the count reaches zero; with
		/// mCount at 3, the first two calls reply 1 and the third replies 0. Any further calls push
		/// mCount below zero and reply 1.
		/// </summary>
		private void ClearCheck(GameObject go)
		{
			mCount--;
			go.SendMessage("OnReturnSendMessage", (mCount == 0)?0:1, SendMessageOptions.DontRequireReceiver);		
		}
	}
}
