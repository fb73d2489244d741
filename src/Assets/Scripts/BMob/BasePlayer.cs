/*
 * Holds a player's equipment, socketed gems, nine heart levels, rebirth state and point pools, and
 * rebuilds every combat stat from them in CalculateBaseAttribute. That method zeroes the
 * accumulated stats and sums each used item and its gems through AddGems. It then turns the point
 * pools into base stats using per-art multipliers from the PlayerArt config text, applies rebirth
 * bonuses, sets the energy cap, scores combat power in GetCE and refreshes the UI. Setholelist
 * must run first whenever any used item has level 30 or more, because the gem step reads holelist.
 * LearnHeart and SetHeartMaxLevel change the heart state that the recalculation reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasePlayer : BaseRole {

    public float maxExp = 13;    //最大经验
    public float price;         //出售价格
    public int vip;		//vip


    public float attackCD = 0.5f;    //攻击cd
    public float findEnemy = 5f;    //战斗查找时间

    public float doubleExp = 1;     //双倍经验
    public float thirdExp = 1;      //三倍经验

    public float speExp = 1;     //男性双倍经验
    public float speGold = 1;



    /// <summary>
    /// Each Heart gets its own index. In this file heart1–heart3 scale equipment intensify attack,
    /// defence and hp, and heart4–heart6 scale base attack, defence and hp. Only heart1–heart8 add
    /// to the energy cap; heart9's level boosts gem values in AddGems.
    /// </summary>
    public Heart heart1 = new Heart(1);
    public Heart heart2 = new Heart(2);
    public Heart heart3 = new Heart(3);
    public Heart heart4 = new Heart(4);
    public Heart heart5 = new Heart(5);
    public Heart heart6 = new Heart(6);
    public Heart heart7 = new Heart(7);
    public Heart heart8 = new Heart(8);
    public Heart heart9 = new Heart(9);

    public Skill[] skill = new Skill[5];

    public bool cardlv;//会员卡是否过期
    public bool cardLV;//月卡



    public Rebirth artifact;            // 幻境宝物
    public Rebirth artifact2;            // 五毒宝石
    public string score;
    public int rank;
    public double fightspeed = 1.5;   //战斗速度
    /// <summary>
    /// Thirteen slots. Indices 0–11 line up with E1hole..E12hole through holelist. Index 12, the
    /// weapon, has no socket list, so the `i &lt; holelist.Count` test leaves its gems out.
    /// </summary>
    public Equipment[] equipmentlist = new Equipment[]{
	new Equipment(),   //头部
	new Equipment(),   //胸部
	new Equipment(),   //双肩
	new Equipment(),   //双腕
	new Equipment(),   //双手
	new Equipment(),   //腰
	new Equipment(),   //双腿
	new Equipment(),   //双靴
	new Equipment(),   //项链
	new Equipment(),   //戒指
	new Equipment(),   //耳环
	new Equipment(),   //脚链
        new Equipment(),    //武器
    };

    /// <summary>
    /// Equipment-only totals. CalculateBaseAttribute zeroes and rebuilds them; gems and point-based
    /// stats are never added here.
    /// </summary>
    public float eAttack;       // 装备攻击
    public float eDefence;      // 装备防御
    public float eDodge;    // 装备闪避
    public float eHitrate;  // 装备命中
    public float eHp;       // 装备生命
    public float eCrit;       // 装备暴击
    public float eCritRisistance;       // 装备暴击抵抗



    /// <summary>
    /// Every socket list starts with four placeholder Items because the gem step reads indices 0–3
    /// directly, so each list must keep at least four entries.
    /// </summary>
    public List<Item> E1hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };    //头部
    public List<Item> E2hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //胸部
    public List<Item> E3hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //双肩
    public List<Item> E4hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //双腕
    public List<Item> E5hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //双手
    public List<Item> E6hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //腰
    public List<Item> E7hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //双腿
    public List<Item> E8hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //双靴
    public List<Item> E9hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //项链
    public List<Item> E10hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //戒指
    public List<Item> E11hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //耳环
    public List<Item> E12hole = new List<Item>() { new Item(), new Item(), new Item(), new Item(), };     //脚链

    /// <summary>
    /// Stays null until Setholelist runs; each entry is the same list object as the matching EnHole
    /// field.
    /// </summary>
    public List<List<Item>> holelist;     //用于遍历列表

    /// <summary>
    /// 计算基础属性
    /// </summary>
    public void CalculateBaseAttribute()
    {
        // The config text is split on '#' into per-art sections, and section 0 is never read here.
        // Each section is comma-split, and fields 10–16 are later parsed as the attack, defence,
        // hp, hit, dodge, crit and crit-resist multipliers.
        string[] allArt = Resources.Load<TextAsset>("Config/PlayerArt").text.Split('#');
        string[] strList = null; //门派名字 攻击 防御 体力 身法 命中 生命

        switch (art)
        {
            case Art.ShaoLin:
                strList = allArt[1].Split(',');
                break;

            case Art.XingXiu:
                strList = allArt[2].Split(',');
                break;

            case Art.TianShan:
                strList = allArt[3].Split(',');
                break;

            case Art.MingJiao:
                strList = allArt[4].Split(',');
                break;

            case Art.MuRong:
                strList = allArt[5].Split(',');
                break;

            // GaiBang and any other value, Art.NONE included, all use section 6.
            case Art.GaiBang:
            default:
                strList = allArt[6].Split(',');
                break;
        }

        // Every stat below is built up with +=, so it must start from zero here or a second call
        // would double it. critTime alone restarts at a base of 1.5.
        attack = 0;
        defence = 0;
        dodge = 0;
        hitRate = 0;
        maxHp = 0;
        crit = 0;
        critRisistance = 0;
        strongPoint = 0;
        bodyPoint = 0;
        healthPoint = 0;
        staminaPoint = 0;
        baseAttack = 0;         //单纯属性上面带给的攻击
        baseDefence = 0;        //单纯属性上面带给的防御
        baseDodge = 0;          //单纯属性上面带给的闪避
        baseHitrate = 0;        //单纯属性上面带给的命中
        baseHp = 0;             //单纯属性上面带给的生命
        baseCrit = 0;             //单纯属性上面带给的暴击
        baseCritRisistance = 0;             //单纯属性上面带给的暴击抵抗
        eAttack = 0;
        eDefence = 0;
        eDodge = 0;
        eHitrate = 0;
        eHp = 0;
        eCrit = 0;
        eCritRisistance = 0;
        goldAttack = 0;
        woodAttack = 0;
        waterAttack = 0;
        fireAttack = 0;
        earthAttack = 0;
        goldDefence = 0;
        woodDefence = 0;
        waterDefence = 0;
        fireDefence = 0;
        earthDefence = 0;
        RegoldDefence = 0;
        RewoodDefence = 0;
        RewaterDefence = 0;
        RefireDefence = 0;
        ReearthDefence = 0;
        allPoint = 0;
        critTime = 1.5f;
        hpAbsorb = 0;

        for (int i = 0; i < equipmentlist.Length; i++)
        {
            Equipment equip = equipmentlist[i];
            // Empty or unused slots contribute nothing, including their gems.
            if (equip == null || string.IsNullOrEmpty(equip.id) || !equip.use)
                continue;

            strongPoint += equip.strongPoint;
            healthPoint += equip.healthPoint;
            staminaPoint += equip.staminaPoint;
            bodyPoint += equip.bodyPoint;

            allPoint += equip.allPoint;

            // Only the intensify part is scaled by a heart. For example, intensifyAttack 100,
            // attack 50 and heart1 level 10 give 100 × 1.05 + 50 = 155. Defence gains 1% per
            // heart2 level and hp 0.5% per heart3 level; dodge, hit and crit are unscaled.
            eAttack += (equip.intensifyAttack * (1 + heart1.currentLevel * 0.005f) + equip.attack);
            eDefence += (equip.intensifyDefence * (1 + heart2.currentLevel * 0.01f) + equip.defence);
            eDodge += (equip.intensifyDodge + equip.dodge);
            eHitrate += (equip.intensifyHitrate + equip.hitRate);
            eHp += (equip.intensifyHp * (1 + heart3.currentLevel * 0.005f) + equip.maxHp);
            eCrit += (equip.intensifyCrit + equip.crit);
            eCritRisistance += equip.critRisistance;

            goldAttack += equip.goldAttack;
            woodAttack += equip.woodAttack;
            waterAttack += equip.waterAttack;
            fireAttack += equip.fireAttack;
            earthAttack += equip.earthAttack;
            goldDefence += equip.goldDefence;
            woodDefence += equip.woodDefence;
            waterDefence += equip.waterDefence;
            fireDefence += equip.fireDefence;
            earthDefence += equip.earthDefence;

            critTime += equip.critTime;
            hpAbsorb += equip.hpAbsorb;

            //计算镶嵌的宝石
            if (equip.level >= 30 && i < holelist.Count)
            {
                Item stone = holelist[i][0];
                if (stone != null && stone.use)
                {
                    AddGems(stone);
                }
                stone = holelist[i][1];
                if (stone != null && stone.use)
                {
                    AddGems(stone);
                }
                stone = holelist[i][2];
                if (stone != null && stone.use)
                {
                    AddGems(stone);
                }
                stone = holelist[i][3];
                if (stone != null && stone.use)
                {
                    AddGems(stone);
                }
            }
        }
		// rb's integer value sets the tiers below: above 0 adds a percentage bonus, above 1 adds
		// 384 points here, above 2 adds flat elemental values. The tiers stack.
		int rebirth = (int)rb;
		if (rebirth > 1) {
			allPoint += 384f;
		}
        // Example: answerScore 3 adds 30 to allPoint.
        allPoint += answerScore * 10;//答题奖励永久加属性

        // allPoint raises all four pools equally; with allPoint 414, each pool gains 414.
        strongPoint += allPoint;
        healthPoint += allPoint;
        staminaPoint += allPoint;
        bodyPoint += allPoint;

        // Each base stat is its pool times a config multiplier, and attack, hp and defence also
        // gain 1% per heart4, heart6 or heart5 level. Example: strongPoint 1000, field 10 = 2.5
        // and heart4 level 20 give 1.2 × 2.5 × 1000 = 3000.
        baseAttack = (1 + heart4.currentLevel * 0.01f) * float.Parse(strList[10]) * strongPoint;
        baseHp = (1 + heart6.currentLevel * 0.01f) * float.Parse(strList[12]) * healthPoint;
        baseDefence = (1 + heart5.currentLevel * 0.01f) * float.Parse(strList[11]) * staminaPoint;
        baseHitrate = float.Parse(strList[13]) * bodyPoint;
        baseDodge = float.Parse(strList[14]) * bodyPoint;
        baseCrit = float.Parse(strList[15]) * bodyPoint;
        baseCritRisistance = float.Parse(strList[16]) * bodyPoint;

        // Uses += so that attack and the others keep what AddGems already added.
        attack += eAttack + baseAttack;
        defence += eDefence + baseDefence;
        dodge += eDodge + baseDodge;
        hitRate += eHitrate + baseHitrate;
        maxHp += eHp + baseHp;
        crit += eCrit + baseCrit;
        critRisistance += eCritRisistance + baseCritRisistance;

        // These percentages apply to the full totals, including equipment and gems. Example:
        // MingJiao defence 2000 becomes 2210. The switch has no default, so Art.NONE gets no
        // bonus.
        if (rebirth > 0)
        {
            switch (art)
            {
                case Art.ShaoLin:
                    hitRate *= 1.05f;
                    crit *= 1.05f;
                    break;
                case Art.XingXiu:
                    attack *= 1.07f;
                    defence *= 1.07f;
                    maxHp *= 1.07f;
                    break;
                case Art.TianShan:
                    attack *= 1.07f;
                    crit *= 1.05f;
                    break;
                case Art.MingJiao:
                    defence *= 1.105f;
                    maxHp *= 1.105f;
                    break;
                case Art.MuRong:
                    hitRate *= 1.04f;
                    dodge *= 1.04f;
					crit*=1.035f;
                    break;
                case Art.GaiBang:
                    dodge *= 1.02f;
                    attack *= 1.02f;
                    defence *= 1.02f;
                    maxHp *= 1.02f;
                    hitRate *= 1.02f;
					crit*=1.02f;
                    break;
            }
        }
        // Flat elemental values added after the percentage step, so they are never multiplied.
        if (rebirth > 2)
        {

			switch(art)
			{
			case Art.ShaoLin:    //金攻石
				goldAttack += 5000;
                goldDefence += 2316;
				break;
			case Art.XingXiu:    //木攻石
				woodAttack+=5000;
				woodDefence+=2316;
				break;
			case Art.TianShan:    //水攻石
				waterAttack+=5000;
				waterDefence+=2316;
				break;
			case Art.MingJiao:    //火攻石
				fireAttack+=5000;
				fireDefence+=2316;
				break;
			case Art.MuRong:    //土攻石
				earthAttack+=5000;
				earthDefence+=2316;
				break;
			case Art.GaiBang:
				goldAttack+=1600;
				woodAttack+=1600;
				waterAttack+=1600;
				fireAttack+=1600;
				earthAttack+=1600;
                goldDefence += 500;
                woodDefence += 500;
                waterDefence += 500;
                fireDefence += 500;
                earthDefence += 500;

                break;
			}
			
        }

        // heart9 is left out of the sum. Example: a total of 10 levels gives maxenergy 86400.23 +
        // 3008.4 = 89408.63 and excessenergy about 1.0596.
        float tempLv = heart1.currentLevel + heart2.currentLevel + heart3.currentLevel + heart4.currentLevel + heart5.currentLevel + heart6.currentLevel + heart7.currentLevel + heart8.currentLevel;
        maxenergy = 86400.23f + 300.84f * tempLv;
        excessenergy = 1 + tempLv * 0.005960784f;

        // GetCE runs before the hpAbsorb scaling, so combat power uses maxHp without it. hp is
        // then refilled to the scaled maximum.
        GetCE();
        maxHp *= (1f + hpAbsorb);
        hp = maxHp;

        // Needs UIManager.manager to exist whenever this method is called.
        UIManager.manager.UpdateTopUI();
        UIManager.manager.UpdatePlayerInformation();
    }

    /// <summary>
    /// 得到战力值
    /// </summary>
    private void GetCE()
    {
        // A weighted sum of pools, stats and elemental values. critTime, hpAbsorb and
        // critRisistance are not scored. Example: crit 3 alone adds 99.99.
        ce = maxHp * 0.05f +
    healthPoint * 2.22f +
    bodyPoint * 5 +
    strongPoint * 2.22f +
    staminaPoint * 2.22f +

    attack * 0.27f +
    defence * 0.27f +

    goldAttack *2.22f +
    woodAttack *2.22f +
    waterAttack *2.22f +
    fireAttack * 2.22f +
    earthAttack * 2.22f +
    goldDefence * 3.04f +
    woodDefence * 3.04f +
    waterDefence * 3.04f +
    fireDefence * 3.04f +
    earthDefence * 3.04f +

     hitRate * 0.25f +
     crit * 33.33f +
     dodge * 0.74f +
    RegoldDefence * 1.74f +
    RewoodDefence * 1.74f +
    RewaterDefence * 1.74f +
    RefireDefence * 1.74f +
    ReearthDefence * 1.74f;
    }

    /// <summary>
    /// 加入宝石
    /// </summary>
    /// <param name="gem"></param>
    private void AddGems(Item gem)
    {
        // The multiplier comes from the heart9 of StartBattle.player, not of this instance.
        // Example: a learned heart9 at level 15 gives 1.15, so a gem with hole1 200 adds 230.
        float plusageamount = 1;
        if (StartBattle.player.heart9.use)
        {
            plusageamount = 1 + StartBattle.player.heart9.currentLevel * 0.01f;
        }
        // Gems are matched by substring of nickName and the first match in this order wins; a name
        // matching none adds nothing. hole1 is the main amount, and a value left at −1 would lower
        // the stat.
        if(gem.nickName.Contains("生命宝石"))
        {
            maxHp += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("体力宝石"))
        {
            healthPoint += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("身法宝石"))
        {
            bodyPoint += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("力量宝石"))
        {
            strongPoint += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("耐力宝石"))
        {
            staminaPoint += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("攻击宝石"))
        {
            attack += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("防御宝石"))
        {
            defence += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("金攻石"))
        {
            goldAttack += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("木攻石"))
        {
            woodAttack += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("水攻石"))
        {
            waterAttack += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("火攻石"))
        {
            fireAttack += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("土攻石"))
        {
            earthAttack += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("金防石"))
        {
            goldDefence += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("木防石"))
        {
            woodDefence += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("水防石"))
        {
            waterDefence += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("火防石"))
        {
            fireDefence += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("土防石"))
        {
            earthDefence += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("金晶石"))
        {
            goldAttack += gem.hole1 * plusageamount;
            RegoldDefence += gem.hole2 * plusageamount;
        }
        else if (gem.nickName.Contains("木晶石"))
        {
            woodAttack += gem.hole1 * plusageamount;
            RewoodDefence += gem.hole2 * plusageamount;
        }
        else if (gem.nickName.Contains("水晶石"))
        {
            waterAttack += gem.hole1 * plusageamount;
            RewaterDefence += gem.hole2 * plusageamount;
        }
        else if (gem.nickName.Contains("火晶石"))
        {
            fireAttack += gem.hole1 * plusageamount;
            RefireDefence += gem.hole2 * plusageamount;
        }
        else if (gem.nickName.Contains("土晶石"))
        {
            earthAttack += gem.hole1 * plusageamount;
            ReearthDefence += gem.hole2 * plusageamount;
        }
        else if (gem.nickName.Contains("命中宝石"))
        {
            hitRate += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("暴击宝石"))
        {
            crit += gem.hole1 * plusageamount;
        }
        else if (gem.nickName.Contains("闪避宝石"))
        {
            dodge += gem.hole1 * plusageamount;
        }
    }

    /// <summary>
    /// 学心法
    /// </summary>
    /// <param name="heart">心法</param>
    /// <returns></returns>
    public bool LearnHeart(Heart heart, bool check = false)
    {
        // The level check runs before the already-learned check, and each failure shows a tip and
        // returns false. With check true, the method only validates and never sets use.
        if (this.level < heart.learnLevel)
        {
            HelloBmob.manager.ShowTip("需要" + heart.learnLevel + "级才能学习", false);
            return false;
        }
        else if (heart.use)
        {
            HelloBmob.manager.ShowTip("你已经学会了此心法无需再学习", false);
            return false;
        }
        if (!check)
        {
            heart.use = true;
        }
        return true;
    }

    /// <summary>
    /// 开启holelist列表 用于方便遍历
    /// </summary>
    public void Setholelist()
    {
        // Builds a new list on each call, ordered so index n matches equipmentlist[n] for the
        // twelve socketed slots. It holds references, so edits through holelist change the EnHole
        // fields.
        holelist = new List<List<Item>>();
        holelist.Add(E1hole);
        holelist.Add(E2hole);
        holelist.Add(E3hole);
        holelist.Add(E4hole);
        holelist.Add(E5hole);
        holelist.Add(E6hole);
        holelist.Add(E7hole);
        holelist.Add(E8hole);
        holelist.Add(E9hole);
        holelist.Add(E10hole);
        holelist.Add(E11hole);
        holelist.Add(E12hole);
    }
    /// <summary>
    /// 设定心法修炼级别
    /// </summary>
    /// <param name="hmlv"></param>
    public void SetHeartMaxLevel(int hmlv)
    {
        // Sets the same cap on all nine hearts; currentLevel is not clamped here.
        heart1.maxLevel = hmlv;
        heart2.maxLevel = hmlv;
        heart3.maxLevel = hmlv;
        heart4.maxLevel = hmlv;
        heart5.maxLevel = hmlv;
        heart6.maxLevel = hmlv;
        heart7.maxLevel = hmlv;
        heart8.maxLevel = hmlv;
        heart9.maxLevel = hmlv;
    }

}
