/*
 * Handles the player-profile actions behind the menus: renaming, switching sex and portrait,
 * choosing or changing a sect, and redeeming codes. Every method works on the shared
 * StartBattle.player and UIManager.manager's UI tree, and most end by refreshing the top UI and
 * saving. ChangeNickName and CDK reuse one popup under TopPanel/BGClick, each replacing the Sure
 * button's listeners so only the mode opened last responds. ChangeArt routes the sect buttons to
 * SelectArt, whose confirm handler applies the sect, then calls SpeInit and ResetSkill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;


/// <summary>
/// 增值塔
/// </summary>
public class Increment
{
    /// <summary>
    /// Opens the shared popup in rename mode, prefilled from GetName; Rand draws another name and
    /// Sure validates and saves.
    /// </summary>
    public void ChangeNickName()
    {
        UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(true);
        UIManager.manager.tran.Find("TopPanel/BGClick/Title").GetComponent<Text>().text = "更名换姓";

        string defaultname = GetName();
        UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text = defaultname;
        UIManager.manager.tran.Find("TopPanel/BGClick/InputField/Placeholder").GetComponent<Text>().text = "请输入新的昵称";
        var rand = UIManager.manager.tran.Find("TopPanel/BGClick/Rand").GetComponent<Button>();
        // Clearing listeners first keeps handlers from stacking on each open; CDK hides this
        // button, so it is shown again below.
        rand.onClick.RemoveAllListeners();
        rand.onClick.AddListener(() => 
        {
            defaultname = GetName();
            UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text = defaultname;
        });
        rand.gameObject.SetActive(true);
        var sure = UIManager.manager.tran.Find("TopPanel/BGClick/Sure").GetComponent<Button>();
        sure.GetComponentInChildren<Text>().text = "确认修改";
        sure.onClick.RemoveAllListeners();
        sure.onClick.AddListener(() => 
        {
            string nick = UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text;
            // Names must be 1 to 7 characters; an 8-character entry is rejected here, before the
            // pattern check.
            if (string.IsNullOrEmpty(nick) || nick.Length > 7)
            {
                HelloBmob.manager.ShowRollTip("昵称长度最少一个字符最多七个");
                return;
            }
            // The pattern accepts only CJK ideographs in the range shown, underscores, ASCII
            // letters and digits; a name from the Names list passes even if the pattern fails.
            var value = System.Text.RegularExpressions.Regex.IsMatch(nick, "^[\u4e00-\u9fa5_a-zA-Z0-9]+$");
            if (value || ContainDefaultName(nick))
            {
                StartBattle.player.nickName = nick;
                UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(false);
                HelloBmob.manager.ShowRollTip("修改成功");
                UIManager.manager.UpdateTopUI();
                UIManager.manager.SaveGame(false, true);
            }
            else
            {
                HelloBmob.manager.ShowRollTip("有敏感字符");
            }
        });
    }

    /// <summary>
    /// Calling ChangeIcon with no item resets the portrait to the default for the new sex.
    /// </summary>
    public void ChangeSex()
    {
        StartBattle.player.sex = !StartBattle.player.sex;
        HelloBmob.manager.ShowTip("更换性别成功");
        ChangeIcon();
        UIManager.manager.UpdateTopUI();
        UIManager.manager.SaveGame(false, true);
    }
	
	/// <summary>
	/// prop reaches SelectArt's confirm handler: 0 means a first join, any other value a change,
	/// and 2 a change that also converts gems.
	/// </summary>
	public void ChangeArt(int prop)
	{
		var tran = UIManager.manager.tran;
		tran.Find("SelectArt").gameObject.SetActive(true);
		SelectArt(0, prop);
		
		var one = tran.Find("SelectArt/SelectArt/Gold").GetComponent<Button>();
		var two = tran.Find("SelectArt/SelectArt/Wood").GetComponent<Button>();
		var thr = tran.Find("SelectArt/SelectArt/Water").GetComponent<Button>();
		var fou = tran.Find("SelectArt/SelectArt/Fire").GetComponent<Button>();
		var fif = tran.Find("SelectArt/SelectArt/Soil").GetComponent<Button>();
		var six = tran.Find("SelectArt/SelectArt/All").GetComponent<Button>();
		
		// Buttons map to indices 0 to 5 in the order Gold, Wood, Water, Fire, Soil, All; clearing
		// first drops handlers bound to an older prop.
		one.onClick.RemoveAllListeners();
        one.onClick.AddListener(() => SelectArt(0, prop));
		
		two.onClick.RemoveAllListeners();
        two.onClick.AddListener(() => SelectArt(1, prop));
		
		thr.onClick.RemoveAllListeners();
        thr.onClick.AddListener(() => SelectArt(2, prop));
		
		fou.onClick.RemoveAllListeners();
        fou.onClick.AddListener(() => SelectArt(3, prop));
		
		fif.onClick.RemoveAllListeners();
        fif.onClick.AddListener(() => SelectArt(4, prop));
		
		six.onClick.RemoveAllListeners();
        six.onClick.AddListener(() => SelectArt(5, prop));
	}
	
	/// <summary>
	/// Fills the confirm panel for one sect and wires Sure; the player is untouched until Sure is
	/// pressed. Any index outside 0 to 4 takes the default case.
	/// </summary>
	public void SelectArt(int index, int prop)
	{
		var tran = UIManager.manager.tran;
		string str = string.Empty;
		Transform trans = null;
		Art art = Art.NONE;
		switch (index)
		{
			case 0:
				str = "主属性-金\n命中、暴击成长较高\n「少林」";
				trans = tran.Find("StartGame/SelectArt/Gold");
				art = Art.ShaoLin;
				break;
			case 1:
				str = "主属性-木\n攻击、防御、生命成长较高\n「星宿」";
				trans = tran.Find("StartGame/SelectArt/Wood");
				art = Art.XingXiu;
				break;
			case 2:
				str = "主属性-水\n攻击、暴击成长较高\n「天山」";
				trans = tran.Find("StartGame/SelectArt/Water");
				art = Art.TianShan;
				break;
			case 3:
				str = "主属性-火\n防御、生命成长较高\n「明教」";
				trans = tran.Find("StartGame/SelectArt/Fire");
				art = Art.MingJiao;
				break;
			case 4:
				str = "主属性-土\n命中、闪避、暴击成长较高\n「慕容」";
				trans = tran.Find("StartGame/SelectArt/Soil");
				art = Art.MuRong;
				break;
			default:
				str = "主属性-金木水火土\n各项成长都一般\n「丐帮」";
				trans = tran.Find("StartGame/SelectArt/All");
				art = Art.GaiBang;
				break;
		}
		
		// Entries split on '#' are read at positions 1 to 6 by sect, so the file needs at least
		// seven entries.
		string s = Resources.Load<TextAsset>("Config/PlayerArt").text;
		string[] strs = s.Split('#');
		string[] artRow = null;
		switch (art)
		{
			case Art.ShaoLin: 
				artRow = strs[1].Split(',');
				break;
			case Art.XingXiu: 
				artRow = strs[2].Split(',');
				break;
			case Art.TianShan: 
				artRow = strs[3].Split(',');
				break;
			case Art.MingJiao: 
				artRow = strs[4].Split(',');
				break;
			case Art.MuRong: 
				artRow = strs[5].Split(',');
				break;
			case Art.GaiBang: 
				artRow = strs[6].Split(',');
				break;
		}
		ShowGrowth(artRow, 10, 18f);
		
		UIManager.manager.UseText("SelectArt/SureJoin/Tip&Introduce", str + "\n\n<color=red>你确定要加入么</color>");
		var sure = tran.Find("SelectArt/SureJoin/Sure").GetComponent<Button>();
		sure.onClick.RemoveAllListeners();
		// The handler captures art, index and prop, so Sure applies the sect previewed last.
		sure.onClick.AddListener(() => 
		{
			StartBattle.player.art = art;
			StartBattle.player.InitArt();
			tran.Find("SelectArt").gameObject.SetActive(false);
			StartBattle.player.CalculateBaseAttribute();
			if (prop == 0)
				HelloBmob.manager.ShowTip("恭喜你加入 " + StartBattle.player.artstr);
			else
			{
				HelloBmob.manager.ShowTip("更换门派成功，当前门派为:" + StartBattle.player.artstr);
				if (prop == 2)
				{
					// Only indices 0 to 4 convert gems; index 5 leaves sockets unchanged. The
					// element passed is index + 1, so Gold gives 1 and Soil gives 5.
					if (index >= 0 && index <= 4)
					{
						// Scans 12 slots of 4 sockets; empty sockets and ids that are not integers
						// are skipped.
						for (int i = 0; i < 12; i++)
						{
							for (int j = 0; j < 4; j++)
							{
								var item = StartBattle.player.holelist[i][j];
								if (item != null && int.TryParse(item.id, out int k))
								{
									// Lower bounds are exclusive: 9018000 is not converted but
									// 9018001 to 9022009 are, likewise 9008001 to 9012009; both
									// ranges get the same conversion.
									if (k > 9018000 && k <= 9022009)
									{
										StartBattle.player.holelist[i][j] = DragUI.ChangeAttribute(item, index + 1, true);
									}
									else if (k > 9008000 && k <= 9012009)
									{
										StartBattle.player.holelist[i][j] = DragUI.ChangeAttribute(item, index + 1, true);
									}
								}
							}
						}
						HelloBmob.manager.ShowRollTip("属性宝石已经自动转换为门派主属性");
					}
				}
			}
			// Runs after every join or change, enabling heart1 and its skill2 and rebuilding the
			// loadout for the new sect.
			StartBattle.player.GetMainAttribute();
			StartBattle.player.heart1.use = true;
			HelloBmob.manager.ShowRollTip("恭喜你学会了 " + StartBattle.player.heart1.nickName);
			StartBattle.player.heart1.skill2.use = true;
			HelloBmob.manager.ShowRollTip("恭喜你学会了 " + StartBattle.player.heart1.skill2.nickName);
			SpeInit();
			ResetSkill();
			UIManager.manager.UpdateTopUI(true, true);
			UIManager.manager.SaveGame(false, true);
		});
		
		// Each bar's fill is a column value over a fixed divisor; for example 9 in column 10 fills
		// the first bar to 9 / 18 = 0.5.
		void ShowGrowth(string[] row, int start, float num)
        {
            var map = tran.Find("SelectArt/GameObject/MapProgress (1)/Image").GetComponent<Image>();
            map.fillAmount = float.Parse(row[start]) / 18f;
            var map1 = tran.Find("SelectArt/GameObject/MapProgress (2)/Image").GetComponent<Image>();
            map1.fillAmount = float.Parse(row[start + 1]) / 17f;
            var map2 = tran.Find("SelectArt/GameObject/MapProgress (3)/Image").GetComponent<Image>();
            map2.fillAmount = float.Parse(row[start + 2]) / 80f;
            var map3 = tran.Find("SelectArt/GameObject/MapProgress (4)/Image").GetComponent<Image>();
            map3.fillAmount = float.Parse(row[start + 3]) / 17f;
            var map4 = tran.Find("SelectArt/GameObject/MapProgress (5)/Image").GetComponent<Image>();
            map4.fillAmount = float.Parse(row[start + 4]) / 6f;
            var map5 = tran.Find("SelectArt/GameObject/MapProgress (6)/Image").GetComponent<Image>();
            map5.fillAmount = float.Parse(row[start + 5]) / 0.1f;
            var map6 = tran.Find("SelectArt/GameObject/MapProgress (7)/Image").GetComponent<Image>();
            map6.fillAmount = float.Parse(row[start + 6]) / 0.08f;
        }
	}
	
	/// <summary>
	/// Re-derives base equipment, then three bonuses from the levels of equipmentlist entries 11, 9
	/// and 8, which must exist.
	/// </summary>
	public void SpeInit()
	{
		StartBattle.player.BaseEquipmentInit(false);
		StartBattle.player.BaseHiddenWeapon((int)StartBattle.player.equipmentlist[11].level);
		StartBattle.player.BaseMounts((int)StartBattle.player.equipmentlist[9].level);
		StartBattle.player.BaseArmor((int)StartBattle.player.equipmentlist[8].level);
	}
	
	/// <summary>
	/// Puts heart1.skill1 in all five slots 0 to 4, replacing what was equipped; the tip shows only
	/// above level 10.
	/// </summary>
	public void ResetSkill()
	{
		Skill s = StartBattle.player.heart1.skill1;
		s.use = true;
		StartBattle.player.skill[0] = s;
		StartBattle.player.skill[1] = s;
		StartBattle.player.skill[2] = s;
		StartBattle.player.skill[3] = s;
		StartBattle.player.skill[4] = s;
		if (StartBattle.player.level > 10)
			HelloBmob.manager.ShowTip("技能已经重置");
	}
	
	/// <summary>
	/// Opens the shared popup in redeem mode and hides Rand, which only rename uses.
	/// </summary>
	public void CDK()
	{
		if (!HelloBmob.manager.TEST())
			HelloBmob.manager.ShowTip("CDK以群里的机器人回复为主\n大多礼包都是有时间限制的\n每天都会有低保福利不要错过哦");
        UIManager.manager.tran.Find("TopPanel/BGClick/Rand").gameObject.SetActive(false);
        UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(true);
        UIManager.manager.tran.Find("TopPanel/BGClick/Title").GetComponent<Text>().text = "激活码兑换";
        UIManager.manager.tran.Find("TopPanel/BGClick/InputField/Placeholder").GetComponent<Text>().text = "请输入激活码";
        var sure = UIManager.manager.tran.Find("TopPanel/BGClick/Sure").GetComponent<Button>();
        sure.GetComponentInChildren<Text>().text = "确认兑换";
        sure.onClick.RemoveAllListeners();
        sure.onClick.AddListener(() => 
        {
            UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(false);
            string nick = UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text.Trim();
			
			if (string.IsNullOrEmpty(nick))
			{
				HelloBmob.manager.ShowTip("在群里回复“礼包”即可得到CDK...");
                return;
			}
			
			// Trimmed codes of 1 to 4 characters stop here with a different hint than empty input.
			if (nick.Length < 5)
			{
				HelloBmob.manager.ShowTip("在群里回复“CDK”即可得到CDK...");
                return;
			}
			
			// The fixed daily code grants items only while player.cdk is set, clears it so later
			// tries get the come-back hint, and sets alreadyNextCDK to allow one other code.
			if (nick == "20185182018")
			{
				if (StartBattle.player.cdk)
				{
					StartBattle.player.cdk = false;
					HelloBmob.manager.alreadyNextCDK = true;
					int number = 1;
					var item = UIManager.manager.GetItem("鱼香肉丝");
					UIManager.manager.knapsack.AddItem(item, true, number, 12);
					string str = "得到每日福利" + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "*" + number;
					number = 2;
					item = UIManager.manager.GetItem("10000元宝");
					UIManager.manager.knapsack.AddItem(item, true, number, 13);
					HelloBmob.manager.ShowTip("得到每日福利" + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "*" + number + "\n" + str);
				}
				else
				{
					HelloBmob.manager.ShowRollTip("明天再来吧");
				}
				return;
			}
			
			// alreadyNextCDK permits one GetReward call; clearing it first blocks repeat presses
			// until it is set again.
			if (HelloBmob.manager.alreadyNextCDK)
			{
				HelloBmob.manager.alreadyNextCDK = false;
                HelloBmob.manager.GetReward(nick);
			}
			else
				HelloBmob.manager.ShowRollTip("还没有准备好。。。\n请耐心等待如长时间无反应需要重启游戏");
        });
	}

	/// <summary>
	/// An item's smalltype picks the portrait: below 200 is a boy portrait, 200 or more a girl one,
	/// and the other sex's portraits are refused. Without an item the default 100 or 200 is used.
	/// </summary>
	public void ChangeIcon(Item item = null)
	{
		bool boy = StartBattle.player.sex;
		if (item != null)
			if (boy && item.smalltype >= 200 || (!boy && item.smalltype < 200))
			{
				HelloBmob.manager.ShowRollTip("无法使用异性头像。。。");
				return;
			}

		string str = boy ? "icon/Boy/" : "icon/Girl/";
		if (item == null)
		{
			item = new Item();
			item.smalltype = boy ? 100 : 200;
		}
		// If no sprite exists for smalltype, the sex's default is loaded, yet iconpath still
		// stores the requested smalltype.
		var icon = Resources.Load<Sprite>(str + item.smalltype);
		if (icon == null)
		{
			icon = Resources.Load<Sprite>(str + (boy ? "100" : "200"));
		}
		StartBattle.player.iconpath = item.smalltype;
		UIManager.manager.tran.Find("Top/Icon").GetComponent<Image>().sprite = icon;
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the index is always within the
	/// comma-separated list.
	/// </summary>
	public string GetName()
	{
		string[] strs = Resources.Load<TextAsset>("Config/Names").text.Split(',');
		int i = UnityEngine.Random.Range(0, strs.Length);
		return strs[i];
	}
    /// <summary>
    /// Exact, case-sensitive match against the same list GetName draws from.
    /// </summary>
    public bool ContainDefaultName(string nick)
    {
		var strs = Resources.Load<TextAsset>("Config/Names").text;
		return Array.IndexOf(strs.Split(','), nick) >= 0;
    }
}
