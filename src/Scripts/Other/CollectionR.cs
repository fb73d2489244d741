/*
 * Runs three timed gathering slots whose state lives in StartBattle.player.logcollection as
 * LogCopy entries. Init wires each slot to open the shared ClearUp dialog and bind its confirm
 * button to CollectResources with that slot's location name, which checks the hours, stores start
 * and end network times and saves. OnEnable matches each slot label to a LogCopy by id, then shows
 * either a claim button once the end time has passed or the remaining time and a cancel button.
 * Both paths remove the entry and pass a time span to CollectLoot, which rolls items and adds them
 * to the knapsack.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.RegularExpressions;

public class CollectionR : MonoBehaviour
{
	void OnEnable ()
	{
		var temList = StartBattle.player.logcollection;
		// With no entries at all, every cancel button is hidden and the slot labels are left
		// untouched.
		if (temList.Count < 1) {
			for (int i = 0; i < 3; i++) {
				transform.Find ("CopyItem" + i + "/Cancel").gameObject.SetActive (false);
			}
			return;
		}



		DateTime now = Camera.main.GetComponent<GetNetTime> ().GetNetworkTime ();

		for (int i = 0; i < 3; i++) {
			bool collecting = false;

			//读取文字
			Text text = transform.Find ("CopyItem" + i + "/Text").GetComponent<Text> ();
		
			// An entry belongs to a slot when the label contains its id, so this still matches
			// after a "(Loding...)" suffix has been appended to the label.
			LogCopy lc = StartBattle.player.logcollection.FirstOrDefault (t => text.text.Contains (t.id));
			if (lc != null) {
				// Despite the name, birthtime holds the end of the job (start plus hours) and
				// dietime holds its start; see CollectResources.
				DateTime old = Convert.ToDateTime (lc.birthtime);

				string title = string.Empty;
				title = lc.id;
				if (now > old) {
					// Reaching the end time flags the entry as finished (alreadyCount 0), which
					// also unlocks the slot button below.
					if (lc.alreadyCount <= 1) {
						lc.alreadyCount = 0;

	
						Button bc = transform.Find ("CopyItem" + i + "/Button").GetComponent<Button> ();
						bc.gameObject.SetActive (true);
						bc.onClick.RemoveAllListeners ();
						bc.onClick.AddListener (() => {

							DateTime birth = Convert.ToDateTime (lc.dietime);
							if (old.Year < 2000) {
								HelloBmob.manager.QuestionLog (44, "时间异常，尝试重新进入游戏解决\n" + old.ToString (GetNetTime.timeformat) + "\n" + birth.ToString (GetNetTime.timeformat));
								return;
							}
								StartBattle.player.logcollection.Remove (lc);
								bc.gameObject.SetActive (false);

								// old minus birth is end minus start, so a finished job is paid
								// for the full chosen duration, e.g. 3 hours when 3 was entered.
								CollectLoot (old-birth);

						});
					} else {
					}
				} else {			
					collecting = true;
				
					// The remaining time is appended to the label; the cancel handler strips it
					// again before the entry is removed.
					title += "(Loding...)" + (old - now).ToString ();

					Button bc = transform.Find ("CopyItem" + i + "/Cancel").GetComponent<Button> ();
					bc.onClick.RemoveAllListeners ();

					// The loop variable is copied so the lambda captures this iteration's index
					// rather than the final value of i.
					int temIndex = i;

					bc.onClick.AddListener (() => {
						// This writes the captured old, so the span passed to CollectLoot is
						// elapsed time (now minus start), not the full duration.
						old = Camera.main.GetComponent<GetNetTime> ().GetNetworkTime ();
						DateTime birth = Convert.ToDateTime (lc.dietime);

						if (old.Year < 2000) {
							HelloBmob.manager.QuestionLog (43, "时间异常，尝试重新进入游戏解决\n" + old.ToString (GetNetTime.timeformat)+"\n"+ birth.ToString (GetNetTime.timeformat));
							return;
						}

						// As a regex the parentheses form a group and the dots match any
						// character, so only "Loding..." is matched; for "X(Loding...)01:20:00"
						// element 0 is "X(", and the next line drops the trailing "(" to leave
						// "X".
						title = Regex.Split (title, "(Loding...)", RegexOptions.IgnoreCase) [0];

						title = title.Substring (0, title.Length - 1);

						text.text = title;

						transform.Find ("CopyItem" + temIndex).GetComponent<Button> ().interactable = true;
						StartBattle.player.logcollection.Remove (lc);

						bc.gameObject.SetActive (false);

						CollectLoot (old-birth);


						// Re-running the refresh updates every slot once this entry is gone,
						// including hiding all cancel buttons if the list is now empty.
						OnEnable ();
					});

				}


				// A slot can be clicked to start new work only when its entry is finished
				// (alreadyCount 0).
				transform.Find ("CopyItem" + i).GetComponent<Button> ().interactable = lc.alreadyCount == 0;
				text.text = title;

			}

			// The cancel button is shown only for a job whose end time has not yet been reached.
			transform.Find ("CopyItem" + i + "/Cancel").gameObject.SetActive (collecting);

		}
	}

	// Use this for initialization
	void Start ()
	{
		Init ();
	}

	void Init ()
	{
		// The three slots share one ClearUp dialog; clearing the confirm button's listeners before
		// adding one means the most recently clicked slot decides which location is used.
		transform.Find ("CopyItem0").GetComponent<Button> ().onClick.AddListener (delegate {
			transform.parent.Find ("ClearUp/Text").GetComponent<Text> ().text = "你要挖矿多久呢(小时)";
			transform.parent.Find ("ClearUp/InputField/Placeholder").GetComponent<Text> ().text = "0.5-24小时";

			transform.parent.Find ("ClearUp").gameObject.SetActive (true);
			Button buttonSureClearUp = transform.parent.Find ("ClearUp/Sure").GetComponent<Button> ();
			buttonSureClearUp.onClick.RemoveAllListeners ();
			buttonSureClearUp.onClick.AddListener (delegate {
				CollectResources ("云罗山脉");
			});
		});
		transform.Find ("CopyItem1").GetComponent<Button> ().onClick.AddListener (delegate {
			transform.parent.Find ("ClearUp/Text").GetComponent<Text> ().text = "你要采集多久呢(小时)";
			transform.parent.Find ("ClearUp/InputField/Placeholder").GetComponent<Text> ().text = "0.5-24小时";

			transform.parent.Find ("ClearUp").gameObject.SetActive (true);
			Button buttonSureClearUp = transform.parent.Find ("ClearUp/Sure").GetComponent<Button> ();
			buttonSureClearUp.onClick.RemoveAllListeners ();
			buttonSureClearUp.onClick.AddListener (delegate {
				CollectResources ("玄灵峡谷");
			});
		});
			transform.Find ("CopyItem2").GetComponent<Button> ().onClick.AddListener (delegate {
			transform.parent.Find ("ClearUp/Text").GetComponent<Text> ().text = "你要钓鱼多久呢(小时)";
			transform.parent.Find ("ClearUp/InputField/Placeholder").GetComponent<Text> ().text = "0.5-24小时";

			transform.parent.Find ("ClearUp").gameObject.SetActive (true);
			Button buttonSureClearUp = transform.parent.Find ("ClearUp/Sure").GetComponent<Button> ();
			buttonSureClearUp.onClick.RemoveAllListeners ();
			buttonSureClearUp.onClick.AddListener (delegate {
				CollectResources ("月牙湖");
			});
			});


	}
	 
	void CollectResources (string nick)
	{

		// A year before 2018 is treated as a failed network time fetch, and nothing is recorded.
		DateTime resourceTime = Camera.main.GetComponent<GetNetTime> ().GetNetworkTime2 ();
		if (resourceTime.Year < 2018) {
			HelloBmob.manager.ShowRollTip ("请检查网络连接再尝试！");
			return;
		}

		float timeNum;
		// A failed parse leaves timeNum at 0, so non-numeric input is rejected by the range check.
		float.TryParse (transform.parent.Find ("ClearUp/InputField").GetComponent<InputField> ().text, out timeNum);
		//时间合法性
		if (timeNum < 0.5f || timeNum > 24) {
			HelloBmob.manager.ShowTip ("只能输入数字且必须大于等于0.5小于等于24", false, 0);
			return;
		}

		LogCopy logcopy = new LogCopy ();

		// Any entry with alreadyCount 1 is a job still running, and only one may run at a time.
		LogCopy temLog = StartBattle.player.logcollection.FirstOrDefault (t => t.alreadyCount == 1);

		logcopy.alreadyCount = temLog == null ? 0 : 1;

		if (temLog == null) {
			// The new entry is added before its fields are set; it is the same object filled in
			// below, so the list sees the final values.
			StartBattle.player.logcollection.Add (logcopy);
		}
		if (logcopy.alreadyCount == 1) {
			HelloBmob.manager.ShowRollTip ("你以为你会影分身嘛！");
			return;
		}

		HelloBmob.manager.ShowRollTip ("开始工作！");


		logcopy.id = nick;

		//记录出生时间，以及将来死亡时间
		logcopy.dietime = resourceTime.ToString ();
		// The end time is the start plus the entered hours, e.g. 0.5 gives start plus 30 minutes.
		logcopy.birthtime = resourceTime.AddHours ((double)timeNum).ToString ();

		logcopy.alreadyCount = 1;
		UIManager.manager.SaveGame (false,true);

		gameObject.SetActive (false);

	}
	void CollectLoot(TimeSpan ts){
		// Spans under ten minutes yield nothing, so cancelling right after starting gives no loot.
		if (ts.TotalMinutes < 10) {
			HelloBmob.manager.ShowRollTip ("什么都没有挖到");
			return;
		}
		HelloBmob.manager.ShowRollTip ("挖矿结束，开始统计战利品");
		double seconds = ts.TotalSeconds;
		//最长一天
		if (seconds > 24 * 60 * 60) {
			seconds = 24 * 60 * 60;
		}

		// The cast applies before the division, giving one roll per five seconds: 2 hours is 7200
		// s and 1440 rolls, and the 24-hour cap gives at most 17280.
		int rollCount = (int)seconds / 5;
		int roll;
		List<string> list = new List<string> ();

		for (int i = 0; i < rollCount; i++) {
			
			// Each roll is an integer in [0, 10800000); the bounds below are exclusive and the
			// ranges do not overlap, so e.g. the first-tier range 25001..34999 covers 9999 values,
			// and any roll outside every range gives the fallback item.
			roll = UnityEngine.Random.Range (0, 10800000);

			if (roll > 1200000 && roll < 1203500) {
				list.Add ("二级原石");
			}else if (roll > 25000 && roll < 35000) {
				list.Add ("一级原石");
			} else if (roll > 2500000 && roll < 2501500) {
				list.Add ("三级原石");
			} else if (roll > 3600000 && roll < 3600800) {
				list.Add ("四级原石");
			} else if (roll > 4800000 && roll < 4804000) {
				list.Add ("强化石");
			} else if (roll > 6000000 && roll < 6003000) {
				list.Add ("重铸石");
			} else if (roll > 6500000 && roll < 6515000) {
				list.Add ("绿松石");
			} else if (roll > 7400000 && roll < 7406000) {
				list.Add ("空冥石");
			} else if (roll > 8880000 && roll < 8881000) {
				list.Add ("极冰石胆");
			} else if (roll > 9500000 && roll < 9512000) {
				list.Add ("小魔石");
			}else if (roll > 9980000 && roll < 9982599) {
				list.Add ("龙鳞");
			}else if (roll > 3840000 && roll < 3842599) {
				list.Add ("龙血石");
			}else {
				list.Add ("碎石头");
			}
		}

		// With skill1 of heart9 in use and vip below 8 luck rises by 1, and by 2 when that skill's
		// nickName also contains the checked character.
		if (StartBattle.player.heart9.skill1.use && StartBattle.player.vip < 8 && StartBattle.player.heart9.skill1.nickName.Contains("真")) {
			StartBattle.player.luck += 1;
		}
		if (StartBattle.player.heart9.skill1.use && StartBattle.player.vip < 8) {
			StartBattle.player.luck += 1;
		}



		List<Item> templ = UIManager.manager.Loadconfig.library.Values.ToList ();  
			
		List<string> newstring = list.Distinct ().ToList ();
		for (int i = 0; i < newstring.Count; i++) {

			// Rolls are grouped by name, so each distinct item is looked up once and added with
			// its total count.
			int count = list.FindAll (t => t == newstring[i]).Count;

			Item temItem = templ.FirstOrDefault (t => t.nickName == newstring [i]);

			DepthClone.Clone (ref temItem);

			UIManager.manager.knapsack.AddItem (temItem, true, count,3);

			HelloBmob.manager.ShowRollTip ("挖矿获得 " + HelloBmob.manager.GetQualityColor (false,temItem.quality,temItem.nickName) + "*" + count);
		}

		//绿松石合成
		Item greenItem = UIManager.manager.GetBagItem ("绿松石");
		if (greenItem != null && greenItem.count >= 9 && StartBattle.player.equipmentlist[11].use) {
			// Integer division sets the group count, e.g. 20 in the bag gives 2 groups: AddItem is
			// called with false for 18 and with true for 2 of the other item.
			int groups = (int)greenItem.count / 9;
			DepthClone.Clone (ref  greenItem);
			UIManager.manager.knapsack.AddItem(greenItem,false,groups * 9,4);

			Item diaItem = UIManager.manager.GetItem ("空冥石");
			DepthClone.Clone (ref diaItem);
			UIManager.manager.knapsack.AddItem (diaItem, true, groups,5);

			HelloBmob.manager.ShowRollTip ("成功将" + groups * 9 +"个绿松石升级为" + groups +"个空冥石");

		}

		HelloBmob.manager.ShowRollTip ("本次挖矿" + ts.TotalHours.ToString ("F2") +"小时，获得物品" + list.Count + "件"); 


		UIManager.manager.SaveGame (false,true);
	}

	void Plant ()
	{
		List<string> list = new List<string> { "面粉", "鸡蛋", "酵母", "鸡肉", "生菜", "沙拉" ,"666","666"};
	}
		
		

}
