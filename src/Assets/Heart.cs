/*
 * Holds one heart's data (levels, next-upgrade cost, four skills) and drives the Role panel's
 * heart and skill-slot UI for StartBattle.player, whose nine hearts heart1 to heart9 and
 * five-entry skill array it reads and writes. Init wires the nine heart buttons, the Learn button
 * and the five slot buttons. ShowHeart stores the chosen heart in the private heart field, which
 * the Learn handler and GetHeartExp then act on, so ShowHeart must run before Learn is pressed.
 * OpenSkillList lists all 36 heart skills for a slot, and ShowSkill decides whether one may be
 * picked. SelectSkill then puts it into player.skill, refreshes labels via UpdateSkill and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

[Serializable]
public class Heart 
{
    /// <summary>
    /// Compared against the ids of the player's nine hearts in GetHeartExp to choose the cost
    /// column.
    /// </summary>
    public string id;
    /// <summary>
    /// Matched against Skill.heartIndex in SelectSkill to find the heart that owns a skill.
    /// </summary>
    public int heartIndex;
    /// <summary>
    /// Chooses the Learn button label, gates the detail view in ShowHeart, and must be true before
    /// SelectSkill accepts one of this heart's skills.
    /// </summary>
    public bool use;
    public string nickName;
    public string introduce;
    public float learnLevel;
    /// <summary>
    /// Starts at 1 and rises by one per upgrade until it reaches maxLevel. The skill levels are
    /// derived from it.
    /// </summary>
    public float currentLevel = 1;
    public float maxLevel;
    /// <summary>
    /// exp and gold hold the cost of the next upgrade, not amounts owned. GetHeartExp overwrites
    /// them from the level-up config.
    /// </summary>
    public float exp;
	public float gold;
    /// <summary>
    /// The heart currently shown in the panel, set by ShowHeart. The Learn handler and GetHeartExp
    /// act on this field, not on this instance's own values.
    /// </summary>
    private Heart heart;
    /// <summary>
    /// Each heart owns four skills. OpenSkillList reads all of them, and upgrades set all four to
    /// the same level.
    /// </summary>
    public Skill skill1 = new Skill();
    public Skill skill2 = new Skill();
    public Skill skill3 = new Skill();
    public Skill skill4 = new Skill();

    public Heart(int index)
    {
        heartIndex = index;
    }

	/// <summary>
	/// AddListener adds a handler rather than replacing one, so calling Init twice would fire each
	/// handler twice. When clear is true, skills are also reset through Increment.ResetSkill.
	/// </summary>
	public void Init(bool clear)
    {
        // The heart-button lambdas capture this variable, and the Learn handler reassigns it.
        // After a Learn click, the heart buttons therefore also see the current
        // StartBattle.player.
        var player = StartBattle.player;
        Transform t = UIManager.manager.tran.Find("Role/TheHeart");
		t.Find ("HeartItem (0)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart1); });
		t.Find ("HeartItem (1)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart2); });
		t.Find ("HeartItem (2)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart3); });
		t.Find ("HeartItem (3)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart4); });
		t.Find ("HeartItem (4)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart5); });
		t.Find ("HeartItem (5)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart6); });
		t.Find ("HeartItem (6)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart7); });
		t.Find ("HeartItem (7)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart8); });
		t.Find ("HeartItem (8)").GetComponent<Button> ().onClick.AddListener (() => { ShowHeart (player.heart9); });
        UIManager.manager.UseText("Role/TheHeart/HeartItem (0)/Text", player.heart1.nickName);
        UIManager.manager.UseText("Role/TheHeart/HeartItem (1)/Text", player.heart2.nickName);
        UIManager.manager.UseText("Role/TheHeart/HeartItem (2)/Text", player.heart3.nickName);
        UIManager.manager.UseText("Role/TheHeart/HeartItem (3)/Text", player.heart4.nickName);
        UIManager.manager.UseText("Role/TheHeart/HeartItem (4)/Text", player.heart5.nickName);
        UIManager.manager.UseText("Role/TheHeart/HeartItem (5)/Text", player.heart6.nickName);
        UIManager.manager.UseText("Role/TheHeart/HeartItem (6)/Text", player.heart7.nickName);
        UIManager.manager.UseText("Role/TheHeart/HeartItem (7)/Text", player.heart8.nickName);
        UIManager.manager.UseText("Role/TheHeart/HeartItem (8)/Text", player.heart9.nickName);
        UIManager.manager.tran.Find("Role/ShowHeart/Learn").GetComponent<Button>().onClick.AddListener(() => {
            // Fills heart.exp and heart.gold with the cost for the next level. It returns false
            // when the config has no row, which aborts before anything is charged.
            if (!GetHeartExp()) return;
            string str = string.Empty;
            player = StartBattle.player;
            if (player.exp < heart.exp)
            {
                str = "经验不足";
            }
			// When both exp and gold are short, this overwrites str, so the gold message is the
			// one shown.
			if (player.gold<heart.gold){
				str="金币不足";
			}
            // The max-level check returns first, so its tip is shown even when funds are also
            // short.
            if (heart.currentLevel >= heart.maxLevel)
            {
                HelloBmob.manager.ShowTip("已经是最高等级！");
                return;
            }
            if (string.IsNullOrEmpty(str))
            {
                // Repeats the shortage check right before charging, so no negative balance is
                // produced here.
                if (player.exp < heart.exp || player.gold<heart.gold) return;
                // Costs are truncated to long and taken off by passing negative amounts to AddExp
                // and AddGold.
                player.AddExp(-(long)heart.exp);
				player.AddGold(-(long)heart.gold);
                heart.currentLevel++;
                // All four skills share one level. Going from level 9 to 10 gives (int)(10/10)+1 =
                // 2; levels 10 to 19 all give 2, and 20 gives 3.
                heart.skill1.level = heart.skill2.level = heart.skill3.level = heart.skill4.level = (int)(heart.currentLevel / 10) + 1;
                // Any of the five equipped slots holding a skill with the same nickName gets the
                // heart's Skill object, so equipped copies carry the new level.
                for (int i = 0; i < 5; i++)
                {
                    if (player.skill[i].nickName == heart.skill1.nickName)
                    {
                        player.skill[i] = heart.skill1;
                    }
                    if (player.skill[i].nickName == heart.skill2.nickName)
                    {
                        player.skill[i] = heart.skill2;
                    }
                    if (player.skill[i].nickName == heart.skill3.nickName)
                    {
                        player.skill[i] = heart.skill3;
                    }
                    if (player.skill[i].nickName == heart.skill4.nickName)
                    {
                        player.skill[i] = heart.skill4;
                    }
                }
                HelloBmob.manager.ShowRollTip(heart.nickName + "已经提升至" + (int)heart.currentLevel + "级");
                // Redraws the panel, which also recomputes the cost of the following level.
                ShowHeart(heart);
                UIManager.manager.UpdateTopUI(true, true);
                UIManager.manager.SaveGame();
            }
            else
            {
                HelloBmob.manager.ShowTip(str);
            }
        });
		// Each slot button opens the skill list for slot index 0 to 4. That index is later passed
		// through ShowSkill to SelectSkill.
		UIManager.manager.tran.Find ("Role/Skill/Skill1").GetComponent<Button> ().onClick.AddListener (() => { OpenSkillList (0,true); });
        UIManager.manager.tran.Find("Role/Skill/Skill2").GetComponent<Button>().onClick.AddListener(() => { OpenSkillList(1, true); });
        UIManager.manager.tran.Find("Role/Skill/Skill3").GetComponent<Button>().onClick.AddListener(() => { OpenSkillList(2, true); });
        UIManager.manager.tran.Find("Role/Skill/Skill4").GetComponent<Button>().onClick.AddListener(() => { OpenSkillList(3, true); });
		UIManager.manager.tran.Find ("Role/Skill/Skill5").GetComponent<Button> ().onClick.AddListener (() => { OpenSkillList (4,true); });
        if (clear)
        {
            Increment increment = new Increment();
            increment.ResetSkill();
        }
    }

    bool GetHeartExp()
    {
		var player = StartBattle.player;
		// The config row key is currentLevel+2 as a string, so at level 5 row "7" is read. When
		// the row is missing, exp and gold keep their previous values.
		string level = ((int)(heart.currentLevel+2)).ToString ();
        if (!UIManager.manager.Loadconfig.levelup.ContainsKey(level))
        {
            HelloBmob.manager.ShowTip("此等级尚未开放");
            return false;
        }
		LevelUp levelUp= UIManager.manager.Loadconfig.levelup[level];
		// The column depends on which player heart holds this id. Hearts 2 and 5 use book135; 3, 6
		// and 8 use book246; 9 uses book9; anything else, including hearts 1, 4 and 7 or no match,
		// uses book789.
		if (heart.id == player.heart2.id || heart.id == player.heart5.id) {
			heart.exp = levelUp.book135;
			heart.gold = levelUp.book135gold;
		}else if (heart.id == player.heart3.id || heart.id == player.heart8.id || heart.id == player.heart6.id){
			heart.exp = levelUp.book246;
			heart.gold = levelUp.book246gold;
		}
		else if (heart.id == player.heart9.id) {
			heart.exp = levelUp.book9;
			heart.gold = levelUp.book9gold;
		} else {
			heart.exp = levelUp.book789;
			heart.gold = levelUp.book789gold;
		}
        return true;
    }

    public void ShowHeart(Heart h)
    {
        // Stored even when the heart is not learned, so a later Learn click acts on it.
        heart = h;
        Transform role = UIManager.manager.tran.Find("Role");
        Transform transform = role.Find("ShowHeart");
        transform.Find("Learn/Text").GetComponent<Text>().text = heart.use == false ? "学习" : "升级";
        if (heart.use)
        {
            // Refreshes the cost before it is displayed. The false result is ignored here, so a
            // missing row shows the old cost.
            GetHeartExp();
            UIManager.manager.UseText("Role/ShowHeart/Name", heart.nickName);
            UIManager.manager.UseText("Role/ShowHeart/Introduce", heart.introduce);
            string s = "     ";
            UIManager.manager.UseText("Role/ShowHeart/Information", "学习等级:" + ((int)heart.learnLevel) + s
               + "当前等级:" + (int)heart.currentLevel + s + "最高等级:" + ((int)heart.maxLevel) + "\n" + "拥有经验:" + UIManager.manager.ConvertNum(StartBattle.player.exp) + s + "需要经验:" + UIManager.manager.ConvertNum(heart.exp)+"\n"+"拥有金币:"+UIManager.manager.ConvertNum(StartBattle.player.gold)+s+"需要金币:"+UIManager.manager.ConvertNum(heart.gold));
            //1
            Transform skillObj = role.Find("ShowHeart/Skill1");
            UIManager.manager.UseText(skillObj, heart.skill1.nickName);
            // Clearing before adding keeps one handler per button across repeated ShowHeart calls.
            // The lambda reads the heart field when clicked.
            skillObj.GetComponent<Button>().onClick.RemoveAllListeners();
            skillObj.GetComponent<Button>().onClick.AddListener(() => { ShowSkill(heart.skill1,false); });
            //2
            skillObj = role.Find("ShowHeart/Skill2");
            UIManager.manager.UseText(skillObj, heart.skill2.nickName);
            skillObj.GetComponent<Button>().onClick.RemoveAllListeners();
            skillObj.GetComponent<Button>().onClick.AddListener(() => { ShowSkill(heart.skill2, false); });
            //3
            skillObj = role.Find("ShowHeart/Skill3");
            UIManager.manager.UseText(skillObj, heart.skill3.nickName);
            skillObj.GetComponent<Button>().onClick.RemoveAllListeners();
            skillObj.GetComponent<Button>().onClick.AddListener(() => { ShowSkill(heart.skill3, false); });
            //4
            skillObj = role.Find("ShowHeart/Skill4");
            UIManager.manager.UseText(skillObj, heart.skill4.nickName);
            skillObj.GetComponent<Button>().onClick.RemoveAllListeners();
            skillObj.GetComponent<Button>().onClick.AddListener(() => { ShowSkill(heart.skill4, false); });
            transform.gameObject.SetActive(true);
        }else
        {
            HelloBmob.manager.ShowTip("还没有学会此心法");
        }
    }

    /// <summary>
    /// With select false, it only shows the name and introduce text and hides Selection. With
    /// select true, it decides whether Selection is clickable and binds it to SelectSkill for slot
    /// index.
    /// </summary>
    private void ShowSkill(Skill skill,bool select,int index=-1)
	{
		if (select) {
            // Captured now and passed on; SelectSkill refuses the choice when it is false.
            bool interactable = skill.use;
			Button button = UIManager.manager.tran.Find ("Role/ShowSkill/Selection").GetComponent<Button> ();
			bool canSelect = true;
            // Every skill except heart1's first is checked: if its introduce mentions 65级 or 85级,
            // its targetCount must equal player.art.
            if(StartBattle.player.heart1.skill1.id != skill.id)
            {
                int art = (int)StartBattle.player.art;
                if (skill.introduce.Contains("65级")|| skill.introduce.Contains("85级"))
                {
                    if (skill.targetCount != art)
                    {
                        canSelect = false;
                        HelloBmob.manager.ShowRollTip("无法使用其他门派的技能");
                    }
                }
            }
            // A skill with the same nickName as an equipped one is blocked, except 基本剑术, which may
            // fill several slots.
            if (StartBattle.player.skill.FirstOrDefault((Skill t) => t.nickName == skill.nickName)!=null && skill.nickName != "基本剑术")
            {
                HelloBmob.manager.ShowRollTip("技能列表已经有这个技能了");
                canSelect = false;
            }
            // At most one skill whose name contains 天罚 may be equipped.
            if (skill.nickName.Contains("天罚"))
            {
                if (StartBattle.player.skill.FirstOrDefault((Skill t) => t.nickName.Contains("天罚")) != null)
                {
                    HelloBmob.manager.ShowRollTip("技能列表已经有这个技能了");
                    canSelect = false;
                }
            }              
            // The checks only ever set canSelect to false, so any one failing disables the button.
            // A skill whose introduce contains 被动 is never selectable.
            if (skill.introduce.Contains("被动"))
                canSelect = false;
            button.interactable=canSelect;
			button.onClick.RemoveAllListeners ();
            button.onClick.AddListener(() => { SelectSkill(index, skill, interactable); });
		}
		// Selection is visible only in selection mode; the detail panel is always shown.
		UIManager.manager.tran.Find ("Role/ShowSkill/Selection").gameObject.SetActive (select);
		UIManager.manager.tran.Find ("Role/ShowSkill").gameObject.SetActive (true);
		UIManager.manager.UseText ("Role/ShowSkill/Name", skill.nickName);
		UIManager.manager.UseText ("Role/ShowSkill/Introduce", skill.introduce);
	}
    public void LevelHeart()
    {
       
    }

    void OpenSkillList(int index,bool state)
    {
        // A false state closes the whole Role/Skill panel rather than just the list.
        if (!state)
        {
            UIManager.manager.tran.Find("Role/Skill").gameObject.SetActive(false);
        }
        else
        {
            Transform skillList = UIManager.manager.tran.Find("Role/Skill/SkillList");
            var player = StartBattle.player;
            // The order fixes the mapping to SkillList children: heart n's skill k goes to child
            // (n-1)*4+(k-1), so heart3.skill2 is child 9. SkillList needs at least 36 children, or
            // GetChild throws.
            List<Skill> skills = new List<Skill>();
            skills.Add(player.heart1.skill1);
            skills.Add(player.heart1.skill2);
            skills.Add(player.heart1.skill3);
            skills.Add(player.heart1.skill4);
            skills.Add(player.heart2.skill1);
            skills.Add(player.heart2.skill2);
            skills.Add(player.heart2.skill3);
            skills.Add(player.heart2.skill4);
            skills.Add(player.heart3.skill1);
            skills.Add(player.heart3.skill2);
            skills.Add(player.heart3.skill3);
            skills.Add(player.heart3.skill4);
            skills.Add(player.heart4.skill1);
            skills.Add(player.heart4.skill2);
            skills.Add(player.heart4.skill3);
            skills.Add(player.heart4.skill4);
            skills.Add(player.heart5.skill1);
            skills.Add(player.heart5.skill2);
            skills.Add(player.heart5.skill3);
            skills.Add(player.heart5.skill4);
            skills.Add(player.heart6.skill1);
            skills.Add(player.heart6.skill2);
            skills.Add(player.heart6.skill3);
            skills.Add(player.heart6.skill4);
            skills.Add(player.heart7.skill1);
            skills.Add(player.heart7.skill2);
            skills.Add(player.heart7.skill3);
            skills.Add(player.heart7.skill4);
            skills.Add(player.heart8.skill1);
            skills.Add(player.heart8.skill2);
            skills.Add(player.heart8.skill3);
            skills.Add(player.heart8.skill4);
            skills.Add(player.heart9.skill1);
            skills.Add(player.heart9.skill2);
            skills.Add(player.heart9.skill3);
            skills.Add(player.heart9.skill4);

            for (int i = 0; i < 36; i++)
            {
            	// Declared inside the loop body so each lambda keeps its own skill, not the last
            	// one.
            	Skill _skill=skills [i];
                Button btn = skillList.GetChild(i).GetComponent<Button>();
                // Unlearned skills appear greyed out and cannot be clicked.
                btn.interactable = _skill.use;
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => { ShowSkill(_skill, true,index); });
                UIManager.manager.UseText(btn.GetComponentInChildren<Text>(), _skill.nickName);
            }
            UIManager.manager.tran.Find("Role/Skill/SkillList").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 选择某个技能
    /// </summary>
    void SelectSkill(int index, Skill _skill,bool interactable)
    {
        var player = StartBattle.player;
        Heart h=null ;
        if (player.heart1.heartIndex == _skill.heartIndex)
        {
            h = player.heart1;
        }
        if (player.heart2.heartIndex == _skill.heartIndex)
        {
            h = player.heart2;
        }
        if (player.heart3.heartIndex == _skill.heartIndex)
        {
            h = player.heart3;
        }
        if (player.heart4.heartIndex == _skill.heartIndex)
        {
            h = player.heart4;
        }
        if (player.heart5.heartIndex == _skill.heartIndex)
        {
            h = player.heart5;
        }
        if (player.heart6.heartIndex == _skill.heartIndex)
        {
            h = player.heart6;
        }
        if (player.heart7.heartIndex == _skill.heartIndex)
        {
            h = player.heart7;
        }
        if (player.heart8.heartIndex == _skill.heartIndex)
        {
            h = player.heart8;
        }
        if (player.heart9.heartIndex == _skill.heartIndex)
        {
            h = player.heart9;
        }        
        if (h == null)
        {
            HelloBmob.manager.ShowRollTip("此技能书暂未开放");
            return;
        }
        if(!h.use)
        {
            HelloBmob.manager.ShowTip("只有学习了" + h.nickName + "才可使用该技能");
            return;
        }
        if (!interactable)
        {
            HelloBmob.manager.ShowTip("你还没有学会这个技能");
            return;
        }
        // Replaces whatever skill occupied slot index, which comes from the Skill1 to Skill5
        // buttons as 0 to 4.
        StartBattle.player.skill[index] = _skill;
        OpenSkillList(index,false);
        UpdateSkill();
        HelloBmob.manager.ShowRollTip("更换技能成功");
		// Closes the heart list, the skill detail and the skill list, returns to the slot panel,
		// then saves.
		UIManager.manager.tran.Find ("Role/TheHeart").gameObject.SetActive (false);
		UIManager.manager.tran.Find ("Role/ShowSkill").gameObject.SetActive (false);
		UIManager.manager.tran.Find ("Role/Skill/SkillList").gameObject.SetActive (false);
		UIManager.manager.tran.Find ("Role/Skill").gameObject.SetActive (true);
        UIManager.manager.SaveGame(); 
    }

    /// <summary>
    /// 更新技能栏
    /// </summary>
    public void UpdateSkill()
    {
        UIManager.manager.UseText("Role/Skill/Skill1/Text", StartBattle.player.skill[0].nickName + StartBattle.player.skill[0].level + "级");
        UIManager.manager.UseText("Role/Skill/Skill2/Text", StartBattle.player.skill[1].nickName + StartBattle.player.skill[1].level + "级");
        UIManager.manager.UseText("Role/Skill/Skill3/Text", StartBattle.player.skill[2].nickName + StartBattle.player.skill[2].level + "级");
        UIManager.manager.UseText("Role/Skill/Skill4/Text", StartBattle.player.skill[3].nickName + StartBattle.player.skill[3].level + "级");
        UIManager.manager.UseText("Role/Skill/Skill5/Text", StartBattle.player.skill[4].nickName + StartBattle.player.skill[4].level + "级");
    }
}
