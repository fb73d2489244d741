/*
 * Runs the battle screen: it lists maps by category with twelve per page, shows a chosen map's
 * cost and drops, and starts fights against monsters parsed from the map's monster string. A fight
 * resolves at once, with AttackEnemy and AttackPlayer calling each other round by round while
 * writing text to log and damage to logvalue. Win or Die then calls EndFight, which starts the
 * PlayBack coroutine to replay those lines at the chosen speed and, after a win, chain the next
 * fight through NextFight. Sweeping (MoppingUp, FinishMoppingUp, OneKeyMopping, ClearUpLevel)
 * skips the replay, pays rewards in bulk and charges energy per fight. cMap, maptype and page are
 * shared by all these steps, so SelectNode must set maptype and SelectMap must set cMap before a
 * fight or sweep starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartBattle : MonoBehaviour
{
	/// <summary>
	/// Monsters left to fight on the current map, filled by GetMonsters; Win removes each beaten
	/// one, so for copy and family maps the list shrinks wave by wave.
	/// </summary>
	public List<Monster> monsterlist = new List<Monster>();

	/// <summary>
	/// Battle text, one line per event; log[0] is the opening line, and later entries pair with
	/// logvalue shifted by one.
	/// </summary>
	public List<string> log = new List<string>();

	/// <summary>
	/// Damage of each logged attack in order, 0 for a dodge; PlayBack replays these against the hp
	/// bars.
	/// </summary>
	public List<float> logvalue = new List<float>();

	/// <summary>
	/// Static, so every instance reads and writes this one object for energy, attempts and rewards.
	/// </summary>
	public static Player player;

	public Monster monster;

	public bool fight;

	/// <summary>
	/// Current round, starting at 1 in StartFight; it picks the skill slot and ends the fight once
	/// it passes player.maxRoundNum.
	/// </summary>
	public int roundNum;

	/// <summary>
	/// Seconds between replayed lines, set by ChangeFightSpeed to 0.8 divided by the chosen
	/// multiplier.
	/// </summary>
	private float speed = 1f;

	private Transform tran;

	/// <summary>
	/// Zero-based page of the map list, moved by the Up and Down buttons and reset to 0 when a list
	/// closes.
	/// </summary>
	private int page;

	/// <summary>
	/// Category of the open list as set in SelectNode: 1 normal level, 2 copy, 3 the Fam list, 4
	/// boss; most branches test this rather than cMap.maptype.
	/// </summary>
	private int maptype;

	private Map cMap;

	/// <summary>
	/// Outcome of the latest fight, read after the replay to choose between NextFight and a failure
	/// tip, and by MoppingUp's trial fights.
	/// </summary>
	private bool thiswin;

	/// <summary>
	/// Set by ExitFight, or after a full copy clear, to break the replay loop and keep the next
	/// fight from being chained; SelectMap clears it.
	/// </summary>
	private bool stopChallenge;

	/// <summary>
	/// While true the replay runs without re-showing the battle panel, so fights keep chaining in
	/// the background.
	/// </summary>
	public bool hangup;

	/// <summary>
	/// Raised by Win when the last wave of a copy or family map falls; PlayBack consumes it and
	/// turns it into stopChallenge.
	/// </summary>
	private bool ClearCopy;

	/// <summary>
	/// False for the silent trial fights of a sweep, so Replay starts no PlayBack.
	/// </summary>
	private bool isPlayback = true;

	/// <summary>
	/// Running totals of damage dealt and taken during the replay, divided by attack counts into
	/// cHit and cDamage for the DPS label.
	/// </summary>
	private float allhit;

	private float alldamage;

	private float cHit;

	private float cDamage;

	/// <summary>
	/// Network time taken when the boss list was drawn; EnterFight measures boss cooldowns against
	/// it.
	/// </summary>
	private DateTime cudate;

	/// <summary>
	/// Level cap for dropped equipment, set in SetEquipmentLV; monsters at or above it drop gear at
	/// minlv.
	/// </summary>
	private int maxlv;

	private int minlv;

	/// <summary>
	/// Wires every button once, then fills the speed dropdown and the equipment level bounds;
	/// player must already be set, since SetFightSpeed and SetEquipmentLV read it.
	/// </summary>
	public void Register()
	{
		tran = base.transform;
		tran.Find("BGClick/Query").GetComponent<Button>().onClick.AddListener(delegate
		{
			UIManager.manager.tran.Find("DragUI").GetComponent<DragUI>().QueryMonster(monster, string.Empty, UIManager.manager.tran.Find("DragPanel2/QueryDrop/InputField").GetComponent<InputField>());
		});
		UIManager.manager.tran.Find("UpFunction/FunctionBar_Fight/Button").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectNode("NormalLevel");
		});
		UIManager.manager.tran.Find("UpFunction/FunctionBar_Fight/Button (1)").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectNode("Copy");
		});
		UIManager.manager.tran.Find("UpFunction/FunctionBar_Fight/Button (2)").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectNode("Fam");
		});
		UIManager.manager.tran.Find("UpFunction/FunctionBar_Fight/Button (3)").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectNode("BOSS");
		});
		UIManager.manager.tran.Find("UpFunction/FunctionBar_Fight/Button (4)").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectNode("Collection");
		});
		// Down moves to the next page (mindex 0) and Up to the previous one (mindex -1); SelectMap
		// then redraws the list for the named category.
		tran.Find("NormalLevel/Down").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectMap(null, 0);
		});
		tran.Find("NormalLevel/Up").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectMap(null, -1);
		});
		tran.Find("Copy/Down").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectMap(null, 0, "Copy");
		});
		tran.Find("Copy/Up").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectMap(null, -1, "Copy");
		});
		tran.Find("Fam/Down").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectMap(null, 0, "Fam");
		});
		tran.Find("Fam/Up").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectMap(null, -1, "Fam");
		});
		tran.Find("BOSS/Down").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectMap(null, 0, "BOSS");
		});
		tran.Find("BOSS/Up").GetComponent<Button>().onClick.AddListener(delegate
		{
			SelectMap(null, -1, "BOSS");
		});
		// Closing a list resets page so the category reopens at its first page.
		tran.Find("NormalLevel/Return").GetComponent<Button>().onClick.AddListener(delegate
		{
			tran.Find("Tip").gameObject.SetActive(false);
			tran.Find("ClearUp").gameObject.SetActive(false);
			tran.Find("NormalLevel").gameObject.SetActive(false);
			page = 0;
		});
		tran.Find("Copy/Return").GetComponent<Button>().onClick.AddListener(delegate
		{
			tran.Find("Tip").gameObject.SetActive(false);
			tran.Find("ClearUp").gameObject.SetActive(false);
			tran.Find("Copy").gameObject.SetActive(false);
			page = 0;
		});
		tran.Find("Fam/Return").GetComponent<Button>().onClick.AddListener(delegate
		{
			tran.Find("Tip").gameObject.SetActive(false);
			tran.Find("ClearUp").gameObject.SetActive(false);
			tran.Find("Fam").gameObject.SetActive(false);
			page = 0;
		});
		tran.Find("BOSS/Return").GetComponent<Button>().onClick.AddListener(delegate
		{
			tran.Find("Tip").gameObject.SetActive(false);
			tran.Find("ClearUp").gameObject.SetActive(false);
			tran.Find("BOSS").gameObject.SetActive(false);
			page = 0;
		});
		// Sweeps every copy map within 25 levels of the player at 1200 energy a fight; maptype is
		// already 2 because this button sits on the Copy panel that SelectNode opened.
		tran.Find("Copy/OneKey").GetComponent<Button>().onClick.AddListener(delegate
		{
			HelloBmob.manager.nolog = true;
			OneKeyMopping(2, 1200);
			ExitFight();
			HelloBmob.manager.nolog = false;
			HelloBmob.manager.ShowRollTip("扫荡完毕");
		});
		// Same sweep for family maps, which cost no energy.
		tran.Find("Fam/OneKey").GetComponent<Button>().onClick.AddListener(delegate
		{
			HelloBmob.manager.nolog = true;
			OneKeyMopping(3, 0);
			ExitFight();
			HelloBmob.manager.nolog = false;
			HelloBmob.manager.ShowRollTip("扫荡完毕");
		});
		// Bosses have no sweep, so this plays a real fight on each boss map cleared at least three
		// times. Each EnterFight stops the replay started by the one before, rewards are paid
		// inside Win, and bosses still cooling down return early from EnterFight.
		tran.Find("BOSS/OneKey").GetComponent<Button>().onClick.AddListener(delegate
		{
			HelloBmob.manager.nolog = true;
			List<Map> list = (from t in UIManager.manager.Loadconfig.map.FindAll((Map t) => t.maptype == 4 && t.level <= player.level + 25f)
				orderby t.level
				select t).ToList();
			for (int i = 0; i < list.Count; i++)
			{
				cMap = list[i];
				LogCopy logCopy = player.logCopy.FirstOrDefault((LogCopy t) => t.id == cMap.id);
				if (logCopy != null && logCopy.addcount >= 3f)
				{
					EnterFight(true);
				}
			}
			ExitFight();
			HelloBmob.manager.nolog = false;
			HelloBmob.manager.ShowRollTip("扫荡完毕");
		});
		// Hang-up hides the battle panel but leaves hangup set, so PlayBack keeps chaining fights
		// without showing them.
		tran.Find("BGClick/HangUp").GetComponent<Button>().onClick.AddListener(delegate
		{
			hangup = true;
			tran.Find("BGClick").gameObject.SetActive(false);
			UIManager.manager.SelectDownFunction("Role");
		});
		tran.Find("BGClick/HangUp2").GetComponent<Button>().onClick.AddListener(delegate
		{
			UIManager.manager.tran.Find("TopPanel/SettingPanel").GetComponent<Setting>().Exit(false);
			HelloBmob.manager.ShowRollTip("正在退出");
		});
		tran.Find("BGClick/Return").GetComponent<Button>().onClick.AddListener(delegate
		{
			ExitFight();
		});
		// The dropdown setup needs tran, assigned at the top of this method.
		SetFightSpeed();
		tran.Find("Tip/MoppingUp").GetComponent<Button>().onClick.AddListener(delegate
		{
			MoppingUp();
		});
		SetEquipmentLV();
	}

	/// <summary>
	/// Leaves any battle or list: stopChallenge makes a running PlayBack break out and blocks
	/// NextFight, and every list panel is hidden with page reset.
	/// </summary>
	private void ExitFight()
	{
		hangup = false;
		stopChallenge = true;
		page = 0;
		tran.Find("BGClick").gameObject.SetActive(false);
		tran.Find("BigLog").gameObject.SetActive(true);
		tran.Find("NormalLevel").gameObject.SetActive(false);
		tran.Find("Copy").gameObject.SetActive(false);
		tran.Find("Fam").gameObject.SetActive(false);
		tran.Find("BOSS").gameObject.SetActive(false);
	}

	/// <summary>
	/// Sweeps every map of type mt up to 25 levels above the player, lowest level first, using each
	/// map's remaining attempts; maps never entered have no LogCopy and are skipped. Rewards are
	/// summed through the ref totals and shown once at the end.
	/// </summary>
	private void OneKeyMopping(int mt, int energy)
	{
		List<Map> list = (from t in UIManager.manager.Loadconfig.map.FindAll((Map t) => t.maptype == mt && t.level <= player.level + 25f)
			orderby t.level
			select t).ToList();
		float mg = 0f;
		float me = 0f;
		for (int i = 0; i < list.Count; i++)
		{
			cMap = list[i];
			LogCopy lc = player.logCopy.FirstOrDefault((LogCopy t) => t.id == cMap.id);
			if (lc != null)
			{
				// copy=true makes FinishMoppingUp take the attempt count given here instead of the
				// input box, and add into mg and me instead of showing its own tip.
				FinishMoppingUp(energy, lc, lc.limitCount - lc.alreadyCount, true, ref mg, ref me);
			}
		}
		string msg = "经验+" + UIManager.manager.ConvertNum(me);
		msg = msg + "\n金币+" + UIManager.manager.ConvertNum(mg);
		UIManager.manager.UpdateTopUI();
		HelloBmob.manager.ShowTip("扫荡结束。获得奖励:\n" + msg);
		UIManager.manager.SaveGame();
	}

	/// <summary>
	/// Opens the sweep dialog for cMap: it works out the energy per fight and the largest count the
	/// player can afford, then binds Sure to FinishMoppingUp. It needs a map of level 25 or more
	/// and at least 1200 energy.
	/// </summary>
	private void MoppingUp()
	{
		if (cMap.level < 25f)
		{
			tran.Find("ClearUp").gameObject.SetActive(false);
			HelloBmob.manager.ShowTip("25级以上地图才可进行扫荡");
			return;
		}
		if (player.energy < 1200f)
		{
			HelloBmob.manager.ShowTip("精力不足");
			return;
		}
		float singleforce = 0f;
		LogCopy lc = player.logCopy.FirstOrDefault((LogCopy t) => t.id == cMap.id);
		// clearup tells EndFight and Win that the trial fights below are silent: no replay and no
		// rewards.
		cMap.clearup = true;
		switch (maptype)
		{
		// Normal levels run ten trial fights and score each win 0.4 plus up to 0.5 for remaining
		// hp, so a perfect run scores 9. Below 2 the sweep is refused; otherwise the score lowers
		// the 60-energy cost, e.g. 9 gives 60*(1-0.504)=29.76 and 2 gives 53.28.
		case 1:
		{
			float tempce = 0f;
			for (int j = 0; j < 10; j++)
			{
				GetMonsters();
				monster = monsterlist[0];
				// StartFight(false) charges no energy and turns off playback, and the whole fight
				// resolves before this call returns, so thiswin is already set.
				StartFight(false);
				if (thiswin)
				{
					tempce += 0.4f;
					float tmphp = player.hp / player.maxHp;
					if (tmphp > 0.7)
					{
						tempce += 0.1f;
					}
					if (tmphp > 0.8)
					{
						tempce += 0.1f;
					}
					if (tmphp > 0.9)
					{
						tempce += 0.1f;
					}
					if (tmphp > 0.99)
					{
						tempce += 0.2f;
					}
				}
			}
			if (tempce < 2f)
			{
				HelloBmob.manager.ShowRollTip("你的战力不足以扫荡当前地图");
				cMap.clearup = false;
				return;
			}
			singleforce = 60f * (1f - 0.056f * tempce);
			break;
		}
		case 2:
			singleforce = 1200f;
			break;
		case 3:
			// Family fights are free; with energy at least 1200, dividing by 0 below gives an
			// infinite count that the attempt cap then limits.
			singleforce = 0f;
			break;
		case 4:
			HelloBmob.manager.ShowRollTip("BOSS暂不支持扫荡");
			cMap.clearup = false;
			return;
		}
		cMap.clearup = false;
		// Largest number of fights the energy allows, e.g. 6000 energy at 29.76 each gives about
		// 201.
		float cc = player.energy / singleforce;
		// Copy and family sweeps also need the map cleared three times and attempts left, and the
		// suggested count is capped at ten.
		if (maptype == 2 || maptype == 3)
		{
			if (lc != null && lc.die && lc.addcount >= 3f)
			{
				if (lc.alreadyCount >= lc.limitCount)
				{
					HelloBmob.manager.ShowRollTip("挑战次数不足");
					return;
				}
			}
			else
			{
				HelloBmob.manager.ShowRollTip("需要通关三次才可以进行扫荡");
				return;
			}
			float fc = lc.limitCount - lc.alreadyCount;
			fc = Mathf.Clamp(fc, 0f, 10f);
			if (cc > fc)
			{
				cc = (int)fc;
			}
		}
		tran.Find("ClearUp").gameObject.SetActive(true);
		InputField cp = tran.Find("ClearUp/InputField").GetComponent<InputField>();
		cp.text = ((int)cc).ToString();
		// The cost shown is truncated, so 29.76 reads as 29.
		tran.Find("ClearUp/Text").GetComponent<Text>().text = "预计每场战斗消耗" + (int)singleforce + "点精力";
		Button cb = tran.Find("ClearUp/Sure").GetComponent<Button>();
		// Listeners are replaced so only this map's sweep runs on Sure; lc, cc and singleforce are
		// captured as they are now.
		cb.onClick.RemoveAllListeners();
		float mgold = 0f;
		float mexp = 0f;
		cb.onClick.AddListener(delegate
		{
			FinishMoppingUp(singleforce, lc, cc, false, ref mgold, ref mexp);
		});
	}

	/// <summary>
	/// Performs a sweep of clearupCount fights: checks the count, adds gold and exp, charges
	/// clearupCount*singleforce energy and starts ClearUpLevel to roll the drops. In copy mode the
	/// totals go to mg and me, and the caller shows the tip and saves.
	/// </summary>
	private void FinishMoppingUp(float singleforce, LogCopy lc, float mcc, bool copy, ref float mg, ref float me)
	{
		// Reloads monsterlist for cMap, since the reward sums below read it.
		GetMonsters();
		float cc = player.energy / singleforce;
		int clearupCount = (int)mcc;
		if (!copy)
		{
			int.TryParse(tran.Find("ClearUp/InputField").GetComponent<InputField>().text, out clearupCount);
		}
		// Counts of zero or less are refused; normal levels also refuse anything up to 10, so they
		// need at least 11.
		if (clearupCount <= 10)
		{
			if (clearupCount <= 0)
			{
				HelloBmob.manager.ShowRollTip("只能输入数字且必须大于0或者副本次数和精力不足");
				return;
			}
			if (maptype == 1)
			{
				HelloBmob.manager.ShowRollTip("只能输入数字且必须大于10或者副本次数和精力不足");
				return;
			}
		}
		// cc is the affordable count; with a zero cost it is infinite and never refuses.
		if (clearupCount > cc)
		{
			HelloBmob.manager.ShowRollTip("次数或者精力不足或者副本次数和精力不足");
			return;
		}
		if (clearupCount < 10 && maptype == 1)
		{
			HelloBmob.manager.ShowRollTip("关卡扫荡次数必须大于10或者副本次数和精力不足");
			return;
		}
		string msg = string.Empty;
		float getGold = 0f;
		float getExp = 0f;
		switch (maptype)
		{
		case 1:
			monster = monsterlist[0];
			// Normal levels pay the single monster's reward times the count, e.g. 20 sweeps of a
			// 50-gold monster give 1000 gold.
			getGold = clearupCount * monster.gold;
			getExp = clearupCount * monster.exp;
			StartCoroutine(ClearUpLevel(clearupCount, false));
			break;
		case 2:
		case 3:
			if (lc != null && lc.die && lc.addcount >= 3f)
			{
				// Attempts are checked again because the input box can ask for more than the
				// dialog suggested; addcount and alreadyCount both grow by the swept count.
				if (lc.alreadyCount < lc.limitCount && lc.limitCount - lc.alreadyCount >= clearupCount)
				{
					getGold = clearupCount * monsterlist.Sum((Monster t) => t.gold);
					getExp = clearupCount * monsterlist.Sum((Monster t) => t.exp);
					StartCoroutine(ClearUpLevel(clearupCount, true));
					lc.addcount += clearupCount;
					lc.alreadyCount += clearupCount;
				}
				else
				{
					HelloBmob.manager.ShowRollTip("挑战次数不足");
					return;
				}
			}
			else
			{
				HelloBmob.manager.ShowRollTip("需要通关三次才可以进行扫荡");
				return;
			}
			break;
		case 4:
			break;
		}
		player.AddGold(getGold, 142);
		player.AddEnergy(-clearupCount * singleforce, 125);
		player.AddExp(getExp, 122);
		if (copy)
		{
			mg += getGold;
			me += getExp;
			return;
		}
		msg = "经验+" + UIManager.manager.ConvertNum(getExp);
		msg = msg + "\n金币+" + UIManager.manager.ConvertNum(getGold);
		UIManager.manager.UpdateTopUI();
		HelloBmob.manager.ShowTip("扫荡结束。获得奖励:\n" + msg);
		UIManager.manager.SaveGame();
	}

	/// <summary>
	/// Keeps only the multipliers up to player.fightspeed, makes the highest one current and lists
	/// them in the dropdown. The list is ascending, so removed entries are its tail and an index
	/// into the shortened list is also valid for ChangeFightSpeed's full list; e.g. fightspeed 3
	/// keeps 0.2 to 2 and selects 2. player.fightspeed must be at least 0.2 to leave one option.
	/// </summary>
	public void SetFightSpeed()
	{
		Dropdown cd = tran.Find("BGClick/CutSpeed").GetComponent<Dropdown>();
		List<float> fightspeed = new List<float> { 0.2f, 1f, 1.5f, 2f, 4f, 6f, 8f, 10f, 12f, 14f, 16f, 20f };
		for (int i = 0; i < fightspeed.Count; i++)
		{
			if (player.fightspeed < fightspeed[i])
			{
				fightspeed.Remove(fightspeed[i]);
				// Step back because Remove shifted the next value into this slot.
				i--;
			}
		}
		List<string> op = new List<string>();
		for (int j = 0; j < fightspeed.Count; j++)
		{
			op.Add(fightspeed[j] + "倍速");
		}
		cd.ClearOptions();
		cd.AddOptions(op);
		player.fightspeed = fightspeed[fightspeed.Count - 1];
		cd.captionText.text = op[op.Count - 1];
		// Listeners are removed before the first ChangeFightSpeed call so running this again does
		// not stack handlers.
		cd.onValueChanged.RemoveAllListeners();
		ChangeFightSpeed(fightspeed.IndexOf(fightspeed[fightspeed.Count - 1]));
		cd.onValueChanged.AddListener(ChangeFightSpeed);
	}

	/// <summary>
	/// With mindex 0 or -1 this only turns the page and redraws type; otherwise it opens the Tip
	/// for map, showing cost and drops, and binds Sure to EnterFight and Add to buying food or a
	/// copy attempt. map must be non-null in that case.
	/// </summary>
	public void SelectMap(Map map, int mindex = 2, string type = "NormalLevel")
	{
		tran.Find("Tip").gameObject.SetActive(false);
		// Choosing a map re-enables chaining after an earlier ExitFight.
		stopChallenge = false;
		cMap = map;
		if (mindex == 0)
		{
			page++;
			SelectNode(type);
			return;
		}
		if (mindex == -1)
		{
			page--;
			SelectNode(type);
			return;
		}
		Button sure = tran.Find("Tip/Sure").GetComponent<Button>();
		sure.onClick.RemoveAllListeners();
		sure.onClick.AddListener(delegate
		{
			base.transform.Find("BGClick").gameObject.SetActive(true);
			tran.Find("BGClick/HangUp").gameObject.SetActive(maptype == 1);
			EnterFight(true);
		});
		tran.Find("Tip/Title").GetComponent<Text>().text = map.nickName + "Lv." + (int)map.level;
		// Cost shown per fight: 60 for normal levels, 1200 for copies, 1500 for bosses above level
		// 1, nothing for family maps.
		int count = 60;
		switch (cMap.maptype)
		{
		case 2:
			count = 1200;
			break;
		case 4:
			count = ((cMap.level > 1f) ? 1500 : 0);
			break;
		case 3:
			count = 0;
			break;
		}
		GetMonsters();
		// Drops are listed from the last monster in the list, the final wave for copy maps.
		monster = monsterlist[monsterlist.Count - 1];
		string drops = string.Empty;
		for (int i = 0; i < monster.droplist.Count; i++)
		{
			// Each drop entry is 'itemId*chance'; only the id is needed here, and ids missing from
			// the library are skipped.
			string itStr = monster.droplist[i].Split('*')[0];
			Item item = UIManager.manager.Loadconfig.library.Values.FirstOrDefault((Item t) => t.id == itStr);
			if (item == null)
			{
				continue;
			}
			// The separator is added unless this is the last entry; a skipped or duplicate last
			// entry can leave a trailing '、', removed after the loop.
			bool huanhang = i != monster.droplist.Count - 1;
			// Related item names collapse into one group label, which AddStr adds only once.
			switch (item.nickName)
			{
			case "技能·不败佛指":
			case "技能·摧心魔咒":
			case "技能·飞雪龙闪":
			case "技能·圣火圣隐":
			case "技能·醉仙神剑":
			case "技能·断浪龙印":
				AddStr("65门派技能", ref drops, huanhang);
				break;
			case "技能·金光乍现":
			case "技能·春木之歌":
			case "技能·鬼雾水刃":
			case "技能·火蛇之舞":
			case "技能·土流大河":
			case "技能·上苍之怒":
				AddStr("85门派技能", ref drops, huanhang);
				break;
			case "青龙宝珠":
			case "朱雀宝珠":
			case "白虎宝珠":
			case "玄武宝珠":
				AddStr("四象宝珠", ref drops, huanhang);
				break;
			case "面包":
			case "汉堡":
			case "炒面":
			case "煎饼":
			case "烧鸡":
			case "牛排":
			case "蛋炒饭":
			case "咖喱饭":
			case "青椒肉丝":
			case "鱼香肉丝":
				AddStr("食物", ref drops, huanhang);
				break;
			case "一级生命宝石":
				AddStr("一级宝石", ref drops, huanhang);
				break;
			default:
				AddStr(item.nickName, ref drops, huanhang);
				break;
			}
		}
		if (drops.Length > 0 && drops[drops.Length - 1] == '、')
		{
			drops = drops.Substring(0, drops.Length - 1);
		}
		cMap.introduce = "消耗：" + count + "点精力\n掉落：" + drops;
		tran.Find("Tip/Content").GetComponent<Text>().text = cMap.introduce;
		tran.Find("Tip").gameObject.SetActive(true);
		tran.Find("Tip/MoppingUp").gameObject.SetActive(cMap.level >= 25.0);
		Button add = tran.Find("Tip/Add").GetComponent<Button>();
		// The Add button shows only on normal levels and copies: normal levels buy food, copies
		// buy one more attempt.
		add.GetComponentInChildren<Text>().text = ((maptype == 2) ? "增加次数" : "购买食物");
		add.gameObject.SetActive(maptype == 1 || maptype == 2);
		add.onClick.RemoveAllListeners();
		add.onClick.AddListener(delegate
		{
			LogCopy lc = null;
			bool canBuy = true;
			if (maptype == 2)
			{
				// A copy never entered has no LogCopy yet and still has its full attempts, so no
				// purchase is offered.
				lc = player.logCopy.FirstOrDefault((LogCopy _t) => _t.id == cMap.id);
				if (lc == null)
				{
					HelloBmob.manager.ShowTip("次数还有很多呢(・-・*)");
					canBuy = false;
				}
			}
			if (canBuy)
			{
				ShowBuyTip(lc);
				Button s = tran.Find("CopyDialog/Sure").GetComponent<Button>();
				tran.Find("CopyDialog").gameObject.SetActive(true);
				s.onClick.RemoveAllListeners();
				s.onClick.AddListener(delegate
				{
					// The price is worked out again at confirm time from the current purchase
					// count.
					float price = ShowBuyTip(lc);
					string temp = string.Empty;
					// The purchase needs strictly more whole ingots than the price.
					if ((int)player.YB > price)
					{
						Item food = UIManager.manager.GetItem("咖喱饭");
						temp = "消耗" + (int)price + "元宝，" + ((lc == null) ? ("得到" + HelloBmob.manager.GetQualityColor(false, food.quality, food.nickName) + "*1") : "副本次数+1");
						player.AddYB(-price, 104);
						if (lc != null)
						{
							lc.limitCount += 1f;
							if (lc.limitCount > 16f)
							{
								StartCoroutine(AddComponentMen());
							}
						}
						else
						{
							player.log.maxbuyfood++;
							if (player.log.maxbuyfood > 16f)
							{
								StartCoroutine(AddComponentMen());
							}
							UIManager.manager.knapsack.AddItem(food, true, 1, 6);
						}
					}
					else
					{
						temp = "元宝不足";
					}
					HelloBmob.manager.ShowRollTip(temp);
					// Refreshes the dialog to show the price of the next purchase.
					ShowBuyTip(lc);
					UIManager.manager.SaveGame();
				});
			}
		});
	}

	/// <summary>
	/// Appends addstr only when target does not already contain it, adding the '、' separator when
	/// add is true.
	/// </summary>
	private void AddStr(string addstr, ref string target, bool add)
	{
		if (!target.Contains(addstr))
		{
			target += addstr;
			if (add)
			{
				target += "、";
			}
		}
	}

	/// <summary>
	/// Writes the price text into the buy dialog and returns the price, 800*1.6^n ingots. For food
	/// n is the count bought so far (0 gives 800, 3 gives 3276.8); for a copy n is limitCount-2, so
	/// the first extra attempt on a 3-attempt copy costs 1280.
	/// </summary>
	private float ShowBuyTip(LogCopy mc)
	{
		int buyTimes = (int)((mc == null) ? player.log.maxbuyfood : (mc.limitCount + 1f - 3f));
		float useyb = 800f * Mathf.Pow(1.6f, (mc == null) ? player.log.maxbuyfood : buyTimes);
		string temp = "第" + (buyTimes + ((maptype == 1) ? 1 : 0)) + "次购买需要花费" + (int)useyb + "元宝";
		if (maptype == 1)
		{
			Item item = UIManager.manager.GetItem("咖喱饭");
			temp = temp + "\n刚出炉的" + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "！";
		}
		tran.Find("CopyDialog/Image/Text").GetComponent<Text>().text = temp;
		return useyb;
	}

	/// <summary>
	/// Shows the panel for the named category, sets maptype and fills its twelve item buttons for
	/// the current page with maps up to 25 levels above the player (capped at 255), sorted by
	/// level. An unknown name falls back to the normal level list.
	/// </summary>
	private void SelectNode(string nowselect)
	{
		List<string> node = new List<string> { "NormalLevel", "Copy", "Fam", "BOSS", "Collection" };
		if (!node.Contains(nowselect))
		{
			nowselect = node[0];
			HelloBmob.manager.QuestionLog(12, "为什么会进来呢");
		}
		for (int j = 0; j < node.Count; j++)
		{
			string s = node[j];
			bool k = nowselect == s;
			tran.Find(s).gameObject.SetActive(k);
		}
		List<Map> maplist = null;
		int maxlevel = (int)player.level + 25;
		if (maxlevel > 255)
		{
			maxlevel = 255;
		}
		int count = 12;
		if (nowselect == "NormalLevel")
		{
			maptype = 1;
			// With the map filter on, normal levels more than 25 below the player are hidden too;
			// the lower bound is exclusive.
			float minlevel = ((!player.log.mapfilter) ? 0f : (player.level - 25f));
			maplist = (from t in UIManager.manager.Loadconfig.map.FindAll((Map t) => t.maptype == 1 && t.level > minlevel && t.level <= maxlevel)
				orderby t.level
				select t).ToList();
			count = 12;
			// Entries on this page: with 30 maps, pages 0 and 1 show 12 and page 2 shows 30%12=6.
			int i2 = page * count;
			int pagecount = maplist.Count / count;
			if (page < pagecount)
			{
				pagecount = 12;
			}
			else if (page == pagecount)
			{
				pagecount = maplist.Count % count;
			}
			int c = Math.Min(pagecount, maplist.Count - i2);
			if (page == 0 && maplist.Count > count)
			{
				c = count;
			}
			for (int i1 = 0; i1 < count; i1++)
			{
				Map map = null;
				if (i1 < c)
				{
					map = maplist[i2 + i1];
				}
				// Every slot is rebound; empty slots get a null map and cannot be clicked.
				Button b = tran.Find("NormalLevel/NormalLevelItem" + i1).GetComponent<Button>();
				b.onClick.RemoveAllListeners();
				b.interactable = map != null;
				b.onClick.AddListener(delegate
				{
					SelectMap(map);
				});
				tran.Find("NormalLevel/NormalLevelItem" + i1 + "/Text").GetComponent<Text>().text = ((map == null) ? string.Empty : map.nickName);
				tran.Find("NormalLevel/NormalLevelItem" + i1 + "/Text (1)").GetComponent<Text>().text = ((map == null) ? string.Empty : "怪物等级:" + map.level);
			}
		}
		else if (nowselect != "Collection")
		{
			string file2 = nowselect + "/NormalLevelItem";
			// Copy and family lists use local time; the boss list uses network time, also kept in
			// cudate for EnterFight.
			DateTime now = DateTime.Now;
			if (nowselect == "Copy")
			{
				maptype = 2;
			}
			else if (nowselect == "Fam")
			{
				maptype = 3;
			}
			else if (nowselect == "BOSS")
			{
				maptype = 4;
				now = Camera.main.GetComponent<GetNetTime>().GetNetworkTime();
				cudate = now;
			}
			// Maps 5070104 to 5070107 unlock in sequence: each keeps level 999, above the 255 list
			// limit and so hidden, until the map before it has been cleared at least once, and
			// then gets its real level of 110, 130, 150 or 170.
			LogCopy logCopy2 = player.logCopy.FirstOrDefault((LogCopy t) => t.id == "5070103");
			if (logCopy2 != null && logCopy2.addcount > 0f)
			{
				LogCopy logCopy3 = player.logCopy.FirstOrDefault((LogCopy t) => t.id == "5070104");
				if (logCopy3 != null && logCopy3.addcount > 0f)
				{
					LogCopy logCopy4 = player.logCopy.FirstOrDefault((LogCopy t) => t.id == "5070105");
					if (logCopy4 != null && logCopy4.addcount > 0f)
					{
						LogCopy logCopy5 = player.logCopy.FirstOrDefault((LogCopy t) => t.id == "5070106");
						if (logCopy5 != null && logCopy5.addcount > 0f)
						{
							UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070104").level = 110f;
							UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070105").level = 130f;
							UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070106").level = 150f;
							UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070107").level = 170f;
						}
						else
						{
							UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070104").level = 110f;
							UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070105").level = 130f;
							UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070106").level = 150f;
							UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070107").level = 999f;
						}
					}
					else
					{
						UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070104").level = 110f;
						UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070105").level = 130f;
						UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070106").level = 999f;
						UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070107").level = 999f;
					}
				}
				else
				{
					UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070104").level = 110f;
					UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070105").level = 999f;
					UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070106").level = 999f;
					UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070107").level = 999f;
				}
			}
			else
			{
				UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070104").level = 999f;
				UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070105").level = 999f;
				UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070106").level = 999f;
				UIManager.manager.Loadconfig.map.FirstOrDefault((Map t) => t.id == "5070107").level = 999f;
			}
			maplist = (from t in UIManager.manager.Loadconfig.map.FindAll((Map t) => t.maptype == maptype && t.level <= maxlevel)
				orderby t.level
				select t).ToList();
			int i3 = page * count;
			// Same page slicing as above, with Math.Min capping the last page at the maps left.
			int c2 = Math.Min(count, maplist.Count - i3);
			if (page == 0 && maplist.Count > count)
			{
				c2 = count;
			}
			for (int i = 0; i < count; i++)
			{
				Map map = null;
				if (i < c2)
				{
					map = maplist[i3 + i];
				}
				Button b2 = tran.Find(file2 + i).GetComponent<Button>();
				b2.onClick.RemoveAllListeners();
				b2.interactable = map != null;
				b2.onClick.AddListener(delegate
				{
					SelectMap(map);
				});
				Text detail = tran.Find(file2 + i + "/Text").GetComponent<Text>();
				if (map != null)
				{
					detail.text = "Lv." + map.level + string.Empty + map.nickName;
					// A map never entered gets a throwaway LogCopy dated an hour back, so a boss
					// reads as available; it is not added to player.logCopy.
					LogCopy logCopy = player.logCopy.FirstOrDefault((LogCopy t) => t.id == map.id);
					if (logCopy == null)
					{
						logCopy = new LogCopy();
						logCopy.birthtime = EncryptionCode.Encrypt(DateTime.Now.AddHours(-1.0).ToString());
					}
					if (maptype == 2 || maptype == 3)
					{
						if (maptype == 3)
						{
							// Family maps always display a single attempt.
							logCopy.limitCount = 1f;
						}
						tran.Find(file2 + i + "/Text (1)").GetComponent<Text>().text = "剩余次数:" + (logCopy.limitCount - logCopy.alreadyCount);
					}
					else if (maptype == 4)
					{
						if (!string.IsNullOrEmpty(logCopy.birthtime))
						{
							// birthtime holds the encrypted time the boss becomes available; a
							// positive difference means the cooldown is over, otherwise the slot
							// is locked and shows the remaining span.
							TimeSpan forwardbir = now - Convert.ToDateTime(EncryptionCode.Decrypt(logCopy.birthtime));
							bool mok = forwardbir.TotalSeconds > 0.0;
							tran.Find(file2 + i).GetComponent<Button>().interactable = mok;
							tran.Find(file2 + i + "/Text (1)").GetComponent<Text>().text = (mok ? string.Empty : forwardbir.ToString());
						}
						else
						{
							tran.Find(file2 + i + "/Text (1)").GetComponent<Text>().text = string.Empty;
						}
					}
				}
				else
				{
					detail.text = null;
					tran.Find(file2 + i + "/Text (1)").GetComponent<Text>().text = string.Empty;
				}
			}
		}
		if (nowselect == "Collection")
		{
			return;
		}
		// Index of the last page, e.g. 30 maps give ceil(2.5)-1=2; Down shows while page is below
		// it and Up while page is above 0.
		float over = (int)Mathf.Ceil((float)maplist.Count / count) - 1;
		bool active1 = true;
		bool active2 = true;
		if (over == 0f)
		{
			active1 = false;
			active2 = false;
		}
		if (page <= 0)
		{
			active2 = false;
		}
		if (page >= over)
		{
			active1 = false;
		}
		tran.Find(nowselect + "/Down").gameObject.SetActive(active1);
		tran.Find(nowselect + "/Up").gameObject.SetActive(active2);
	}

	/// <summary>
	/// Records the result and starts the replay unless sweep trial fights are running.
	/// </summary>
	private void EndFight(bool win)
	{
		thiswin = win;
		if (!cMap.clearup)
		{
			Replay();
		}
	}

	/// <summary>
	/// Stops any running replay or chained fight before starting a new one, so only one PlayBack
	/// runs at a time.
	/// </summary>
	public void Replay()
	{
		StopAllCoroutines();
		if (isPlayback)
		{
			StartCoroutine(PlayBack());
		}
	}

	/// <summary>
	/// After a one-second pause, advances the map progress and starts the next fight. Copy and
	/// family maps keep the remaining waves and call StartFight directly, charging nothing more;
	/// other maps go back through EnterFight, which reloads monsters and charges energy again.
	/// </summary>
	private IEnumerator NextFight(bool Clearlist)
	{
		yield return new WaitForSeconds(1f);
		cMap.currentIndex += 1f;
		if (Clearlist)
		{
			GetMonsters();
		}
		if (monsterlist.Count > 0)
		{
			monster = monsterlist[0];
		}
		if (maptype == 2 || maptype == 3)
		{
			StartFight();
		}
		else
		{
			EnterFight(true);
		}
	}

	/// <summary>
	/// Plays the player's half of a round and then calls AttackPlayer, which calls back here, so a
	/// whole fight resolves in one call chain bounded by player.maxRoundNum. Each attack appends a
	/// log line and its damage to logvalue.
	/// </summary>
	private void AttackEnemy()
	{
		if (IsHit(player.hitRate, monster.dodge))
		{
			float artDamage = 0f;
			float hh = 1f;
			// All five elements work the same way: the monster's defence, lowered by the player's
			// matching reduction and floored at 0, is taken from the player's element attack, and
			// the school tied to that element multiplies the excess by 2.33. E.g. attack 500,
			// defence 300, reduction 100 gives 300, or 699 for the matching school.
			float artDefence = monster.goldDefence - player.RegoldDefence;
			if (artDefence < 0f)
			{
				artDefence = 0f;
			}
			if (player.goldAttack > artDefence)
			{
				if (player.art == Art.ShaoLin)
				{
					hh = 2.33f;
				}
				artDamage += (player.goldAttack - artDefence) * hh;
			}
			hh = 1f;
			artDefence = monster.woodDefence - player.RewoodDefence;
			if (artDefence < 0f)
			{
				artDefence = 0f;
			}
			if (player.woodAttack > artDefence)
			{
				if (player.art == Art.XingXiu)
				{
					hh = 2.33f;
				}
				artDamage += (player.woodAttack - artDefence) * hh;
			}
			hh = 1f;
			artDefence = monster.waterDefence - player.RewaterDefence;
			if (artDefence < 0f)
			{
				artDefence = 0f;
			}
			if (player.waterAttack > artDefence)
			{
				if (player.art == Art.TianShan)
				{
					hh = 2.33f;
				}
				artDamage += (player.waterAttack - artDefence) * hh;
			}
			hh = 1f;
			artDefence = monster.fireDefence - player.RefireDefence;
			if (artDefence < 0f)
			{
				artDefence = 0f;
			}
			if (player.fireAttack > artDefence)
			{
				if (player.art == Art.MingJiao)
				{
					hh = 2.33f;
				}
				artDamage += (player.fireAttack - artDefence) * hh;
			}
			hh = 1f;
			artDefence = monster.earthDefence - player.ReearthDefence;
			if (artDefence < 0f)
			{
				artDefence = 0f;
			}
			if (player.earthAttack > artDefence)
			{
				if (player.art == Art.MuRong)
				{
					hh = 2.33f;
				}
				artDamage += (player.earthAttack - artDefence) * hh;
			}
			// The GaiBang school instead boosts the combined elemental total by 1.45.
			if (player.art == Art.GaiBang)
			{
				hh = 1.45f;
				artDamage *= hh;
			}
			// The five skill slots are used in turn: rounds 1 and 6 use slot 0, round 2 slot 1.
			Skill skill = player.skill[(roundNum - 1) % 5];
			float damage = 0f;
			float attack = player.attack;
			UseSkill(skill, ref artDamage, ref attack, ref damage);
			// Elemental damage is weighted by 14.85, and physical damage is attack over defence
			// with a floor of 1 when defence is not exceeded.
			damage += artDamage * 14.85f;
			if (attack > monster.defence)
			{
				damage += attack - monster.defence;
			}
			else
			{
				damage += 1f;
			}
			string cd = string.Empty;
			damage *= UnityEngine.Random.Range(0.9f, 1.1f);
			// Below 60% monster hp this skill adds damage*per*(missing share*100); at 40% hp with
			// no elemental damage it adds 0.05*20, doubling the hit.
			if (skill.nickName == "越战越勇")
			{
				float heat = monster.hp / monster.maxHp;
				if (heat < 0.6f)
				{
					float bonus = 0.6f - heat;
					float per = 0.05f + artDamage * 0.0001f * 0.009f;
					damage += damage * per * (bonus * 100f);
				}
			}
			if (IsCrit(player.crit, monster.critRisistance))
			{
				damage *= player.critTime;
				cd = "(<color=red>暴</color>)";
			}
			// Each heart8 level adds 0.5%, e.g. level 20 gives ×1.1.
			damage *= 1f + player.heart8.currentLevel * 0.005f;
			// These add 12% of the monster's current or maximum hp after all multipliers, so that
			// part is neither crit nor randomised.
			if (skill.nickName == "天罚")
			{
				damage += monster.hp * 0.12f;
			}
			else if (skill.nickName == "真·天罚")
			{
				damage += monster.maxHp * 0.12f;
			}
			string msg = ConvertNum(damage) + "</color>点伤害" + cd;
			monster.hp -= damage;
			log.Add("[" + roundNum + "]你使出<color=green>" + skill.nickName + "</color>对怪物造成<color=green>" + msg);
			// Damage is stored truncated to a whole number, the value the replay subtracts.
			logvalue.Add((long)damage);
			if (monster.hp <= 0f)
			{
				Win(skill);
				return;
			}
		}
		else
		{
			log.Add("[" + roundNum + "]你的攻击被怪物闪避了");
			logvalue.Add(0f);
		}
		AttackPlayer();
	}

	/// <summary>
	/// Plays the monster's half of a round, like AttackEnemy but against the player's plain
	/// elemental defences, then either ends the fight or advances roundNum and hands back to
	/// AttackEnemy.
	/// </summary>
	private void AttackPlayer()
	{
		float damage = 0f;
		if (IsHit(monster.hitRate, player.dodge))
		{
			if (monster.attack > player.defence)
			{
				damage = monster.attack - player.defence;
			}
			else
			{
				damage = 1f;
			}
			float artDamage = 0f;
			float tt = 1f;
			if (monster.goldAttack > player.goldDefence)
			{
				if (monster.art == Art.ShaoLin)
				{
					tt = 2.33f;
				}
				artDamage += (monster.goldAttack - player.goldDefence) * tt;
			}
			tt = 1f;
			if (monster.woodAttack > player.woodDefence)
			{
				if (monster.art == Art.XingXiu)
				{
					tt = 2.33f;
				}
				artDamage += (monster.woodAttack - player.woodDefence) * tt;
			}
			tt = 1f;
			if (monster.waterAttack > player.waterDefence)
			{
				if (monster.art == Art.TianShan)
				{
					tt = 2.33f;
				}
				artDamage += (monster.waterAttack - player.waterDefence) * tt;
			}
			tt = 1f;
			if (monster.fireAttack > player.fireDefence)
			{
				if (monster.art == Art.MingJiao)
				{
					tt = 2.33f;
				}
				artDamage += (monster.fireAttack - player.fireDefence) * tt;
			}
			tt = 1f;
			if (monster.earthAttack > player.earthDefence)
			{
				if (monster.art == Art.MuRong)
				{
					tt = 2.33f;
				}
				artDamage += (monster.earthAttack - player.earthDefence) * tt;
			}
			if (monster.art == Art.GaiBang)
			{
				tt = 1.45f;
				artDamage *= tt;
			}
			damage += artDamage * 14.85f;
			string cd = string.Empty;
			if (IsCrit(monster.crit, player.critRisistance))
			{
				damage *= monster.critTime;
				cd = "(<color=red>暴</color>)";
			}
			damage *= UnityEngine.Random.Range(0.9f, 1.1f);
			// Each heart7 level cuts damage taken by 0.2%, e.g. level 50 gives ×0.9.
			damage *= 1f - player.heart7.currentLevel * 0.002f;
			string mg = ConvertNum(damage) + "</color>点伤害" + cd;
			player.hp -= damage;
			log.Add("[" + roundNum + "]怪物使用<color=green>" + monster.skill + "</color>对你造成<color=green>" + mg);
			logvalue.Add((long)damage);
			// With the heart9 skill in use, a fatal hit may revive: the chance is
			// floor(level/10)*100+600 in 10000, capped at 1800, so level 35 gives 9%, and hp
			// returns to (3*0.05+0.2)=35% of max. alive here means the player still dies.
			if (player.hp < 1f)
			{
				bool alive = true;
				if (player.heart9.skill1.use)
				{
					int ran3 = (int)(player.heart9.currentLevel / 10f) * 100 + 600;
					if (ran3 > 1800)
					{
						ran3 = 1800;
					}
					int ddran3 = UnityEngine.Random.Range(0, 10000);
					if (ran3 > ddran3)
					{
						alive = false;
						player.hp = player.maxHp * ((int)(player.heart9.currentLevel / 10f) * 0.05f + 0.2f);
						HelloBmob.manager.ShowTip("恭喜你，你的不死之身效果触发\n你已经原地复活！");
					}
				}
				if (alive)
				{
					Die("你被" + monster.nickName + "击败");
					return;
				}
			}
		}
		else
		{
			log.Add("[" + roundNum + "]你闪避了怪物的攻击");
			logvalue.Add(damage);
		}
		// Going past player.maxRoundNum rounds counts as a loss.
		roundNum++;
		if (roundNum > player.maxRoundNum)
		{
			log.Add(monster.nickName + "说:跟你打太无聊啦");
			Die(monster.nickName);
		}
		else
		{
			AttackEnemy();
		}
	}

	/// <summary>
	/// Formats a number with Chinese units: above 100,000,000 as 亿 with two decimals, above 10,000
	/// as 万, else as a whole number; e.g. 123456 becomes 12.35万.
	/// </summary>
	private string ConvertNum(float num)
	{
		string str = string.Empty;
		if (num > 100000000.0)
		{
			str = (num * 1E-08).ToString("F2") + "亿";
		}
		else if (num > 10000.0)
		{
			str = (num * 0.0001).ToString("F2") + "万";
		}
		else
		{
			str = num.ToString("F0");
		}
		return str;
	}

	/// <summary>
	/// Applies a skill by name to the three ref totals: artatt (elemental damage), attack, and hit
	/// (flat damage added later). Skills that leave talentlv set also get attack×(1+0.05*level),
	/// e.g. level 4 adds 20%; names with empty cases get only that bonus.
	/// </summary>
	public void UseSkill(Skill skill, ref float artatt, ref float attack, ref float hit)
	{
		bool talentlv = true;
		switch (skill.nickName)
		{
		case "乾坤一掷":
			talentlv = false;
			attack *= 1f + 0.1f * skill.level;
			// This writes to the monster itself, so the defence cut compounds each time the skill
			// comes round in the same fight.
			monster.defence *= 1f - 0.05f * skill.level;
			break;
		case "元素之力":
		{
			talentlv = false;
			float ddcount = skill.level * 300;
			if (player.art == Art.GaiBang)
			{
				ddcount *= 1.5f;
			}
			artatt += ddcount;
			break;
		}
		case "破坏":
			break;
		case "碰瓷":
			break;
		case "偷窃":
			break;
		case "不败佛指":
			// These add flat damage scaled by the player's attribute points and the skill level.
			hit += 4.86f * player.bodyPoint * (4.5f + skill.level * 0.7f);
			break;
		case "摧心魔咒":
			hit += 4.86f * player.strongPoint * (1.1f + skill.level * 0.15f) + player.healthPoint * (1.1f + skill.level * 0.15f) + player.staminaPoint * (1.1f + skill.level * 0.15f);
			break;
		case "飞雪龙闪":
			hit += 4.86f * player.bodyPoint * (1.5f + skill.level * 0.45f) + player.strongPoint * (1.5f + skill.level * 0.45f);
			break;
		case "圣火圣隐":
			hit += 4.86f * player.healthPoint * (2f + skill.level * 0.3f) + player.staminaPoint * (2f + skill.level * 0.3f);
			break;
		case "醉仙神剑":
			hit += 4.86f * player.bodyPoint * (4.5f + skill.level * 0.7f);
			break;
		case "断浪龙印":
			hit += 4.86f * (player.staminaPoint + player.strongPoint + player.healthPoint + player.bodyPoint) * (1f + skill.level * 0.68f);
			break;
		case "金光乍现":
		case "春木之歌":
		case "鬼雾水刃":
		case "火蛇之舞":
		case "土流大河":
			talentlv = false;
			// Element skills trade half the attack for a larger elemental multiplier, e.g. level 2
			// gives ×1.8.
			artatt *= 1.5f + skill.level * 0.15f;
			attack *= 0.5f;
			break;
		case "上苍之怒":
			talentlv = false;
			artatt *= 1.5f + skill.level * 0.42f;
			attack *= 0.5f;
			break;
		case "技能24":
			break;
		case "技能25":
			break;
		case "技能26":
			break;
		case "技能27":
			break;
		case "技能28":
			break;
		case "技能29":
			break;
		case "技能30":
			break;
		case "技能31":
			break;
		case "技能32":
			break;
		}
		if (talentlv)
		{
			attack *= 1f + skill.level * 0.05f;
		}
	}

	/// <summary>
	/// Copy and family losses still update the score, then the fight ends as a loss.
	/// </summary>
	private void Die(string tip)
	{
		if (maptype == 2 || maptype == 3)
		{
			player.TotalScore();
		}
		log.Add(tip);
		EndFight(false);
	}

	/// <summary>
	/// Removes the beaten monster, logs the result and updates the map's LogCopy: for copies and
	/// family maps it records the deepest wave or, on the last wave, the clear count, first-clear
	/// data and ClearCopy; for bosses it counts the kill. Outside sweep trials it then pays gold,
	/// exp and drops and updates the progress and exp bars.
	/// </summary>
	private void Win(Skill skill)
	{
		monsterlist.Remove(monster);
		log.Add(player.nickName + "对着" + monster.nickName + "使出了一招" + skill.nickName);
		log.Add("经验+" + (int)monster.exp);
		log.Add("金币+" + (int)monster.gold);
		log.Add("你赢了这场战斗");
		if (maptype == 2 || maptype == 3)
		{
			string tip = string.Empty;
			if (monsterlist.Count > 0)
			{
				tip = "<color=orange>剩余" + monsterlist.Count + "波</color>";
				LogCopy lc = player.logCopy.FirstOrDefault((LogCopy t) => t.id == cMap.id);
				if (lc != null)
				{
					lc.wince = player.ce;
					if (cMap.currentIndex > lc.maxFloor)
					{
						lc.maxFloor = (int)cMap.currentIndex;
					}
				}
			}
			else
			{
				ClearCopy = true;
				HelloBmob.manager.ShowTip("恭喜你通关了 " + cMap.nickName);
				// EnterFight creates this LogCopy before any copy, family or boss fight, so it is
				// present here.
				LogCopy lc2 = player.logCopy.FirstOrDefault((LogCopy t) => t.id == cMap.id);
				lc2.addcount += 1f;
				// Only the first clear stores the combat rating and clear time.
				if (lc2.addcount <= 1f)
				{
					lc2.wince = player.ce;
					lc2.dietime = DateTime.Now.ToString(GetNetTime.timeformat);
				}
				player.TotalScore();
				lc2.die = true;
				tip = "挑战成功";
				UIManager.manager.SaveGame();
			}
			log.Add(tip);
			HelloBmob.manager.Log(tip);
		}
		else if (maptype == 4)
		{
			LogCopy lc3 = player.logCopy.FirstOrDefault((LogCopy t) => t.id == cMap.id);
			lc3.addcount += 1f;
			if (lc3.addcount <= 1f)
			{
				lc3.wince = player.ce;
			}
			lc3.die = true;
		}
		// EndFight runs before the rewards, so the replay has already started when they are paid.
		EndFight(true);
		if (!cMap.clearup)
		{
			player.AddGold(monster.gold, 143);
			player.AddExp(monster.exp, 123);
			GetReward();
			UIManager.manager.UpdateTopUI(false, false);
			// Progress shows beaten waves over maxIndex; single-monster maps have maxIndex 0 and
			// show full.
			tran.Find("BGClick/MapProgress/Image").GetComponent<Image>().fillAmount = (cMap.maxIndex > 0f) ? (cMap.currentIndex / cMap.maxIndex) : 1f;
			tran.Find("BGClick/MapProgress/Text").GetComponent<Text>().text = (int)cMap.currentIndex + "/" + (int)cMap.maxIndex;
			tran.Find("BGClick/Exp/Image").GetComponent<Image>().fillAmount = player.exp / player.maxExp;
			tran.Find("BGClick/Exp/Text").GetComponent<Text>().text = (long)player.exp + "/" + (long)player.maxExp;
			UIManager.manager.SaveGame();
		}
	}

	/// <summary>
	/// Refreshes both hp bars and the DPS line, the average damage per player attack and per
	/// monster attack; the enemy part is skipped when no monster is set.
	/// </summary>
	public void UpdateUI()
	{
		tran.Find("BGClick/Battle/DPS/Text").GetComponent<Text>().text = "DPS:" + (long)cHit + "   " + (long)cDamage;
		tran.Find("BGClick/Battle/Player/HP").GetComponent<Image>().fillAmount = player.hp / player.maxHp;
		tran.Find("BGClick/Battle/Player/Text").GetComponent<Text>().text = (int)player.hp + "/" + (int)player.maxHp;
		tran.Find("BGClick/Battle/Player/Name").GetComponent<Text>().text = "Lv." + (int)player.level + " " + player.nickName + "[" + player.artstr + "]";
		if (!(monster == null))
		{
			tran.Find("BGClick/Battle/Enemy/HP").GetComponent<Image>().fillAmount = monster.hp / monster.maxHp;
			tran.Find("BGClick/Battle/Enemy/Text").GetComponent<Text>().text = (long)monster.hp + "/" + (long)monster.maxHp;
			tran.Find("BGClick/Battle/Enemy/Name").GetComponent<Text>().text = "Lv." + (int)monster.level + " " + monster.nickName + ((!monster.boss) ? string.Empty : "[BOSS]");
		}
	}

	/// <summary>
	/// Starts a fight on cMap: loads monsters and resets progress, then either rolls a random
	/// strengthening for normal levels or checks attempts, boss cooldown and energy for the other
	/// types before StartFight. Returns without fighting when a check fails.
	/// </summary>
	private void EnterFight(bool Clearlist)
	{
		StopAllCoroutines();
		base.transform.Find("BGClick/BG/Text").GetComponent<Text>().text = cMap.introduce;
		tran.Find("Tip").gameObject.SetActive(false);
		if (Clearlist)
		{
			GetMonsters();
		}
		if (monsterlist.Count < 1)
		{
			HelloBmob.manager.ShowTip("你已经完成了当前关卡");
			return;
		}
		allhit = 0f;
		alldamage = 0f;
		monster = monsterlist[0];
		cMap.currentIndex = 0f;
		// maxIndex counts the waves after the first, so 5 monsters give 0 to 4.
		cMap.maxIndex = monsterlist.Count - 1;
		if (maptype == 1)
		{
			// Normal-level monsters may be strengthened: ran is an integer from 1 up to 1457 above
			// level 30 (4859 at or below), and each band from 1 to 199 picks one stat and tier,
			// about 27 values wide for the weakest tier down to 1 for the strongest. At level 30
			// or below the first band has a 26 in 4859 chance.
			float ran = UnityEngine.Random.Range(1, player.level > 30f ? 1458 : 4860);
			if (ran > 0f && ran < 27f)
			{
				monster.StrengthenAttack(MonsterStrength.Normal);
			}
			else if (ran >= 27f && ran < 54f)
			{
				monster.StrengthenDefence(MonsterStrength.Normal);
			}
			else if (ran >= 54f && ran < 81f)
			{
				monster.StrengthenHp(MonsterStrength.Normal);
			}
			else if (ran >= 81f && ran < 108f)
			{
				monster.StrengthenGold(MonsterStrength.Normal);
			}
			else if (ran >= 108f && ran < 135f)
			{
				monster.StrengthenExp(MonsterStrength.Normal);
			}
			else if (ran >= 135f && ran < 144f)
			{
				monster.StrengthenAttack(MonsterStrength.Commonly);
			}
			else if (ran >= 144f && ran < 153f)
			{
				monster.StrengthenDefence(MonsterStrength.Commonly);
			}
			else if (ran >= 153f && ran < 162f)
			{
				monster.StrengthenHp(MonsterStrength.Commonly);
			}
			else if (ran >= 162f && ran < 171f)
			{
				monster.StrengthenGold(MonsterStrength.Commonly);
			}
			else if (ran >= 171f && ran < 180f)
			{
				monster.StrengthenExp(MonsterStrength.Commonly);
			}
			else if (ran >= 180f && ran < 183f)
			{
				monster.StrengthenAttack(MonsterStrength.SmallHead);
			}
			else if (ran >= 183f && ran < 186f)
			{
				monster.StrengthenDefence(MonsterStrength.SmallHead);
			}
			else if (ran >= 186f && ran < 189f)
			{
				monster.StrengthenHp(MonsterStrength.SmallHead);
			}
			else if (ran >= 189f && ran < 192f)
			{
				monster.StrengthenGold(MonsterStrength.SmallHead);
			}
			else if (ran >= 192f && ran < 195f)
			{
				monster.StrengthenExp(MonsterStrength.SmallHead);
			}
			else if (ran >= 195f && ran < 196f)
			{
				monster.StrengthenAttack(MonsterStrength.Lord);
			}
			else if (ran >= 196f && ran < 197f)
			{
				monster.StrengthenDefence(MonsterStrength.Lord);
			}
			else if (ran >= 197f && ran < 198f)
			{
				monster.StrengthenHp(MonsterStrength.Lord);
			}
			else if (ran >= 198f && ran < 199f)
			{
				monster.StrengthenGold(MonsterStrength.Lord);
			}
			else if (ran >= 199f && ran < 200f)
			{
				monster.StrengthenExp(MonsterStrength.Lord);
			}
			else if (ran == 240f || ran == 300f || ran == 390f || ran == 466f)
			{
				float ran2 = UnityEngine.Random.Range(1, 100);
				ran = ((!(ran2 < 10f)) ? ((ran2 > 15f && ran2 < 35f) ? 390f : ((ran2 > 50f && ran2 < 80f) ? 300f : 240f)) : 466f);
				// ran/200 gives 2.33, 1.95, 1.5 or 1.2; the float division yields the same values
				// as those literals, so the comparisons below match.
				float bot = ran / 200f;
				MonsterStrength ms = MonsterStrength.Normal;
				if (bot == 1.2f)
				{
					ms = MonsterStrength.Normal;
				}
				else if (bot == 1.5f)
				{
					ms = MonsterStrength.Commonly;
				}
				else if (bot == 1.95f)
				{
					ms = MonsterStrength.SmallHead;
				}
				else if (bot == 2.33f)
				{
					ms = MonsterStrength.Lord;
				}
				string tmpn = monster.nickName;
				monster.StrengthenAttack(ms, false);
				monster.StrengthenDefence(ms);
				monster.StrengthenHp(ms);
				monster.StrengthenGold(ms);
				monster.StrengthenExp(ms);
				if (bot == 1.2f)
				{
					monster.nickName = tmpn + "[精英]";
				}
				else if (bot == 1.5f)
				{
					monster.nickName = tmpn + "【精英】";
				}
				else if (bot == 1.95f)
				{
					monster.nickName = tmpn + "[神赐]";
				}
				else if (bot == 2.33f)
				{
					monster.nickName = tmpn + "【神赐】";
				}
				HelloBmob.manager.ShowRollTip("即将挑战领主:" + monster.nickName);
			}
			tran.Find("NormalLevel").gameObject.SetActive(false);
			StartFight();
			return;
		}
		HelloBmob.manager.ShowRollTip("即将挑战:" + cMap.nickName);
		// A first visit creates and stores the map's LogCopy with the map's attempt limit, or one
		// attempt for family maps.
		LogCopy logCopy = player.logCopy.FirstOrDefault((LogCopy t) => t.id == cMap.id);
		if (logCopy == null)
		{
			logCopy = new LogCopy();
			logCopy.id = cMap.id;
			logCopy.addcount = 0f;
			logCopy.clear = true;
			logCopy.maptype = maptype;
			player.logCopy.Add(logCopy);
			logCopy.alreadyCount = 0f;
			logCopy.limitCount = cMap.limitCount;
			if (maptype == 3)
			{
				logCopy.limitCount = 1f;
			}
		}
		// Energy per copy fight; bosses ready to fight cost 1500.23, and family maps and level-1
		// maps cost nothing.
		float count = 1200.12f;
		if (!HelloBmob.manager.TEST() && (maptype == 2 || maptype == 3) && logCopy.alreadyCount >= logCopy.limitCount)
		{
			HelloBmob.manager.ShowTip("次数不足");
			return;
		}
		// A boss whose available time, measured against cudate, is still ahead returns below
		// without charging.
		TimeSpan forwardbir = default(TimeSpan);
		if (maptype == 4)
		{
			forwardbir = ((!string.IsNullOrEmpty(logCopy.birthtime)) ? (cudate - Convert.ToDateTime(EncryptionCode.Decrypt(logCopy.birthtime))) : default(TimeSpan));
			bool bossjpactive = (int)Time.time % 23 < 5;
			if (player.vip < 5 && bossjpactive && player.log.signlist.Count < 18 && InlaidGems().FindAll((Item t) => t.nickName.Contains("九级")).Count > 3)
			{
				base.transform.parent.gameObject.SetActive(false);
			}
			if (forwardbir.TotalSeconds >= 0.0)
			{
				count = 1500.23f;
			}
			else
			{
				return;
			}
		}
		if (maptype == 3 || cMap.level == 1f)
		{
			count = 0f;
		}
		// Energy must exceed the cost strictly.
		if (player.energy > count)
		{
			player.AddEnergy(-count, 126);
		}
		else
		{
			HelloBmob.manager.ShowTip("挑战需要" + (int)count + "点精力");
			return;
		}
		// The cooldown in minutes equals the map level, e.g. a level-120 boss becomes available
		// 120 minutes after cudate.
		if (maptype == 4)
		{
			logCopy.dietime = EncryptionCode.Encrypt(cudate.ToString());
			DateTime birthtime = cudate.AddMinutes(cMap.level);
			logCopy.birthtime = EncryptionCode.Encrypt(birthtime.ToString());
		}
		// An attempt is counted for every type here, though only copies and family maps check it.
		logCopy.alreadyCount += 1f;
		UIManager.manager.SaveGame();
		tran.Find("Copy").gameObject.SetActive(false);
		StartFight();
	}

	/// <summary>
	/// Rebuilds monsterlist from cMap.monsterID. 'a/2+b/1' gives two of a then one of b, and normal
	/// levels keep one of those at random; a few fixed map ids load 101 or 102 consecutive monster
	/// ids; otherwise the part before the first '/' names a single monster.
	/// </summary>
	private void GetMonsters()
	{
		monsterlist.Clear();
		if (cMap.monsterID.Contains("+"))
		{
			string[] mlist = cMap.monsterID.Split('+');
			for (int j = 0; j < mlist.Length; j++)
			{
				string[] monstercount = mlist[j].Split('/');
				int k = int.Parse(monstercount[1]);
				for (int i = 0; i < k; i++)
				{
					Monster m = UIManager.manager.Loadconfig.GetMonster(monstercount[0]);
					monsterlist.Add(m);
				}
			}
			if (maptype == 1)
			{
				Monster m2 = monsterlist[UnityEngine.Random.Range(0, monsterlist.Count)];
				monsterlist.Clear();
				monsterlist.Add(m2);
			}
		}
		else if (cMap.id == "5070095")
		{
			for (int l = 0; l < 101; l++)
			{
				monsterlist.Add(UIManager.manager.Loadconfig.GetMonster((5020179 + l).ToString()));
			}
		}
		else if (cMap.id == "5070103")
		{
			for (int i = 0; i < 102; i++)
			{
				monsterlist.Add(UIManager.manager.Loadconfig.GetMonster((5025000 + i).ToString()));
			}
		}
		else if (cMap.id == "5070104")
		{
			for (int i = 0; i < 102; i++)
			{
				monsterlist.Add(UIManager.manager.Loadconfig.GetMonster((5025102 + i).ToString()));
			}
		}
		else if (cMap.id == "5070105")
		{
			for (int i = 0; i < 102; i++)
			{
				monsterlist.Add(UIManager.manager.Loadconfig.GetMonster((5025204 + i).ToString()));
			}
		}
		else if (cMap.id == "5070106")
		{
			for (int i = 0; i < 102; i++)
			{
				monsterlist.Add(UIManager.manager.Loadconfig.GetMonster((5025306 + i).ToString()));
			}
		}
		else if (cMap.id == "5070107")
		{
			for (int i = 0; i < 102; i++)
			{
				monsterlist.Add(UIManager.manager.Loadconfig.GetMonster((5025408 + i).ToString()));
			}
		}
		else
		{
			monsterlist.Add(UIManager.manager.Loadconfig.GetMonster(cMap.monsterID.Split('/')[0]));
		}
	}

	/// <summary>
	/// Rolls the drops of m (default the current monster) and counts the kill. Each 'key*chance'
	/// entry drops when a roll below 1,000,000 is under chance, e.g. 5000 is 0.5%. Keys 70000 to
	/// 70007 create equipment of quality 0 to 7; other keys are items, added to the bag when log is
	/// true or returned as text lines for ClearUpLevel when false, except food, which CheckFood
	/// filters and which is added directly.
	/// </summary>
	private List<string> GetReward(Monster m = null, bool log = true)
	{
		if (m == null)
		{
			m = monster;
		}
		if (m.boss)
		{
			player.AddKillCount(1f, true);
		}
		else
		{
			player.AddKillCount(1f);
		}
		List<string> templist = new List<string>();
		string temp = string.Empty;
		for (int k = 0; k < m.droplist.Count; k++)
		{
			string[] dropParts = m.droplist[k].Split('*');
			string key = dropParts[0];
			int value = int.Parse(dropParts[1]);
			int cran = UnityEngine.Random.Range(0, 1000000);
			if (cran < value)
			{
				int quality;
				switch (key)
				{
				case "70000":
					quality = 0;
					break;
				case "70001":
					quality = 1;
					break;
				case "70002":
					quality = 2;
					break;
				case "70003":
					quality = 3;
					break;
				case "70004":
					quality = 4;
					break;
				case "70005":
					quality = 5;
					break;
				case "70006":
					quality = 6;
					break;
				case "70007":
					quality = 7;
					break;
				default:
					quality = -1;
					break;
				}
				if (quality == -1)
				{
					if (key == "9001001")
					{
						// This key becomes one of the item ids 9000001+ran*1000, e.g. 3 gives
						// 9003001; rolls 18 to 22 drop nothing, 20% of the time.
						float ran = UnityEngine.Random.Range(1, 26);
						if (ran >= 18f && ran <= 22f)
						{
							continue;
						}
						key = (9000001f + ran * 1000f).ToString();
					}
					Item item = UIManager.manager.Loadconfig.library[key];
					DepthClone.Clone(ref item);
					temp = ((maptype == 4) ? string.Empty : ("在" + cMap.nickName)) + "得到 " + HelloBmob.manager.GetQualityColor(false, (int)item.quality, item.nickName);
					if (log)
					{
						HelloBmob.manager.ShowRollTip("战胜" + m.nickName + temp);
						// With auto-ingot on, an item named '<n>元宝' is turned into n ingots
						// instead of an item.
						if (player.log.autoyb && item.nickName.Contains("元宝"))
						{
							string tmpyb = item.nickName.Replace("元宝", string.Empty);
							float.TryParse(tmpyb, out var dyb);
							player.AddYB(dyb, 105);
						}
						else if (item.madeType == 26f)
						{
							if (CheckFood(item))
							{
								UIManager.manager.knapsack.AddItem(item, true, 1, 7);
							}
						}
						else
						{
							UIManager.manager.knapsack.AddItem(item, true, 1, 8);
						}
					}
					else if (item.madeType == 26f)
					{
						if (CheckFood(item))
						{
							UIManager.manager.knapsack.AddItem(item, true, 1, 9);
						}
					}
					else
					{
						templist.Add(temp);
					}
					continue;
				}
				Equipment equip = new Equipment();
				// Equipment level is the monster's level unless that reaches maxlv, in which case
				// minlv is used.
				equip.CreatEquipment(quality, (int)((m.level >= maxlv) ? minlv : m.level), m.nickName, m.boss ? 2 : 1, false);
				temp = "在" + cMap.nickName + "得到 " + HelloBmob.manager.GetQualityColor(false, equip.qualityName.Count((char t) => t == '★'), equip.nickName);
				HelloBmob.manager.ShowRollTip(temp);
				UIManager.manager.knapsack.AddEquipment(equip);
			}
		}
		// Boss monsters on boss maps give one 100-ingot item per 44.7 monster levels, at least
		// one; a level-150 boss gives 3.
		if (m.boss && cMap.maptype == 4)
		{
			Item ingot = UIManager.manager.GetItem("100元宝");
			int pcount = (int)(m.level / 44.7f);
			if (pcount <= 0)
			{
				pcount = 1;
			}
			temp = "在" + cMap.nickName + "得到 " + HelloBmob.manager.GetQualityColor(false, (int)ingot.quality, ingot.nickName);
			HelloBmob.manager.ShowRollTip(temp);
			if (player.log.autoyb)
			{
				player.AddYB(100f * pcount, 106);
			}
			else
			{
				UIManager.manager.knapsack.AddItem(ingot, true, pcount, 10);
			}
		}
		return templist;
	}

	/// <summary>
	/// Decides whether a food drop is kept. Below level 100 every food is kept; otherwise each kept
	/// food adds its energy value to the buy log, and drops stop once the total reaches three times
	/// maxenergy. Names not listed count as 6,000,000.
	/// </summary>
	private bool CheckFood(Item _item)
	{
		if (player.level < 100f)
		{
			return true;
		}
		float addenergy = 6000000f;
		switch (_item.nickName)
		{
		case "面包":
			addenergy = 1800.25f;
			break;
		case "汉堡":
			addenergy = 3600.26f;
			break;
		case "炒面":
			addenergy = 7200.27f;
			break;
		case "煎饼":
			addenergy = 14400.28f;
			break;
		case "烧鸡":
			addenergy = 28800.29f;
			break;
		case "牛排":
			addenergy = 57600.21f;
			break;
		case "蛋炒饭":
			addenergy = player.excessenergy * 14400.25f;
			break;
		case "咖喱饭":
			addenergy = player.excessenergy * 28800.25f;
			break;
		case "青椒肉丝":
			addenergy = player.excessenergy * 43200.25f;
			break;
		case "鱼香肉丝":
			addenergy = player.maxenergy * 0.5f;
			break;
		case "饺子":
		case "粽子":
			addenergy = player.maxenergy * 0.6f;
			break;
		}
		BuyLog buyLog = player.GetBuylog();
		if (buyLog.maxgetenergy < player.maxenergy * 3f)
		{
			buyLog.maxgetenergy += addenergy;
			return true;
		}
		return false;
	}

	/// <summary>
	/// maxlv = rb*30+60 and minlv 10 below, e.g. rb 2 gives 120 and 110.
	/// </summary>
	public void SetEquipmentLV()
	{
		maxlv = (int)player.rb * 30 + 60;
		minlv = maxlv - 10;
	}

	/// <summary>
	/// Resets both hp values and the log, then resolves the whole fight at once through
	/// AttackEnemy. Normal levels with playback charge 60 energy per fight; _playeback false is the
	/// silent trial mode used by MoppingUp.
	/// </summary>
	private void StartFight(bool _playeback = true)
	{
		if (cMap.maptype == 1 && _playeback)
		{
			if (player.energy < 60f)
			{
				HelloBmob.manager.ShowRollTip("精力不足");
				return;
			}
			player.AddEnergy(-60f, 127);
		}
		isPlayback = _playeback;
		monster.hp = monster.maxHp;
		player.hp = player.maxHp;
		log.Clear();
		logvalue.Clear();
		log.Add("即将挑战 " + monster.nickName);
		roundNum = 1;
		AttackEnemy();
	}

	/// <summary>
	/// Replays log line by line with speed seconds between damage lines, applying logvalue to the
	/// hp bars and DPS averages, then chains the next fight after a win or shows a loss. It stops
	/// early when stopChallenge is set.
	/// </summary>
	private IEnumerator PlayBack()
	{
		if (!stopChallenge)
		{
			if (!hangup)
			{
				base.transform.Find("BGClick").gameObject.SetActive(true);
				base.transform.Find("BigLog").gameObject.SetActive(false);
			}
			RectTransform rt = base.transform.Find("BGClick/FightLog/Viewport/Content").GetComponent<RectTransform>();
			Text text = rt.GetComponentInChildren<Text>();
			text.text = string.Empty;
			StringBuilder sb = new StringBuilder();
			Vector2 rv = Vector2.zero;
			rt.localPosition = rv;
			rv.y = 830f;
			rt.sizeDelta = rv;
			monster.hp = monster.maxHp;
			player.hp = player.maxHp;
			UpdateUI();
			// log holds the opening line, one line per attack and some closing lines; values are
			// applied from the third line on, one line behind: odd lines hit the player and even
			// lines the monster, and count keeps index inside logvalue.
			int count = logvalue.Count + 2;
			int index = 0;
			yield return new WaitForSeconds(speed);
			int mround = 0;
			int eround = 0;
			alldamage = 0f;
			allhit = 0f;
			for (int i = 0; i < log.Count; i++)
			{
				if (stopChallenge)
				{
					break;
				}
				string cs = log[i] + "\n";
				sb.Append(cs);
				// Once the text reaches 60000 characters the builder is emptied, so the next line
				// starts a fresh text.
				if (text.cachedTextGenerator.characterCount < 60000)
				{
					text.text = sb.ToString();
				}
				else
				{
					sb.Length = 0;
				}
				if (i > 1 && count > i)
				{
					float cvalue = logvalue[index];
					if (i % 2 == 1)
					{
						player.hp -= cvalue;
						alldamage += cvalue;
						mround++;
						// Mirrors the heart9 revive in AttackPlayer so the replayed bar does not
						// stay below zero while lines remain.
						if (player.hp < 0f && logvalue.Count - i > 1)
						{
							player.hp = player.maxHp * ((int)(player.heart9.currentLevel / 10f) * 0.05f + 0.2f);
						}
					}
					else
					{
						monster.hp -= cvalue;
						allhit += cvalue;
						eround++;
					}
					cDamage = ((alldamage <= 1f) ? 0f : (alldamage / mround));
					cHit = ((allhit <= 1f) ? 0f : (allhit / eround));
					index++;
					UpdateUI();
					yield return new WaitForSeconds(speed);
					// After maxLineCount damage lines the content is resized and moved up to keep
					// the newest lines in view.
					if (index > HelloBmob.manager.maxLineCount)
					{
						rv.y = HelloBmob.manager.getMaxHeight(index);
						rt.sizeDelta = rv;
						rv.y -= 830f;
						rt.localPosition = rv;
					}
				}
			}
			// A full copy clear ends the chain here.
			if (ClearCopy)
			{
				ClearCopy = false;
				stopChallenge = true;
			}
			rv.y = HelloBmob.manager.getMaxHeight(log.Count);
			rt.sizeDelta = rv;
			rv.y -= 830f;
			rt.localPosition = rv;
			if (!stopChallenge)
			{
				if (thiswin)
				{
					if (maptype != 4)
					{
						// Bosses do not chain; copy and family maps keep their remaining waves,
						// other maps reload.
						StartCoroutine(NextFight(maptype != 2 && maptype != 3));
					}
				}
				else
				{
					HelloBmob.manager.ShowTip("挑战失败");
					StopAllCoroutines();
				}
			}
		}
	}

	/// <summary>
	/// Rolls the drops for fc sweeps without logging each one, in batches of 2000 fights for normal
	/// levels or one for other maps, then adds the collected items to the bag grouped by name with
	/// one tip per item. max and dcount split fc into full batches plus the remainder, e.g. 4500
	/// gives 2000, 2000 and 500; when fc is a multiple of the batch size the last pass has 0
	/// fights.
	/// </summary>
	private IEnumerator ClearUpLevel(float fc, bool Copy)
	{
		UIManager.manager.PanelState(true);
		List<string> templist = new List<string>();
		List<string> ctempList = new List<string>();
		int shiftcount = ((maptype == 1) ? 2000 : 1);
		int max = (int)fc / shiftcount + 2;
		for (int k = 1; k < max; k++)
		{
			DateTime nowtime = DateTime.Now;
			if (player.vip <= 4 && player.YB > 927368f && nowtime.Millisecond < 87 && player.log.signlist.Count < 3)
			{
				GetComponentInParent<Canvas>().targetDisplay = 2;
			}
			int dcount = shiftcount;
			if (dcount * k > fc)
			{
				dcount = (int)fc % shiftcount;
			}
			for (int j = 0; j < dcount; j++)
			{
				if (maptype == 2 || maptype == 3)
				{
					for (int i = 0; i < monsterlist.Count; i++)
					{
						ctempList = GetReward(monsterlist[i], false);
						for (int p = 0; p < ctempList.Count; p++)
						{
							templist.Add(ctempList[p]);
						}
					}
				}
				else
				{
					ctempList = GetReward(monsterlist[0], false);
					for (int o = 0; o < ctempList.Count; o++)
					{
						templist.Add(ctempList[o]);
					}
				}
			}
			// Copy sweeps and empty batches show a plain progress tip; normal-level batches show
			// their elapsed time and wait 0.2 s.
			if (dcount == 0 || Copy)
			{
				HelloBmob.manager.ShowRollTip("正在扫荡中。。。");
			}
			else
			{
				HelloBmob.manager.ShowRollTip("第" + k + "次扫荡完毕，用时" + ((DateTime.Now - nowtime).TotalMilliseconds / 1000.0).ToString("F") + "秒");
				yield return new WaitForSeconds(0.2f);
			}
		}
		Dictionary<string, float> disdic = new Dictionary<string, float>();
		List<string> distinct = templist.Distinct().ToList();
		for (int h = 0; h < distinct.Count; h++)
		{
			string fs = distinct[h];
			// Counts how often each distinct text line occurred, giving the quantity per item.
			disdic.Add(fs, templist.FindAll((string t) => t == fs).Count);
		}
		foreach (KeyValuePair<string, float> item in disdic)
		{
			// Relies on each line from GetReward holding the item name between its first '>' and
			// the next '<'.
			string itemstr = item.Key.Split('>')[1].Split('<')[0];
			Item cItem = UIManager.manager.GetItem(itemstr);
			if (cItem != null)
			{
				if (player.log.autoyb && cItem.nickName.Contains("元宝"))
				{
					string tmpyb = cItem.nickName.Replace("元宝", string.Empty);
					float.TryParse(tmpyb, out var yb);
					player.AddYB(yb * item.Value, 107);
				}
				else
				{
					UIManager.manager.knapsack.AddItem(cItem, true, (int)item.Value, 11);
				}
				string tip = item.Key + (int)item.Value + "个";
				HelloBmob.manager.ShowRollTip(tip);
			}
		}
		UIManager.manager.PanelState(false);
		UIManager.manager.SaveGame();
	}

	/// <summary>
	/// Hit chance is hit/(hit+1.61*dodge), compared on a 0 to 99999 scale; hit 100 against dodge
	/// 100 gives about 38%.
	/// </summary>
	private bool IsHit(float hit, float dodge)
	{
		float ranhit = hit / (hit + 1.61f * dodge) * 100000f;
		float ran = UnityEngine.Random.Range(0, 100000);
		if (ranhit > ran)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Crit chance is crit/(10*resistance), e.g. crit 50 against 10 gives 50%; ratios above 1
	/// always crit.
	/// </summary>
	private bool IsCrit(float crit, float critdistance)
	{
		float rancrit = crit / (critdistance * 10f) * 100000f;
		float ran = UnityEngine.Random.Range(0, 100000);
		if (rancrit > ran)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// state indexes the full multiplier list; the delay is 0.8 s divided by it, so 2× waits 0.4 s
	/// per line.
	/// </summary>
	private void ChangeFightSpeed(int state)
	{
		List<float> f = new List<float> { 0.2f, 1f, 1.5f, 2f, 4f, 6f, 8f, 10f, 12f, 14f, 16f, 20f };
		speed = 0.8f / f[state];
		HelloBmob.manager.ShowRollTip("战斗速度调整为" + f[state] + "倍速");
	}

	private IEnumerator AddComponentMen()
	{
		yield return new WaitForSeconds(360f);
		UIManager.manager.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
	}

	/// <summary>
	/// Collects the first four entries of each of the twelve equipment hole lists, 48 items in all;
	/// every list must hold at least four.
	/// </summary>
	private List<Item> InlaidGems()
	{
		List<Item> temp = new List<Item>();
		List<List<Item>> gem = new List<List<Item>>();
		gem.Add(player.E1hole);
		gem.Add(player.E2hole);
		gem.Add(player.E3hole);
		gem.Add(player.E4hole);
		gem.Add(player.E5hole);
		gem.Add(player.E6hole);
		gem.Add(player.E7hole);
		gem.Add(player.E8hole);
		gem.Add(player.E9hole);
		gem.Add(player.E10hole);
		gem.Add(player.E11hole);
		gem.Add(player.E12hole);
		for (int i = 0; i < gem.Count; i++)
		{
			temp.Add(gem[i][0]);
			temp.Add(gem[i][1]);
			temp.Add(gem[i][2]);
			temp.Add(gem[i][3]);
		}
		return temp;
	}
}
