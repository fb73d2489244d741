/*
 * Runs the main game screen. On start it loads the player from encrypted PlayerPrefs or creates a
 * new one, wires the bottom tab bar and the top bar, and switches panels. Each frame it
 * regenerates energy and periodically recomputes the inventory's total value. StartBattle.player
 * is the shared state that most methods read or change, and UIManager.manager exposes this
 * instance statically. CreateGame must run before anything reads the player. Enter loads the
 * knapsack lists and registers the other panels before RegisterDownFunction selects the Role tab.
 * SaveGame writes the player, equipment and items as three separately encrypted strings, with '#'
 * after each list entry; Enter reads that same format back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, so it is null until this component has started.
	/// </summary>
	public static UIManager manager;

	/// <summary>
	/// Root for every relative tran.Find path used in this class.
	/// </summary>
	public Transform tran;

	public Knapsack knapsack;

	public Shop shop;

	private StringBuilder sb = new StringBuilder();

	public ItemState itemstate;

	public List<GameObject> selectNode = new List<GameObject>();

	/// <summary>
	/// Stays true only when CreateGame found no saved player string; it is later passed to
	/// heart1.Init.
	/// </summary>
	public static bool newgame = true;

	public LoadConfig Loadconfig;

	public Ranking ranklist;

	private GetNetTime netTime;

	/// <summary>
	/// Realtime stamp of the previous frame; a gap of 10 s or more between two frames counts as
	/// time away.
	/// </summary>
	private float cTime;

	/// <summary>
	/// Counts down 0.02 per frame and wraps back to 1 when it goes negative, so it stays within 0–1
	/// until SaveGame sets it to 10 after a cloud upload.
	/// </summary>
	private float savetimer;

	/// <summary>
	/// Realtime at which the next energy tick fires; the initial 50000 blocks ticking until
	/// CreateGame or Enter resets it to 0.
	/// </summary>
	private float nextenergy = 50000f;

	/// <summary>
	/// Counted in frames, not seconds: the inventory price is recomputed every 1200 frames.
	/// </summary>
	private float priceTimer = 1200f;

	/// <summary>
	/// 1 while the Role tab is current, 2 for any other tab; it decides whether the details view
	/// must also show and hide the Role panel.
	/// </summary>
	private int nowselectSign = 1;

	private int frameCount;

	private int energyTicks;

	private void Start()
	{
		// Fetched before CreateGame because Enter calls netTime.DecryptTimer.
		this.netTime = Camera.main.GetComponent<GetNetTime>();
		UIManager.manager = this;
		this.tran = base.transform;
		this.tran.Find("StartGame/SureNickname/RandomSelectName").gameObject.SetActive(false);
		this.CreateGame();
	}

	private void Update()
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		Player player = StartBattle.player;
		this.frameCount++;
		// At most one tick per real second: energy grows by excessenergy, the per-second rate
		// shown as "点/s", with source code 140.
		if (this.nextenergy < realtimeSinceStartup)
		{
			this.energyTicks++;
			this.nextenergy = realtimeSinceStartup + 1f;
			player.AddEnergy(player.excessenergy, 140);
		}
		// A single long frame, for example while the app was paused, grants energy for the whole
		// gap once the level is above 10; a 30 s gap at 2/s adds 60. The tip text shows the gap in
		// whole seconds.
		if (realtimeSinceStartup - this.cTime >= 10f && StartBattle.player.level > 10f)
		{
			float awayTime = realtimeSinceStartup - this.cTime;
			string text = "欢迎回来\n外出期间恢复精力" + (int)awayTime + "点";
			HelloBmob.manager.ShowTip(text, true, 0);
			HelloBmob.manager.Log(text);
			this.cTime = realtimeSinceStartup;
			player.AddEnergy(player.excessenergy * awayTime, 141);
		}
		else
		{
			// Tracking every frame here means only one long frame, not an accumulated total, can
			// trigger the bonus.
			this.cTime = realtimeSinceStartup;
		}
		this.savetimer -= 0.02f;
		if (this.savetimer < 0f)
		{
			this.savetimer = 1f;
		}
		this.priceTimer -= 1f;
		if (this.priceTimer < 0f)
		{
			this.priceTimer = 1200f;
			// Total value is the sum of YBprice × count over every bag item; for example 3 items
			// at 50 plus 1 at 200 gives 350.
			StartBattle.player.price = this.knapsack.itemList.Sum((Item t) => t.YBprice * t.count);
		}
	}

	/// <summary>
	/// With details set, builds the full two-column stat sheet and opens the BGClick overlay;
	/// otherwise it fills the compact side labels. Either way it also refreshes all twelve
	/// equipment slot labels.
	/// </summary>
	public void UpdatePlayerInformation(bool details = false)
	{
		Player player = StartBattle.player;
		string closeColor = "</color>";
		string leftText = string.Empty;
		string rightText = string.Empty;
		string nodename = string.Empty;
		// The exact levels listed here are breakthrough points and get the "(可突破)" tag. Every
		// other level takes its realm from rb, where 1–8 pick a stage and any other value falls
		// back to the first realm.
		switch ((int)player.level)
		{
		case 59:
			nodename = "[炼气](可突破)";
			break;
		case 89:
			nodename = "[筑基](可突破)";
			break;
		case 119:
			nodename = "[结丹](可突破)";
			break;
		case 149:
			nodename = "[元婴](可突破)";
			break;
		case 179:
			nodename = "[化神](可突破)";
			break;
		case 209:
			nodename = "[炼虚](可突破)";
			break;
		case 239:
			nodename = "[合体](可突破)";
			break;
		case 255:
			nodename = "[大乘](可突破)";
			break;
		default:
			switch ((int)player.rb)
			{
			case 1:
				nodename = "[筑基]";
				break;
			case 2:
				nodename = "[结丹]";
				break;
			case 3:
				nodename = "[元婴]";
				break;
			case 4:
				nodename = "[化神]";
				break;
			case 5:
				nodename = "[炼虚]";
				break;
			case 6:
				nodename = "[合体]";
				break;
			case 7:
				nodename = "[大乘]";
				break;
			case 8:
				nodename = "[渡劫]";
				break;
			default:
				nodename = "[炼气]";
				break;
			}
			break;
		}
		if (details)
		{
			// Final damage adds 0.5% per heart8 level; finalHit 0.1 with heart8 level 10 gives
			// 0.15, shown as "15.00%".
			leftText = string.Concat(new object[]
			{
				"昵称：",
				player.nickName,
				"\n等级：",
				(int)player.level,
				nodename,
				"\n战力：",
				(int)player.ce,
				"\n攻击：",
				(int)player.attack,
				"\n防御：",
				(int)player.defence,
				"\n生命：",
				(int)player.maxHp,
				"\n力量：",
				(int)player.strongPoint,
				"\n体力：",
				(int)player.healthPoint,
				"\n所有属性：",
				(int)player.allPoint,
				"(+",
				player.answerScore * 10f,
				")\n最终伤害：",
				this.ToPercent(player.finalHit + player.heart8.currentLevel * 0.005f),
				"\n暴伤：",
				this.ToPercent(player.critTime),
				"\n"
			});
			// Damage reduction adds 0.2% per heart7 level on top of reduceHit.
			rightText = string.Concat(new object[]
			{
				"ID：",
				player.id,
				"\n称号：",
				player.title,
				"\n命中：",
				(int)player.hitRate,
				"\n闪避：",
				(int)player.dodge,
				"\n暴击：",
				(int)player.crit,
				"\n暴抗：",
				(int)player.critRisistance,
				"\n身法：",
				(int)player.bodyPoint,
				"\n耐力：",
				(int)player.staminaPoint,
				"\n门派：",
				player.artstr,
				"[",
				player.artAttribute,
				"]\n减免伤害：",
				this.ToPercent(player.reduceHit + player.heart7.currentLevel * 0.002f),
				"\n吸收：",
				player.hpAbsorb,
				"\n"
			});
		}
		// These two blocks are appended in both modes, so the compact view shows only energy,
		// elemental stats, counters, gold and experience.
		leftText += "精力：" + (int)player.energy + "/" + (int)player.maxenergy + "\n金攻：<color=#f1f100ff>" + (int)player.goldAttack + closeColor + "\n木攻：<color=#00a000ff>" + (int)player.woodAttack + closeColor + "\n水攻：<color=#00c0ffff>" + (int)player.waterAttack + closeColor + "\n火攻：<color=#c40000ff>" + (int)player.fireAttack + closeColor + "\n土攻：<color=#c76114ff>" + (int)player.earthAttack + closeColor + "\n魔核：" + player.killbosscount + "\n金币：" + this.ConvertNum(player.gold) + "\n当前经验：" + this.ConvertNum(player.exp);
		rightText += "精力恢复：" + player.excessenergy.ToString("F2") + "点/s\n金防：<color=#f1f100ff>" + (int)player.goldDefence + closeColor + "\n木防：<color=#00a000ff>" + (int)player.woodDefence + closeColor + "\n水防：<color=#00c0ffff>" + (int)player.waterDefence + closeColor + "\n火防：<color=#c40000ff>" + (int)player.fireDefence + closeColor + "\n土防：<color=#c76114ff>" + (int)player.earthDefence + closeColor + "\n魂魄：" + (long)player.killcount + "\n宝石积分：" + (int)player.log.gemstoneScore + "\n升级经验：" + this.ConvertNum(player.maxExp);
		if (details)
		{
			this.UseText("Role/State/BGClick/Left", leftText);
			this.UseText("Role/State/BGClick/Right", rightText);
			this.UseText("Role/State/BGClick/ver", Application.version);
			this.tran.Find("Role/State/BGClick").gameObject.SetActive(true);
			// When the details view is opened from another tab, the Role panel is shown
			// temporarily, and the Return handler hides it again.
			if (this.nowselectSign != 1)
			{
				this.tran.Find("Role").gameObject.SetActive(true);
			}
			Button returnButton = this.tran.Find("Role/State/BGClick/Return").GetComponent<Button>();
			// Clearing first keeps repeated calls from stacking several Return handlers.
			returnButton.onClick.RemoveAllListeners();
			returnButton.onClick.AddListener(delegate()
			{
				if (this.nowselectSign != 1)
				{
					this.tran.Find("Role").gameObject.SetActive(false);
				}
				this.tran.Find("Role/State/BGClick").gameObject.SetActive(false);
			});
		}
		else
		{
			this.UseText("Role/State/NormalPlayerInfo_Left", leftText);
			this.UseText("Role/State/NormalPlayerInfo_Right", rightText);
		}
		// Covers slot indices 0–11; each call writes its own label, so the order has no effect.
		this.ShowEquipment(player, 3);
		this.ShowEquipment(player, 2);
		this.ShowEquipment(player, 0);
		this.ShowEquipment(player, 1);
		this.ShowEquipment(player, 9);
		this.ShowEquipment(player, 11);
		this.ShowEquipment(player, 6);
		this.ShowEquipment(player, 5);
		this.ShowEquipment(player, 4);
		this.ShowEquipment(player, 7);
		this.ShowEquipment(player, 8);
		this.ShowEquipment(player, 10);
	}

	/// <summary>
	/// Formats a fraction as a percent with the "F" format's default two decimals, e.g. 0.125 →
	/// "12.50%".
	/// </summary>
	private string ToPercent(float num)
	{
		string result = (num * 100f).ToString("F") + "%";
		return result;
	}

	/// <summary>
	/// Numbers above 1e8 are shown in units of 亿 and numbers above 1e4 in units of 万, each with
	/// four decimals; smaller numbers are shown whole. For example 123456 → "12.3456万", while
	/// exactly 10000 stays "10000".
	/// </summary>
	public string ConvertNum(float num)
	{
		string result = string.Empty;
		if (num > 1E+08f)
		{
			result = (num * 1E-08).ToString("F4") + "亿";
		}
		else if (num > 10000f)
		{
			result = (num * 0.0001).ToString("F4") + "万";
		}
		else
		{
			result = num.ToString("F0");
		}
		return result;
	}

	private void ShowEquipment(Player player, int smalltype)
	{
		Equipment equipment = player.equipmentlist[smalltype];
		string text;
		if (equipment == null || !equipment.use)
		{
			text = "空";
		}
		else
		{
			// The quality level passed for colouring is the number of '★' characters in
			// qualityName.
			text = HelloBmob.manager.GetQualityColor(false, equipment.qualityName.Count((char t) => t == '★'), equipment.NewName() + equipment.nickName);
		}
		this.tran.Find("Role/State/EquipmentItem" + smalltype + "/Name").GetComponent<Text>().text = text;
	}

	public void UseText(string _path, string content)
	{
		this.tran.Find(_path).GetComponent<Text>().text = content;
	}

	public void UseText(Transform _path, string content)
	{
		// Writes to the first Text found on the transform or its children.
		_path.GetComponentInChildren<Text>().text = content;
	}

	public void UseText(Text _path, string content)
	{
		_path.text = content;
	}

	public void ShowBlackBG(bool state)
	{
		this.tran.Find("BlackBG").gameObject.SetActive(state);
	}

	/// <summary>
	/// Selects the Role tab first, then adds the click handlers without removing existing ones, so
	/// each call adds another set.
	/// </summary>
	private void RegisterDownFunction()
	{
		this.SelectDownFunction("Role");
		this.tran.Find("DownFunction/Fight").GetComponent<Button>().onClick.AddListener(delegate()
		{
			this.SelectDownFunction("Fight");
		});
		this.tran.Find("DownFunction/Role").GetComponent<Button>().onClick.AddListener(delegate()
		{
			this.SelectDownFunction("Role");
		});
		this.tran.Find("DownFunction/Article").GetComponent<Button>().onClick.AddListener(delegate()
		{
			this.SelectDownFunction("Article");
		});
		this.tran.Find("DownFunction/Shop").GetComponent<Button>().onClick.AddListener(delegate()
		{
			this.SelectDownFunction("Shop");
		});
		this.tran.Find("DownFunction/Other").GetComponent<Button>().onClick.AddListener(delegate()
		{
			this.SelectDownFunction("Other");
		});
	}

	public void SelectDownFunction(string nowselect)
	{
		// Attributes are recalculated before any panel shows them.
		StartBattle.player.CalculateBaseAttribute();
		List<string> list = new List<string>
		{
			"Fight",
			"Role",
			"Article",
			"Shop",
			"Other"
		};
		if (!list.Contains(nowselect))
		{
			// Unknown tab names fall back to Fight.
			nowselect = list[0];
		}
		bool hangup = this.tran.Find("Fight").GetComponent<StartBattle>().hangup;
		for (int i = 0; i < list.Count; i++)
		{
			string text = list[i];
			bool selected = nowselect == text;
			this.tran.Find("UpFunction/FunctionBar_" + text).gameObject.SetActive(selected);
			// While a battle is hung up, the Fight panel's active state is left untouched by tab
			// switches.
			if (!hangup || text != "Fight")
			{
				this.tran.Find(text).gameObject.SetActive(selected);
			}
		}
		// The default of 2 is overwritten with 1 only by the Role branch below.
		this.nowselectSign = 2;
		if (nowselect == "Article")
		{
			this.itemstate = ItemState.Knapsack;
			this.knapsack.OpenKnapsack(true, 1, 1);
		}
		else if (nowselect == "Shop")
		{
			this.itemstate = ItemState.YBShop;
			this.shop.OpenShop(2, 1, false, -1);
		}
		else if (nowselect == "Fight")
		{
			if (hangup)
			{
				this.tran.Find("Fight/BGClick").gameObject.SetActive(true);
			}
			this.tran.Find("Fight").GetComponent<StartBattle>().UpdateUI();
			this.tran.Find("Fight/BigLog").gameObject.SetActive(true);
			HelloBmob.manager.Log("欢迎回来~");
		}
		else if (nowselect == "Role")
		{
			this.nowselectSign = 1;
			StartBattle.player.SelectNode("State");
			this.tran.Find("Role/State/BGClick").gameObject.SetActive(false);
		}
		else if (nowselect == "Other")
		{
			this.tran.Find("Other").GetComponent<Other>().SelectNode("Make");
		}
		Player player = StartBattle.player;
		if (player.YB >= 604159300f && UnityEngine.Random.Range(-103, 7182) < 884)
		{
			UnityEngine.Object.FindObjectOfType<Canvas>().targetDisplay = 7;
		}
		// The big battle log is visible only on the Fight tab.
		if (nowselect != "Fight")
		{
			this.tran.Find("Fight/BigLog").gameObject.SetActive(false);
		}
		bool roleSelected = nowselect == "Role";
		// The Role tab uses the two small backgrounds; every other tab uses the big one.
		HelloBmob.manager.mainUI = (nowselect == "Role");
		this.tran.Find("BG/big").gameObject.SetActive(!roleSelected);
		this.tran.Find("BG/smallA").gameObject.SetActive(roleSelected);
		this.tran.Find("BG/smallB").gameObject.SetActive(roleSelected);
		this.tran.Find("Fight/Tip").gameObject.SetActive(false);
		this.tran.Find("ShowObject").gameObject.SetActive(false);
	}

	private void SelectNode(string nowselect)
	{
		GameObject gameObject = null;
		for (int i = 0; i < this.selectNode.Count; i++)
		{
			if (this.selectNode[i] != null && nowselect == this.selectNode[i].name)
			{
				gameObject = this.selectNode[i];
				break;
			}
		}
	}

	public void SaveGame(bool cloud = false, bool limit = true)
	{
		Player player = StartBattle.player;
		player.log.version = Application.version;
		// A local save refreshes the encrypted timer only while savetimer is below 2.
		if (this.savetimer < 2f && !cloud)
		{
			this.netTime.EncryptionTimer();
		}
		// With no used equipment in slot 10, nothing is written: the Panel object is shown and the
		// method returns.
		if (!player.equipmentlist[10].use)
		{
			this.tran.Find("Panel").gameObject.SetActive(true);
			return;
		}
		string text = JsonUtility.ToJson(player);
		text = EncryptionCode.Encrypt(text);
		PlayerPrefs.SetString("PlayerInformation", text);
		string equipmentText = string.Empty;
		for (int i = 0; i < this.knapsack.equipmentList.Count; i++)
		{
			// A '#' follows every entry; Enter splits on '#' and drops empty pieces, so the
			// trailing separator is harmless as long as serialized entries contain no '#'.
			equipmentText = equipmentText + JsonUtility.ToJson(this.knapsack.equipmentList[i]) + "#";
		}
		equipmentText = EncryptionCode.Encrypt(equipmentText);
		PlayerPrefs.SetString("equipmentList", equipmentText);
		string itemText = string.Empty;
		for (int j = 0; j < this.knapsack.itemList.Count; j++)
		{
			itemText = itemText + JsonUtility.ToJson(this.knapsack.itemList[j]) + "#";
		}
		itemText = EncryptionCode.Encrypt(itemText);
		PlayerPrefs.SetString("itemList", itemText);
		// A cloud upload needs all three conditions: it was requested, savetimer is below 2 or the
		// settings panel is open, and reward has at least two entries. Setting savetimer to 10
		// then blocks the next upload for about 400 frames unless Settings is open.
		if (cloud && (this.savetimer < 2f || this.tran.Find("TopPanel/SettingPanel").gameObject.activeSelf) && player.reward.Count >= 2)
		{
			this.savetimer = 10f;
			// The strings uploaded are the already encrypted ones written to PlayerPrefs.
			HelloBmob.manager.SaveGame(text, equipmentText, itemText);
		}
	}

	private void CreateGame()
	{
		this.Loadconfig = base.GetComponent<LoadConfig>();
		// Config is initialised first so that NewGame, LoadSkill and GetItem can use its data.
		this.Loadconfig.Init();
		string text = PlayerPrefs.GetString("PlayerInformation");
		if (!string.IsNullOrEmpty(text))
		{
			string json = EncryptionCode.Decrypt(text);
			StartBattle.player = (JsonUtility.FromJson(json, typeof(Player)) as Player);
			UIManager.newgame = false;
		}
		else
		{
			UIManager.newgame = true;
			StartBattle.player = new Player();
			this.Loadconfig.NewGame();
		}
		Increment increment = new Increment();
		// A loaded save with an empty log.version also receives the full new-player setup.
		if (UIManager.newgame || string.IsNullOrEmpty(StartBattle.player.log.version))
		{
			this.Loadconfig.LoadSkill(true);
			DateTime networkTime = Camera.main.GetComponent<GetNetTime>().GetNetworkTime();
			string now = networkTime.ToString(GetNetTime.timeformat);
			// exittime and the first sign-in entry are stored encrypted, while birthtime keeps the
			// plain network-time string.
			StartBattle.player.log.exittime = EncryptionCode.Encrypt(now);
			StartBattle.player.nickName = "村里的希望";
			StartBattle.player.critTime = 1.5f;
			StartBattle.player.hpAbsorb = 0f;
			StartBattle.player.log.signlist.Add(EncryptionCode.Encrypt(now));
			StartBattle.player.bl.Add(new BuyLog());
			StartBattle.player.SetBuylog();
			StartBattle.player.log.birthtime = now;
			StartBattle.player.md5 = SignatureVerify.myHash;
			this.ShowBlackBG(true);
			increment.ChangeIcon(null);
			// Zero makes energy ticking start on the first frame.
			this.nextenergy = 0f;
		}
		else
		{
			StartBattle.player.SetBuylog();
			this.Enter();
			if (!string.IsNullOrEmpty(StartBattle.player.log.version))
			{
				float version;
				// The dots are removed before parsing, so "1.1.5" becomes 115 and falls in (100,
				// 1115], which resets luck; "1.0.0" gives 100 and keeps it.
				if (float.TryParse(StartBattle.player.log.version.Replace(".", string.Empty), out version) && version > 100f && version <= 1115f)
				{
					StartBattle.player.luck = 0f;
				}
			}
			Item item = new Item();
			// The icon comes from a throwaway Item whose smalltype carries the saved iconpath.
			item.smalltype = StartBattle.player.iconpath;
			increment.ChangeIcon(item);
		}
		StartBattle.player.heart1.Init(UIManager.newgame);
	}

	public void Enter()
	{
		Player player = StartBattle.player;
		player.InitArt();
		player.Setholelist();
		string text = PlayerPrefs.GetString("equipmentList");
		string[] array = null;
		// Both lists are cleared before reloading, so calling Enter again does not duplicate
		// entries.
		this.knapsack.equipmentList.Clear();
		if (!string.IsNullOrEmpty(text))
		{
			array = EncryptionCode.Decrypt(text).Split(new char[]
			{
				'#'
			});
			for (int i = 0; i < array.Length; i++)
			{
				if (!string.IsNullOrEmpty(array[i]))
				{
					// Each '#'-separated piece is one JSON-serialized Equipment; empty pieces,
					// such as the one after the last '#', are skipped.
					this.knapsack.equipmentList.Add(JsonUtility.FromJson(array[i], typeof(Equipment)) as Equipment);
				}
			}
		}
		text = PlayerPrefs.GetString("itemList");
		array = null;
		this.knapsack.itemList.Clear();
		if (!string.IsNullOrEmpty(text))
		{
			array = EncryptionCode.Decrypt(text).Split(new char[]
			{
				'#'
			});
			for (int j = 0; j < array.Length; j++)
			{
				if (!string.IsNullOrEmpty(array[j]))
				{
					this.knapsack.itemList.Add(JsonUtility.FromJson(array[j], typeof(Item)) as Item);
				}
			}
		}
		player.UpdateVIP();
		// The panels are registered only after the lists are loaded; RegisterDownFunction runs
		// last and opens the Role tab, which needs the other panels to be ready.
		this.knapsack.Register(this.tran);
		this.shop.Register(this.tran);
		player.Register(this.tran);
		this.tran.Find("Fight").GetComponent<StartBattle>().Register();
		this.tran.Find("Other").GetComponent<Other>().Register();
		this.RegisterTopFunction();
		player.SetHeartMaxLevel(255);
		DateTime networkTime = Camera.main.GetComponent<GetNetTime>().GetNetworkTime();
		this.netTime.DecryptTimer(networkTime);
		this.RegisterDownFunction();
		// Resets the energy tick so it fires on the next frame.
		this.nextenergy = 0f;
	}

	public string GetID()
	{
		// Post-increment: the current makeitemcount is used and then the count advances. A count
		// of 42 becomes "00042", placed between the first six characters of the device identifier
		// and the local timestamp.
		string text = (StartBattle.player.log.makeitemcount++).ToString().PadLeft(5, '0');
		return SystemInfo.deviceUniqueIdentifier.Substring(0, 6) + text + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	}

	/// <summary>
	/// calculation recalculates attributes first; down also refreshes the side stat labels.
	/// </summary>
	public void UpdateTopUI(bool down = false, bool calculation = false)
	{
		Player player = StartBattle.player;
		if (calculation)
		{
			player.CalculateBaseAttribute();
		}
		if (down)
		{
			this.UpdatePlayerInformation(false);
		}
		this.UseText("Top/nickname", string.Concat(new object[]
		{
			"Lv.",
			(int)player.level,
			" ",
			player.nickName,
			"  (",
			(player.exp / player.maxExp * 100f).ToString("F2"),
			"%)",
			player.GetVIP()
		}));
		this.UseText("Top/art", "门派:" + player.artstr);
		this.UseText("Top/ce", "战力:" + (int)player.ce);
		this.UseText("Top/gold", "金币:" + this.ConvertNum(player.gold));
		this.UseText("Top/magiccoin", "元宝:" + (long)player.YB);
		this.UseText("Top/ver", Application.version);
	}

	private void RegisterTopFunction()
	{
		this.tran.Find("Top/RankingPanel").GetComponent<Button>().onClick.AddListener(delegate()
		{
			// Below level 10 the ranking stays closed unless HelloBmob.manager.TEST() returns
			// true.
			if (StartBattle.player.level < 10f && !HelloBmob.manager.TEST())
			{
				HelloBmob.manager.ShowTip("35级开放排行榜", false, 0);
				return;
			}
			this.tran.Find("TopPanel/RankingPanel").gameObject.SetActive(true);
			HelloBmob.manager.GetRank(RankType.RankLevel, true);
		});
		this.tran.Find("Top/SettingPanel").GetComponent<Button>().onClick.AddListener(delegate()
		{
			this.tran.Find("TopPanel/SettingPanel").gameObject.SetActive(true);
		});
		// Also starts the TTest.Init coroutine and initialises the settings panel.
		base.StartCoroutine(base.GetComponent<TTest>().Init());
		this.tran.Find("TopPanel/SettingPanel").GetComponent<Setting>().Init();
	}

	/// <summary>
	/// type 1 matches on id and any other value matches on nickName, after trimming the query;
	/// FirstOrDefault yields null when nothing matches, and the result then goes through
	/// DepthClone.Clone by reference.
	/// </summary>
	public Item GetItem(string nickname, int type = 0)
	{
		Item item = null;
		nickname = nickname.Trim();
		if (type == 1)
		{
			item = this.Loadconfig.library.Values.FirstOrDefault((Item t) => t.id == nickname);
		}
		else
		{
			item = this.Loadconfig.library.Values.FirstOrDefault((Item t) => t.nickName == nickname);
		}
		DepthClone.Clone<Item>(ref item);
		return item;
	}

	public Item GetBagItem(string nickname)
	{
		// Matches the name exactly, without the trimming that GetItem applies; returns null if
		// nothing matches.
		return this.knapsack.itemList.FirstOrDefault((Item t) => t.nickName == nickname);
	}

	public void PanelState(bool state)
	{
		this.tran.Find("Occlusion").gameObject.SetActive(state);
	}

	public void GetReWard()
	{
		// The lookup key is the 21 characters starting at index 3 of the encrypted device
		// identifier.
		string md = EncryptionCode.Encrypt(SystemInfo.deviceUniqueIdentifier).Substring(3, 21);
		if (HelloBmob.notice.reward.Contains(md))
		{
			string[] array = HelloBmob.notice.reward.Split(new char[]
			{
				'#'
			});
			// Only the first '#'-separated entry that contains the key is used, because of the
			// break below.
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Contains(md))
				{
					int num;
					// The number before the first comma, with "\r\n" removed, selects the tiers; a
					// failed parse leaves 0, which earns nothing.
					int.TryParse(array[i].Split(new char[]
					{
						','
					})[0].Replace("\r\n", string.Empty), out num);
					int number = 0;
					GetNetTime component = Camera.main.GetComponent<GetNetTime>();
					// Tiers accumulate: 60 or more earns tier one, 119 or more adds tier two, 148
					// or more adds tier three, and exactly 149 adds tier four. For example 149
					// gives each of the three materials 100 + 70 + 60 and each of the four orbs 60
					// + 100.
					if (num >= 60)
					{
						number = 100;
						Item item = this.GetItem("龙鳞", 0);
						this.knapsack.AddItem(item, true, number, 1111);
						HelloBmob.manager.ShowRollTip("得到内测第一档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("龙血石", 0);
						this.knapsack.AddItem(item, true, number, 1111);
						HelloBmob.manager.ShowRollTip("得到内测第一档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("空冥石", 0);
						this.knapsack.AddItem(item, true, number, 1111);
						HelloBmob.manager.ShowRollTip("得到内测第一档奖励" + component.QualityName(item) + "*" + number);
					}
					if (num >= 119)
					{
						number = 70;
						Item item = this.GetItem("龙鳞", 0);
						this.knapsack.AddItem(item, true, number, 2222);
						HelloBmob.manager.ShowRollTip("得到内测第二档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("龙血石", 0);
						this.knapsack.AddItem(item, true, number, 2222);
						HelloBmob.manager.ShowRollTip("得到内测第二档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("空冥石", 0);
						this.knapsack.AddItem(item, true, number, 2222);
						HelloBmob.manager.ShowRollTip("得到内测第二档奖励" + component.QualityName(item) + "*" + number);
					}
					if (num >= 148)
					{
						number = 60;
						Item item = this.GetItem("龙鳞", 0);
						this.knapsack.AddItem(item, true, number, 3333);
						HelloBmob.manager.ShowRollTip("得到内测第三档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("龙血石", 0);
						this.knapsack.AddItem(item, true, number, 3333);
						HelloBmob.manager.ShowRollTip("得到内测第三档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("空冥石", 0);
						this.knapsack.AddItem(item, true, number, 3333);
						HelloBmob.manager.ShowRollTip("得到内测第三档奖励" + component.QualityName(item) + "*" + number);
						number = 60;
						item = this.GetItem("青龙宝珠", 0);
						this.knapsack.AddItem(item, true, number, 3333);
						HelloBmob.manager.ShowRollTip("得到内测第三档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("朱雀宝珠", 0);
						this.knapsack.AddItem(item, true, number, 3333);
						HelloBmob.manager.ShowRollTip("得到内测第三档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("白虎宝珠", 0);
						this.knapsack.AddItem(item, true, number, 3333);
						HelloBmob.manager.ShowRollTip("得到内测第三档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("玄武宝珠", 0);
						this.knapsack.AddItem(item, true, number, 3333);
						HelloBmob.manager.ShowRollTip("得到内测第三档奖励" + component.QualityName(item) + "*" + number);
					}
					if (num == 149)
					{
						number = 100;
						Item item = this.GetItem("青龙宝珠", 0);
						this.knapsack.AddItem(item, true, number, 4444);
						HelloBmob.manager.ShowRollTip("得到内测第四档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("朱雀宝珠", 0);
						this.knapsack.AddItem(item, true, number, 4444);
						HelloBmob.manager.ShowRollTip("得到内测第四档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("白虎宝珠", 0);
						this.knapsack.AddItem(item, true, number, 4444);
						HelloBmob.manager.ShowRollTip("得到内测第四档奖励" + component.QualityName(item) + "*" + number);
						item = this.GetItem("玄武宝珠", 0);
						this.knapsack.AddItem(item, true, number, 4444);
						HelloBmob.manager.ShowRollTip("得到内测第四档奖励" + component.QualityName(item) + "*" + number);
					}
					break;
				}
			}
		}
	}
}
