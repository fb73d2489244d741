/*
 * Builds one equipment item and runs its upgrade screens. CreatEquipment rolls a quality tier,
 * then keeps a random subset of stat columns from one row of the "Config/Equipment" text asset,
 * picked by level. Customized fills every column from the same row at quality 1. Both set a name
 * and a combat score (GetCe), then take an ID from UIManager. Intensify, Inlay and Inscription
 * fill panels under the given Transform and attach button handlers that change this item, the
 * player's gold, the knapsack and StartBattle.player.holelist, then save. Any change to
 * intensifyLevel or inscription must be followed by IntensifyFinish, which rebuilds the intensify*
 * stats from the base stats.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;


[Serializable]
public class Equipment : BaseItem {

    public float reducelevel;
    public bool playerMade;
    public string qualityName;

    public float buyPrice;

    public float holeCount;

    /// <summary>
    /// Leaves every field at its declared default; the item only gets stats, a name and an ID from
    /// CreatEquipment or Customized.
    /// </summary>
    public Equipment()
	{
		
	}

    /// <summary>
    /// Starts at 100; nothing in this class changes it.
    /// </summary>
    public float durability = 100;
    /// <summary>
    /// Set to the made argument by CreatEquipment, or to the player's nickName by Customized when
    /// made is 0.
    /// </summary>
    public string madein=string.Empty;
    /// <summary>
    /// Overwritten by Recovery with quality * level * 100, so the default of 100 only holds until
    /// the item is sold.
    /// </summary>
    public float sellingPrice = 100;
/// <summary>
/// 创建产生装备的方法
/// </summary>
/// <param name="_madeType">["0"-"11"]装备的类型</param>
/// <param name="lv">装备的等级如：10，//20，//....</param>
/// <param name="made">制造者，不用管</param>
/// <param name="mq">玩家花钱创造的，不用管[0-9]</param>
/// <param name="god">玩家花钙金字包儿创造的。[0-1]</param>
/// <param name="star">自定义留用[不用管]</param>
/// <param name="qq">自定义留用[不用管]</param>
public void CreatEquipment(int _madeType,int lv,string made="",int mq=-1,bool god=false,int star=-1,float qq=-1) {//创建装备的方法

    // Levels below 10 leave the item untouched, because no config row or tier is chosen for them.
    if(lv<10)
    {
        return;
    }
    // Rounds down to a multiple of ten, so 47 becomes 40; the config row used later is lv / 10,
    // which makes 40 pick row 4.
    lv -= lv % 10;

    if(!string.IsNullOrEmpty(made))
    {
        this.madein = made;
    }
    // sum is the upper bound of the quality roll, and lowering it cuts off the weaker tiers. With
    // mq 2 (sum 5000) tier 1 is never reached; with mq 3 (3000) tiers 1 and 2 are gone; with mq 4
    // (1100) only tier 4 and above remain; with mq 5 (500) only tier 5 and above remain. Any other
    // mq keeps the full 10000 range.
    float sum = 10000;
    if(mq == 2)
        {
            sum = 5000;


        }
        else if(mq == 3)
        {
            sum = 3000;
          
        }
        else if(mq == 4)
        {
            sum = 1100;
           
        }
        else if(mq == 5 )
        {
            sum = 500;
        }
        else
        {
            sum = 10000;
        }

    // A god item overrides mq and narrows the roll to the band of the top tier.
    if(god)
        {
            sum = 16;
        }



        // The roll is a float in [0, sum] and is matched against fixed bands below. Each band's
        // width out of 10000 is its weight: for example, 16 in 10000 for tier 9 and 5000 in 10000
        // for tier 1 when sum is 10000.
        float itemTotal = UnityEngine.Random.Range(0, sum);//装备命中注定的品质
        if(star==-1)
        {
            // Each band sets the star count shown in qualityName and a quality multiplier from
            // 1.28 down to 0.65. For example, a roll of 2500 lands in [1100, 3000), which gives 3
            // stars and quality 0.71.
            if(itemTotal>=0&&itemTotal<16)
            {
                GetQualityName(9 );
                this.quality = 1.28f;
            }
            else if(itemTotal>=16&&itemTotal<24)
            {
                GetQualityName(8 );
                this.quality = 1.13f;

            }
            else if(itemTotal>=24&&itemTotal<40)
            {
                GetQualityName(7 );
                this.quality = 1.01f;
            }
            else if(itemTotal>=40&&itemTotal<200)
            {
                GetQualityName(6 );
                this.quality = 0.89f;
            }
            else if(itemTotal>=200&&itemTotal<500)
            {
                 GetQualityName(5 );
                this.quality = 0.83f;
            }
            else if(itemTotal>=500&&itemTotal<1100)
            {

                GetQualityName(4 );
                this.quality = 0.77f;

            }
            else if(itemTotal >= 1100 && itemTotal < 3000 )
            {

                GetQualityName(3 );
                this.quality = 0.71f;
 
            }
            else if( itemTotal >= 3000 && itemTotal < 5000 )
            {

                GetQualityName(2 );
                this.quality = 0.68f;


            }
            else
            {
              GetQualityName(1 );
                this.quality =0.65f;


            }

        }
        else
        {//预留的
            // When star is given, the caller chooses the tier and passes the quality directly as
            // qq, and the roll above is ignored.
            GetQualityName(star);
            quality = qq;

        }
        // god adds 5% on top of the tier value, so 1.28 becomes 1.344. Otherwise quality gets a
        // jitter of at most ±0.05%.
        if(god)
        {
            this.quality *= 1.05f;
        }
        else
        {
            this.quality *= (float)UnityEngine.Random.Range(0.9995f,1.0005f);
        }

        // att holds a value that is read once and then copied into several stats.
        float att = 0;//临时变量用于运算

        // The three lists hold column indices into the config row: element stats, secondary stats,
        // and the primary points 14–18. AssignAtt replaces or trims them at random, and only the
        // indices that survive get a value below.
        List<int> _removeUp = new List<int>();
        List<int> _removeCenter = new List<int>();
        List<int> none = new List<int>() { 14, 15, 16, 17, 18 };
        // Splits the asset on '#' and takes row lv / 10, then splits that row on ','. Column 2 is
        // the name prefix and columns 3–7 the base stats. Columns 8–13 are the random secondaries,
        // 14–18 the points, and 23/24 the element attack/defence values. A level beyond the last
        // row makes the index throw.
        string[] arrtibute = Resources.Load<TextAsset>("Config/Equipment").text.Split('#')[lv / 10].Split(',');
        // Cleared so that GetCe, at the end, starts from a fresh total.
        ce = 0;
        if(_madeType == 0 || _madeType == 1 || _madeType == 2 || _madeType == 3  )
        {

            // Types 0–3 get the attack-side candidate columns: elements 23–31 (odd) and
            // secondaries 8–10.
            AssignAtt(true, ref _removeUp, ref _removeCenter, ref none,god);


            if(_madeType == 0 || _madeType == 1)
            {

                // Each type adds its own offset to lv, so one config row yields items of different
                // levels. Rings and amulets are lv + 5.
                type = _madeType == 0 ? "戒" : "护符"; ;
                level = lv + 5;
                // Example: with column 3 equal to 20 and quality 0.77, baseAttack = 20 * 0.77 *
                // 1.67 ≈ 25.72.
                baseAttack = float.Parse(arrtibute[3])*this.quality*1.67f;



            }
            else if(_madeType == 2)
            {
                type = "剑";

                level = lv;


                // The sword uses the same column as rings, but at four times the value.
                this.baseAttack = float.Parse(arrtibute[3])*4*this.quality*1.67f;
 
            }
            else if(_madeType == 3)
            {
                type = "链";

                level = lv+8;

                // Only hit rate is scaled by quality and 1.67; baseDodge is taken raw from column
                // 6.
                baseHitrate = float.Parse(arrtibute[7])*this.quality*1.67f;
                baseDodge = float.Parse(arrtibute[6]);
            }
           
            // A secondary stat is set only if its column survived AssignAtt. Monitor writes column
            // × quality into the field passed by ref.
            if(_removeCenter.Contains(8))
                    Monitor(ref attack, arrtibute[8]);
            if(_removeCenter.Contains(9))
                    Monitor(ref hitRate, arrtibute[9]);
            if(_removeCenter.Contains(10))
                    Monitor(ref crit, arrtibute[10]);

            // The intensify copies start equal to the base stats, so a fresh item's shown stats
            // match its base until IntensifyFinish recomputes them. baseCrit is not set in this
            // method and is copied as it stands.
            intensifyAttack = baseAttack;
            intensifyHitrate = baseHitrate;
            intensifyDodge = baseDodge;
            intensifyCrit = baseCrit;

            // One value from column 23 is shared by every element attack whose index survived, so
            // all kept elements get the same amount.
            att = float.Parse(arrtibute[23])*this.quality;
            if(_removeUp.Contains(23))
                goldAttack = att;
            if(_removeUp.Contains(25))
                woodAttack = att;
            if(_removeUp.Contains(27))
                waterAttack = att;
            if(_removeUp.Contains(29))
                fireAttack = att;
            if(_removeUp.Contains(31))
                     earthAttack = att;
        }
        else if(_madeType == 4 || _madeType == 5 || _madeType == 6 || _madeType == 7  ) 
        {

            // Types 4–7 get the defence-side candidates: elements 24–32 (even) and secondaries
            // 11–13.
            AssignAtt(false, ref _removeUp, ref _removeCenter, ref none,god);
            // The multiplier scales defence and HP per slot. Shoes (type 7) keep 1.
            float multiple=1;
            if(_madeType == 4)
            {

                type = "裤";

                level = lv+6;

                multiple = 1.26f;


            }
            else if(_madeType == 5)
            {
                type = "衣";
                level = lv+8;

                multiple = 1.75f;

              
            }
            else if(_madeType == 6)
            {
                type = "帽";
                level = lv+2;

                multiple = 1.15f;
 

            }
            else if(_madeType == 7)
            {
                type = "鞋";
                level = lv+4;
            }



            // The (int) cast applies to the parsed value before the multiplication, so "12.7"
            // becomes 12, which is then multiplied by multiple, quality and 1.67.
            baseDefence = (int)float.Parse(arrtibute[4])*multiple*this.quality*1.67f;
            baseHp = float.Parse(arrtibute[5])*multiple*this.quality*1.67f;

                if(_removeCenter.Contains(11))
                    Monitor(ref defence, arrtibute[11]);
                if(_removeCenter.Contains(12))
                    Monitor(ref maxHp, arrtibute[12]);
                if(_removeCenter.Contains(13))
                    Monitor(ref dodge, arrtibute[13]);
           
            intensifyDefence = baseDefence;
            intensifyHp = baseHp;

                // As on the attack side, one value from column 24 goes to every element defence
                // that survived.
                att = float.Parse(arrtibute[24])*this.quality;
                if(_removeUp.Contains(24))
                    goldDefence = att;
                if(_removeUp.Contains(26))
                    woodDefence = att;
                if(_removeUp.Contains(28))
                    waterDefence = att;
                if(_removeUp.Contains(30))
                    fireDefence = att;
                if(_removeUp.Contains(32))
                     earthDefence = att;
        }
         // att is reused for the primary points, which are shared by both branches above.
         att = 0;

                // Column 14 is read whether or not any of 14–16 survived. Strength, stamina and
                // health share that one value, and each is assigned only if its index is still in
                // none.
                Monitor(ref att, arrtibute[14]);
                if(none.Contains(14))
                    strongPoint = att;
                if(none.Contains(15))
                    staminaPoint = att;
                if(none.Contains(16))
                    healthPoint = att;
                // Body and all-points read their own columns, 17 and 18, through Monitor, and only
                // when kept.
                if(none.Contains(17))
                    Monitor(ref bodyPoint, arrtibute[17]);
                if(none.Contains(18))
                    Monitor(ref allPoint, arrtibute[18]);
         
         

        madeType = _madeType;
        // The display name is the row's prefix from column 2 joined to the type word set above;
        // oldName keeps a copy of it.
        nickName = arrtibute[2] + type;

        oldName = nickName;
        // bigtype is set to 1 here and in Customized.
        bigtype = 1;
        // MBShop skips the gem-socket part of GetCe, so a new item's score covers only its own
        // stats.
        GetCe(ItemState.MBShop);

        // Each item gets a new ID from UIManager, and use starts false.
        this.id = UIManager.manager.GetID();
        use = false;




    }//加载该装备属性的方法

    //保证属性在一定范围之内的
    private void Monitor(ref float att,string num) {

        // If quality is outside [0.6, 1.5], it is re-rolled to 0.61–0.7 and stored on the item.
        // That changes the multiplier for every stat computed after this call, and for
        // IntensifyFinish too. For example, a qq of 2 passed with star ends up in that low range
        // once Monitor runs.
        float att1 = float.Parse(num);
        if (this.quality>1.5||this.quality<0.6) 
        {
            this.quality=UnityEngine.Random.Range(0.61f,0.7f);
        }
        att = att1 * this.quality;
    }
    //强化完成
    public void IntensifyFinish() {
        // The levelup table is keyed by the string of intensifyLevel + 2, so level 5 reads entry
        // "7".
        LevelUp levelup = UIManager.manager.Loadconfig.levelup[(this.intensifyLevel + 2).ToString()];
        if (madeType == 0 || madeType == 1 || madeType == 2) {
            // Stats are always rebuilt from the base values and not from the current intensify
            // values, so calling this twice gives the same result. An inscription adds a flat 10%
            // after the level factor.
            this.intensifyAttack = this.baseAttack * levelup.intensifyValue;
            if (inscription == 1)
            {
                this.intensifyAttack *= 1.1f;
            }

        }
        else if (madeType == 3) {
            this.intensifyHitrate = this.baseHitrate * levelup.intensifyValue;
            if (inscription == 1)
            {
                this.intensifyHitrate *= 1.1f;
            }
            this.intensifyDodge = this.baseDodge * levelup.intensifyValue;
            if (inscription == 1)
            {
                this.intensifyDodge *= 1.1f;
            }

        }
        else if (madeType == 4 || madeType == 5 || madeType == 6 || madeType == 7 ) {
            this.intensifyDefence = this.baseDefence * levelup.intensifyValue;
            if (inscription == 1)
            {
                this.intensifyDefence *= 1.1f;
            }
            this.intensifyHp = this.baseHp * levelup.intensifyValue;
            if (inscription == 1)
            {
                this.intensifyHp *= 1.1f;
            }
        }
        // OnBody makes GetCe add the socketed gems of this madeType. The top UI is then refreshed
        // so the player's totals follow.
        GetCe(ItemState.OnBody);
        UIManager.manager.UpdateTopUI(true, true);

    }


    /// <summary>
    /// 强化
    /// </summary>
    public void Intensify(Transform tran, List<Item> list) {
        // Only madeType 0–7 can be intensified, and below level 35 the panel is not opened.
        if (madeType < 0 || madeType > 7) 
        {
            HelloBmob.manager.ShowRollTip("特殊装备不能强化");
            return;
        }

        if (level < 35) 
        {
            HelloBmob.manager.ShowRollTip("35级以上的装备才能强化");
            return;
        }
        LevelUp levelup;
        Item intensifyProp;
        bool haveprop;
        // The three out values are locals captured by the handlers below. The Sure handler
        // reassigns them at its end, so the next click sees the new level's cost, rate and stone.
        UpdateIntensifySituation(tran, list, out levelup, out intensifyProp, out haveprop);

        Button add = tran.Find("ShowObject/IntensifyEquipment/AddSpecial").GetComponent<Button>();
        add.onClick.RemoveAllListeners();
        Item intensifystone = null;
        // Lists helper items of smalltype 12 or 13 with a positive count in up to eight slots,
        // UsePropItem0–7. Slots past the list are hidden, and helpers beyond the eighth are not
        // offered.
        add.onClick.AddListener(delegate()
        {
            tran.Find("ShowObject/IntensifyEquipment/AddPanel").gameObject.SetActive(true);
            List<Item> stonelist = list.FindAll(t => (t.smalltype == 13 || t.smalltype == 12) && t.count > 0);
            if (stonelist.Count < 1)
            {
                HelloBmob.manager.ShowRollTip("没有可用的辅助道具");
                tran.Find("ShowObject/IntensifyEquipment/AddPanel").gameObject.SetActive(false);
                return;
            }
            for (int i = 0; i < 8; i++)
            {
                bool open=false;
                Transform item = tran.Find("ShowObject/IntensifyEquipment/AddPanel/UsePropItem" + i);
                if (stonelist.Count > i)
                {
                    Item oldproping = stonelist[i];
                    item.GetComponentInChildren<Text>().text = oldproping.nickName + " * " + oldproping.count;
                    Button switchEquip = item.GetComponent<Button>();
                    switchEquip.onClick.RemoveAllListeners();
                    switchEquip.onClick.AddListener(delegate()
                    {
                        // The chosen helper is passed by ref to DepthClone.Clone and then stored
                        // in intensifystone, which the Sure handler reads.
                        DepthClone.Clone<Item>(ref oldproping);
                        intensifystone = oldproping;
                        item.parent.gameObject.SetActive(false);
                        tran.Find("ShowObject/IntensifyEquipment/SpecialProp").GetComponent<Text>().text = "特殊道具:" + oldproping.nickName;

                    });
                    open = true;
                }
                item.gameObject.SetActive(open);
            }
        });
        Button sure = tran.Find("ShowObject/IntensifyEquipment/Sure").GetComponent<Button>();
        sure.onClick.RemoveAllListeners();
        sure.onClick.AddListener(delegate()
        {
            // The checks run in order: the cap of 15, then the stone, then gold, then a depleted
            // helper. The first that fails shows a tip and spends nothing.
            if(this.intensifyLevel>=15)
            {
                HelloBmob.manager.ShowRollTip("已经强化到极限了");

                return;

            }
            if (!haveprop)
            {
                HelloBmob.manager.ShowRollTip("缺少材料 强化石");
                return;
            }
            if (StartBattle.player.gold < levelup.intensifyGold)
            {
                HelloBmob.manager.ShowRollTip("强化费用不足");
                return;
            }

            if (intensifystone != null && intensifystone.count < 0)
            {
                intensifystone = null;
                HelloBmob.manager.ShowRollTip("道具已经消耗完毕");
                return;
            }
            // Gold is charged before the outcome is known, so a failed attempt still costs
            // intensifyGold.
            StartBattle.player.AddGold(-levelup.intensifyGold,147);
            // Both bounds are int literals, so this is the int overload and gives 0–99. A rate of
            // 60 succeeds on 0–59, which is a 60% chance.
            float random = UnityEngine.Random.Range(0, 100);


            // A helper of smalltype 12 is a scroll: it sets or raises the level with no roll, and
            // unknown names are rejected. The roll branches below run only when no such scroll is
            // used.
            if (intensifystone != null && intensifystone.smalltype == 12 && intensifystone.count > 0)
            {
                bool start=true;
                if(intensifystone.nickName=="卷轴·强化+1")
                {
                    this.intensifyLevel++;
                }
               else if(intensifystone.nickName=="卷轴·强化10")
                {
                    this.intensifyLevel = 10;
                }
                else if(intensifystone.nickName=="卷轴·强化11")
                {
                    this.intensifyLevel = 11;
                }
                 else if(intensifystone.nickName=="卷轴·强化12")
                {
                    this.intensifyLevel = 12;
                }
                    else if(intensifystone.nickName=="卷轴·强化13")
                {
                    this.intensifyLevel = 13;
                }
                    else if(intensifystone.nickName=="卷轴·强化14")
                {
                    this.intensifyLevel = 14;
                }
                    else if(intensifystone.nickName=="卷轴·强化15")
                {
                    this.intensifyLevel = 15;
                } else
                {
                  
                    HelloBmob.manager.ShowRollTip("未知道具"+intensifystone.nickName);
                    start = false;
                }
                if(start)
                {
                    IntensifyFinish();
                    // After the scroll takes effect, the knapsack call with false is made for the
                    // scroll and its local count is lowered. This is the same knapsack call the
                    // stone gets at the end of every attempt.
                    UIManager.manager.knapsack.AddItem(intensifystone, false, 1,56);
                    intensifystone.count--;
                    HelloBmob.manager.ShowRollTip("使用 "+intensifystone.nickName+" 成功");
                }
               
                
            }
            else if (random < levelup.intensifyRate)
            {
                HelloBmob.manager.ShowRollTip("强化成功");
                intensifyLevel++;
                IntensifyFinish();

            }
            else
            {

                string tip = "强化失败";
                // Failures up to level 9 only show a tip. Above 9 a second 0–99 roll is made:
                // 91–99 (9%) drops one level, and values above bombvalue but at most 90 break the
                // item.
                if (intensifyLevel > 9)
                {
                    random = UnityEngine.Random.Range(0, 100);
                    // bombvalue = 100 − level^1.5. At level 10 it is about 68.38, so rolls 69–90
                    // (22%) break the item; at level 14 it is about 47.62, so rolls 48–90 do.
                    float bombvalue = (100 - Mathf.Pow(intensifyLevel, 1.5f));
                    if (random > 90)
                    {
                        intensifyLevel--;
                        tip += "掉一级";
                    }
                    else if (random > bombvalue)
                    {
                        tip += "装备坏掉了";

                        
                        // The protecting helper is fetched again from the bag by name. If it still
                        // has a positive count, the item is kept and only the tip changes.
                        if (intensifystone != null && intensifystone.nickName == "防爆符")
                        {
                             intensifystone = UIManager.manager.GetBagItem("防爆符");

                            if(intensifystone!=null&&intensifystone.count>0)
                            {
                                tip += "防爆符 生效";
                                
                            }
                            else
                            {

                                // Without protection, the knapsack is called to unequip and then
                                // to remove this equipment (both with false), and the intensify
                                // panel is closed.
                                UIManager.manager.knapsack.UseEquipment(this, false);
                                UIManager.manager.knapsack.AddEquipment(this, false);
                            HelloBmob.manager.ShowRollTip("tip:使用[防爆符]可以保护装备");

                                UIManager.manager.tran.Find("ShowObject/IntensifyEquipment").gameObject.SetActive(false);
                            
                             

                            }
                        }
                        else
                        {
                           UIManager.manager.knapsack.UseEquipment(this, false);
                                UIManager.manager.knapsack.AddEquipment(this, false);
                            HelloBmob.manager.ShowRollTip("tip:使用[防爆符]可以保护装备");
                            UIManager.manager.tran.Find("ShowObject/IntensifyEquipment").gameObject.SetActive(false);

                        }



                    }
                }

                HelloBmob.manager.ShowRollTip(tip);

            }


            // A protecting helper is charged once per attempt, whatever the outcome, as long as
            // the bag copy has a positive count. A count of exactly 1 means this was the last one,
            // so a tip says so.
            if (intensifystone != null && intensifystone.nickName == "防爆符")
            {
                intensifystone = UIManager.manager.GetBagItem("防爆符");
                if (intensifystone != null)
                {

                    if (intensifystone.count == 1)
                    {
                        HelloBmob.manager.ShowRollTip("[防爆符]已经消耗完毕");
                    }

                    if (intensifystone.count > 0)
                    {
                        UIManager.manager.knapsack.AddItem(intensifystone, false,1,57);

                    }

                }

            }
            // One stone is consumed on every attempt, whether it succeeded, failed or used a
            // scroll. The panel is then refreshed and the game saved.
            UIManager.manager.knapsack.AddItem(intensifyProp, false,1,58);
            UpdateIntensifySituation(tran, list, out levelup, out intensifyProp, out haveprop);
            UIManager.manager.SaveGame(false, true);
 
        });


    }

    private void UpdateIntensifySituation(Transform tran, List<Item> list, out LevelUp levelup, out Item intensifyProp, out bool haveprop)
    {
        // Uses the same levelup key as IntensifyFinish, and finds the stone by its nickName.
        // haveprop is false when the list holds no such item.
        levelup = UIManager.manager.Loadconfig.levelup[(this.intensifyLevel + 2).ToString()];
        intensifyProp = list.FirstOrDefault(t => t.nickName == "强化石");
        haveprop = intensifyProp != null;

        tran.Find("ShowObject/IntensifyEquipment").gameObject.SetActive(true);
        tran.Find("ShowObject/IntensifyEquipment/Name").GetComponent<Text>().text = "需要强化的装备:" + this.nickName;
        tran.Find("ShowObject/IntensifyEquipment/Rate").GetComponent<Text>().text = "强化成功率:" + (int)levelup.intensifyRate + "%";

        tran.Find("ShowObject/IntensifyEquipment/SpecialProp").GetComponent<Text>().text = "特殊道具:无";
        tran.Find("ShowObject/IntensifyEquipment/Level").GetComponent<Text>().text = "装备目前强化等级:" + this.intensifyLevel;

        tran.Find("ShowObject/IntensifyEquipment/Material").GetComponent<Text>().text = haveprop ? "强化该装备需要:强化石" : "<color=red>强化该装备需要:强化石</color>";
        tran.Find("ShowObject/IntensifyEquipment/CostGold").GetComponent<Text>().text = "需要金币:" + UIManager.manager.ConvertNum( levelup.intensifyGold);
        // Gold is shown in red unless the player has strictly more than the cost.
        tran.Find("ShowObject/IntensifyEquipment/MyGold").GetComponent<Text>().text = StartBattle.player.gold > levelup.intensifyGold ? "拥有金币:" + UIManager.manager.ConvertNum(StartBattle.player.gold) :"<color=red>拥有金币"+ UIManager.manager.ConvertNum(StartBattle.player.gold)+"</color>"; ;
        tran.Find("ShowObject/IntensifyEquipment/SpecialProp").GetComponent<Text>().text = "装备目前强化等级:"+ intensifyLevel;
        // This warning appears above level 9, the same limit the failure branch in Intensify uses
        // before it can break the item.
        tran.Find("ShowObject/IntensifyEquipment/FaildTip").GetComponent<Text>().text =intensifyLevel>9?"强化失败有机率会使装备消失":string.Empty;
    
    }

    /// <summary>
    /// 宝石
    /// </summary>
    public void Inlay(Transform tran, List<Item> list)
    {

        // Gems need level 30 or more. The panel title colours the name by counting the filled
        // stars in qualityName.
        if (level < 30)
        {
            HelloBmob.manager.ShowRollTip("30级以上的装备才能镶嵌宝石");
            return;
        }
        tran.Find("ShowObject/InlayEquipment").gameObject.SetActive(true);

        tran.Find("ShowObject/InlayEquipment/Introduce").GetComponent<Text>().text = "攻击性的装备可以镶嵌攻击性的宝石，防御性的装备可以镶嵌防御性的宝石,特殊装备可以镶嵌任何类型的宝石" + this.nickName;
        tran.Find("ShowObject/InlayEquipment/Name").GetComponent<Text>().text = "目标装备:" + HelloBmob.manager.GetQualityColor(false, this.qualityName.Count(t => t == '★'), this.nickName);

        // Sockets belong to the player and are indexed by madeType, so every item of the same type
        // shares the same four gems. Handlers and UpdateHole expect at least four entries.
        List<Item> holelist = StartBattle.player.holelist[(int)this.madeType];
        UpdateHole(tran, holelist, false);
        Button sure = tran.Find("ShowObject/InlayEquipment/Sure").GetComponent<Button>();
        sure.onClick.RemoveAllListeners();
        sure.onClick.AddListener(delegate()
        {
            // At most four sockets can be filled; with four used, no gem list is shown.
            int usecount = holelist.FindAll(t => t.use).Count;
            if (usecount >= 4)
            {
                HelloBmob.manager.ShowRollTip("宝石已经放不下了");
                return;
            }
            Player player = StartBattle.player;
            List<Item> show = new List<Item>();
            List<int> smalltypeList = null;

            // Attack types 0–2 accept gem smalltypes 1–5, defence types 4–7 accept 6–11, and the
            // necklace (3) and types 8–11 accept all of 1–11.
            if (this.madeType == 0 || this.madeType == 1 || this.madeType == 2)
            {
                show = UIManager.manager.knapsack.itemList.FindAll(t => t.smalltype >= 1 && t.smalltype <= 5);
                smalltypeList = new List<int>() { 1, 2, 3, 4, 5 };
            }
            else if (this.madeType == 4 || this.madeType == 5 || this.madeType == 6 || this.madeType == 7)
            {
                show = UIManager.manager.knapsack.itemList.FindAll(t => t.smalltype >= 6 && t.smalltype <= 11);
                smalltypeList = new List<int>() { 6, 7, 8, 9, 10, 11 };
            }
            else if (this.madeType == 8 || this.madeType == 9 || this.madeType == 10 || this.madeType == 11 || this.madeType == 3)
            {
                show = UIManager.manager.knapsack.itemList.FindAll(t => t.smalltype >= 1 && t.smalltype <= 11);
                smalltypeList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
            }
            // With two or more gems socketed, if any smalltype appears twice, every smalltype
            // currently socketed is removed from the allowed list, not only the repeated one. For
            // example, sockets holding 2, 2, 4 bar both 2 and 4, while sockets holding 2 and 4 bar
            // nothing.
            if (usecount >= 2)
            {
                var Same = holelist.FindAll(t => t.use).GroupBy(t => t.smalltype);

                //2个或以上格子相同类型的宝石
                bool equal = false;
                List<int> gemequal = new List<int>();
                foreach (var item in Same)
                {
                    if (item.Count() >= 2)
                    {
                        equal = true;
                    }
                    foreach (var item2 in item)
                    {
                        gemequal.Add(item2.smalltype);
                    }

                }
                if (equal)
                {
                    for (int i = 0; i < gemequal.Count; i++)
                    {

                        smalltypeList.Remove(gemequal[i]);
                    }
                }
            }
            // Removes gems whose smalltype was barred above. If nothing remains, a tip is shown
            // and the selector stays closed.
            List<Item> mismatch = new List<Item>();
            for (int i = 0; i < show.Count; i++)
            {
                if (!smalltypeList.Contains(show[i].smalltype))
                {
                    mismatch.Add(show[i]);
                }
            }
            for (int i = 0; i < mismatch.Count; i++)
            {
                show.Remove(mismatch[i]);
            }
            if (show.Count < 1)
            {
                HelloBmob.manager.ShowRollTip("没有符合的宝石类型");
                return;
            }


            tran.Find("ShowObject/InlayEquipment/SelectGem").gameObject.SetActive(true);


            // The best-quality gems come first. page is a local shared by the Up and Down
            // handlers: Up lowers it, Down raises it, and ShowGemPage redraws.
            show = show.OrderByDescending(t => t.quality).ToList();
            int page = 0;
            Button up = tran.Find("ShowObject/InlayEquipment/SelectGem/Up").GetComponent<Button>();
            up.onClick.RemoveAllListeners();

            up.onClick.AddListener(delegate()
            {
                page--;
                ShowGemPage(tran, holelist, show, page, false);

            });
            Button down = tran.Find("ShowObject/InlayEquipment/SelectGem/Down").GetComponent<Button>();
            down.onClick.RemoveAllListeners();

            down.onClick.AddListener(delegate()
            {
                page++;
                ShowGemPage(tran, holelist, show, page, false);
            });
            ShowGemPage(tran, holelist, show, page, true);



        });
        Button remove = tran.Find("ShowObject/InlayEquipment/Remove").GetComponent<Button>();
        remove.onClick.RemoveAllListeners();
        remove.onClick.AddListener(delegate()
         {
             

             // Each used socket is returned to the knapsack with count 1 and replaced by a new
             // Item. The holelist captured above is the same list, so UpdateHole then sees four
             // empty sockets.
             Item item1 = StartBattle.player.holelist[(int)this.madeType][0];

             if (item1.use)
             {
                 item1.count = 1;
                 UIManager.manager.knapsack.AddItem(item1, true,1,59);
             }
             StartBattle.player.holelist[(int)this.madeType][0] = new Item();

             Item item2 = StartBattle.player.holelist[(int)this.madeType][1];
             if (item2.use)
             {
                 item2.count = 1;
                 UIManager.manager.knapsack.AddItem(item2, true,1,60);
             }
             StartBattle.player.holelist[(int)this.madeType][1] = new Item();

             Item item3 = StartBattle.player.holelist[(int)this.madeType][2];
             if (item3.use)
             {
                 item3.count = 1;
                 UIManager.manager.knapsack.AddItem(item3, true,1,61);
             }
             StartBattle.player.holelist[(int)this.madeType][2] = new Item();

             Item item4 = StartBattle.player.holelist[(int)this.madeType][3];
             if (item4.use)
             {
                 item4.count = 1;
                 UIManager.manager.knapsack.AddItem(item4, true,1,62);
             }
             StartBattle.player.holelist[(int)this.madeType][3] = new Item();

             HelloBmob.manager.ShowRollTip("宝石已经全部摘除并放入背包中");
             UIManager.manager.knapsack.ShowEquipment(true, this, null, ItemState.OnBody);
             UpdateHole(tran, holelist, true);

         });
        Button one = tran.Find("ShowObject/InlayEquipment/Hole1/Button").GetComponent<Button>();
        one.onClick.RemoveAllListeners();
        // The socket's item is read once, when the panel opens, and the button is visible only if
        // that gem was in use. The handler returns that captured item and clears the socket.
        Item item1_1 = StartBattle.player.holelist[(int)this.madeType][0];
        one.gameObject.SetActive(item1_1.use);
        one.onClick.AddListener(delegate()
        {
            if (item1_1.use)
            {
                item1_1.count = 1;
                UIManager.manager.knapsack.AddItem(item1_1, true,1,63);
            }
            StartBattle.player.holelist[(int)this.madeType][0] = new Item();
            HelloBmob.manager.ShowRollTip("宝石已经摘除并放入背包中");
            UIManager.manager.knapsack.ShowEquipment(true, this, null, ItemState.OnBody);
            UpdateHole(tran, holelist, true);

        });
        Button two = tran.Find("ShowObject/InlayEquipment/Hole2/Button").GetComponent<Button>();
        two.onClick.RemoveAllListeners();
        Item item1_2 = StartBattle.player.holelist[(int)this.madeType][1];
        two.gameObject.SetActive(item1_2.use);
        two.onClick.AddListener(delegate()
        {
            if (item1_2.use)
            {
                item1_2.count = 1;
                UIManager.manager.knapsack.AddItem(item1_2, true,1,64);
            }
            StartBattle.player.holelist[(int)this.madeType][1] = new Item();
            HelloBmob.manager.ShowRollTip("宝石已经摘除并放入背包中");
            UIManager.manager.knapsack.ShowEquipment(true, this, null, ItemState.OnBody);
            UpdateHole(tran, holelist, true);
        });
        Button three = tran.Find("ShowObject/InlayEquipment/Hole3/Button").GetComponent<Button>();
        Item item1_3 = StartBattle.player.holelist[(int)this.madeType][2];
        three.gameObject.SetActive(item1_3.use);
        three.onClick.RemoveAllListeners();
        three.onClick.AddListener(delegate()
        {
            if (item1_3.use)
            {
                item1_3.count = 1;
                UIManager.manager.knapsack.AddItem(item1_3, true,1,65);
            }
            StartBattle.player.holelist[(int)this.madeType][2] = new Item();
            HelloBmob.manager.ShowRollTip("宝石已经摘除并放入背包中");
            UIManager.manager.knapsack.ShowEquipment(true, this, null, ItemState.OnBody);
            UpdateHole(tran, holelist, true);
        });
        Button four = tran.Find("ShowObject/InlayEquipment/Hole4/Button").GetComponent<Button>();
        Item item1_4 = StartBattle.player.holelist[(int)this.madeType][3];
        four.gameObject.SetActive(item1_4.use);
        four.onClick.RemoveAllListeners();
        four.onClick.AddListener(delegate()
        {
            if (item1_4.use)
            {
                item1_4.count = 1;
                UIManager.manager.knapsack.AddItem(item1_4, true,1,66);
            }
            StartBattle.player.holelist[(int)this.madeType][3] = new Item();
            HelloBmob.manager.ShowRollTip("宝石已经摘除并放入背包中");
            UIManager.manager.knapsack.ShowEquipment(true, this, null, ItemState.OnBody);
            UpdateHole(tran, holelist, true);
        });
    }
    //动态显示宝石
    private void ShowGemPage(Transform tran, List<Item> holelist, List<Item> show, int page, bool close)
    {



        bool up = true;
        bool down = true;
        // show.Count / 12 is integer division, done before CeilToInt, so maxpage is the floor: 25
        // gems give 2, with pages 0–2. Exactly 12 gems hide both buttons.
        int maxpage = Mathf.CeilToInt(show.Count / 12);
        if (maxpage == 0 || show.Count == 12)
        {
            up = false;
            down = false;
        }
        // The Up object (which lowers page) is shown only when page > 0. The Down object (which
        // raises page) is shown only while page < maxpage.
        if (page <= 0)
        {
            down = false;
        }
        if (page >= maxpage)
        {
            up = false;
        }
        tran.Find("ShowObject/InlayEquipment/SelectGem/Down").gameObject.SetActive(up);
        tran.Find("ShowObject/InlayEquipment/SelectGem/Up").gameObject.SetActive(down);
        // On the last page only show.Count % 12 slots are filled; earlier pages, or a remainder of
        // 0, use all 12. For example, with 25 gems, page 2 shows one slot, index 24.
        int gridcount = show.Count % 12;

        if (page + 1 <= maxpage || gridcount == 0)
        {
            gridcount = 12;
        }
        for (int i = 0; i < 12; i++)
        {
            Transform item = tran.Find("ShowObject/InlayEquipment/SelectGem/GemItem" + i);
            bool open = false;
            int newpage = (page) * 12 + i;
            // newpage is the gem's index in show. Slots outside the list, or past gridcount, stay
            // hidden.
            if (newpage >= 0 && newpage < show.Count)
            {
                if (gridcount > i)
                {
                    Item oldproping = show[newpage];
                    // The gem is passed by ref to DepthClone.Clone before being shown and captured
                    // by the slot handler.
                    DepthClone.Clone<Item>(ref oldproping);
                    item.GetComponentInChildren<Text>().text = HelloBmob.manager.GetQualityColor(false, oldproping.quality, oldproping.nickName) + "*" + oldproping.count;
                    Button switchEquip = item.GetComponent<Button>();
                    switchEquip.onClick.RemoveAllListeners();
                    switchEquip.onClick.AddListener(delegate()
                    {
                        // Re-checks the four-gem cap at click time. The first unused socket is
                        // found and then matched by id in the list.
                        int count = holelist.FindAll(t => t.use).Count;
                        if (count >= 4)
                        {
                            HelloBmob.manager.ShowRollTip("宝石已经放不下了");
                            return;
                        }
                        Item have = holelist.FirstOrDefault(t => t.use == false);

                        for (int j = 0; j < holelist.Count; j++)
                        {
                            if (have.id == holelist[j].id)
                            {
                                // The chosen gem goes into the first socket with a matching id and
                                // is marked used. The knapsack call with false is made for it, the
                                // score UI is refreshed and the game saved; break keeps it to one
                                // socket.
                                holelist[j] = oldproping;
                                holelist[j].use = true;
                                UIManager.manager.knapsack.AddItem(oldproping, false,1,67);
                                HelloBmob.manager.ShowRollTip("镶嵌成功");
                                UIManager.manager.knapsack.ShowEquipment(true, this, null, ItemState.OnBody);
                                tran.Find("ShowObject/InlayEquipment/SelectGem").gameObject.SetActive(false);
                                UpdateHole(tran, holelist, true);
                                UIManager.manager.SaveGame(false, true);

                                break;

                            }

                        }
                    });
                    open = true;
                }

                else
                {
                    open = false;
                }
            }
            item.gameObject.SetActive(open);
        }
    }

    /// <summary>
    /// 刷新孔的状态
    /// </summary>
    private static void UpdateHole(Transform tran, List<Item> holelist, bool calculation)
    {

        //设置孔
        tran.Find("ShowObject/InlayEquipment/Hole1").GetComponent<Text>().text = "孔1:" + (holelist[0].use ? HelloBmob.manager.GetQualityColor(false, holelist[0].quality, holelist[0].nickName) : "空");
        tran.Find("ShowObject/InlayEquipment/Hole2").GetComponent<Text>().text = "孔2:" + (holelist[1].use ? HelloBmob.manager.GetQualityColor(false, holelist[1].quality, holelist[1].nickName) : "空");
        tran.Find("ShowObject/InlayEquipment/Hole3").GetComponent<Text>().text = "孔3:" + (holelist[2].use ? HelloBmob.manager.GetQualityColor(false, holelist[2].quality, holelist[2].nickName) : "空");
        tran.Find("ShowObject/InlayEquipment/Hole4").GetComponent<Text>().text = "孔4:" + (holelist[3].use ? HelloBmob.manager.GetQualityColor(false, holelist[3].quality, holelist[3].nickName) : "空");
        if (calculation)
        {
            UIManager.manager.UpdateTopUI(true, true);
        }

    }

    /// <summary>
    /// 刻铭
    /// </summary>
    public void Inscription(Transform tran, List<Item> list)
    {
        // Inscription needs madeType 0–7, no earlier inscription and level 40 or more. Each failed
        // check shows a tip and opens nothing.
        if (madeType < 0 || madeType > 7) {
            HelloBmob.manager.ShowRollTip("特殊装备不能刻铭");
            return;
        }
        if (inscription == 1)
        {
            HelloBmob.manager.ShowRollTip("已经刻铭过了");
            return;
        }
        if (level < 40)
        {
            HelloBmob.manager.ShowRollTip("40级以上的装备才能刻铭");
            return;
        }
        // The prop is found by its nickName. The panel shows a cost of level * 100 and the
        // player's gold.
        Item inscriptionProp = list.FirstOrDefault(t => t.nickName == "刻铭符");
        bool haveprop = inscriptionProp != null;
        tran.Find("ShowObject/InscriptionEquipment").gameObject.SetActive(true);

        tran.Find("ShowObject/InscriptionEquipment/Equipment").GetComponent<Text>().text = "需要刻铭的装备:" + this.nickName;
        tran.Find("ShowObject/InscriptionEquipment/Prop").GetComponent<Text>().text =haveprop? "强化该装备需要:刻铭符":"<color=red>强化该装备需要:刻铭符</color>";
        tran.Find("ShowObject/InscriptionEquipment/Cose").GetComponent<Text>().text = "需要花费:" + this.level * 100;
        tran.Find("ShowObject/InscriptionEquipment/HaveGold").GetComponent<Text>().text = "拥有金币:" + UIManager.manager.ConvertNum(StartBattle.player.gold );

        Button sure = tran.Find("ShowObject/InscriptionEquipment/Sure").GetComponent<Button>();
        sure.onClick.RemoveAllListeners();
        sure.onClick.AddListener(delegate()
        {
            if (haveprop)
            {
                // Setting inscription to 1 before IntensifyFinish gives the 10% bonus at the
                // current intensify level. The prop is then passed to the knapsack with false, the
                // panel closes and the game saves.
                this.inscription = 1;

                HelloBmob.manager.ShowRollTip("装备刻铭成功");
                LevelUp levelup = UIManager.manager.Loadconfig.levelup[(this.intensifyLevel + 2).ToString()];
                IntensifyFinish();
                UIManager.manager.knapsack.AddItem(inscriptionProp, false,1,68);
                tran.Find("ShowObject/InscriptionEquipment").gameObject.SetActive(false);
               
                UIManager.manager.UpdateTopUI(true, false);
               
                UIManager.manager.SaveGame(false, true);
            }
            else
            {
                HelloBmob.manager.ShowRollTip("缺少材料 刻铭符");
            }
        });
    }


    

    public  void GetCe(ItemState itemstate=ItemState.MBShop)
    {
        // A weighted sum of every stat. allPoint appears four times (2.22 three times and 5 once),
        // so each all-point adds 11.66. For example, intensifyAttack 25.72 adds about 6.94. ce is
        // assigned here and not added to, so repeated calls do not pile up.
        ce = this.intensifyHp * 0.05f + this.maxHp * 0.05f +
    this.allPoint * 2.22f + this.healthPoint * 2.22f + 
    this.allPoint * 5 + this.bodyPoint * 5 + 
    this.allPoint * 2.22f + this.strongPoint * 2.22f + 
    this.allPoint * 2.22f + this.staminaPoint * 2.22f + 
    this.intensifyAttack * 0.27f + this.attack * 0.27f + 
    this.intensifyDefence * 0.27f + this.defence * 0.27f + 
    this.goldAttack * 2.22f + this.woodAttack * 2.22f + this.waterAttack * 2.22f + this.fireAttack * 2.22f + this.earthAttack * 2.22f + 
    this.goldDefence * 3.04f + this.woodDefence * 3.04f + this.waterDefence * 3.04f + this.fireDefence * 3.04f + this.earthDefence * 3.04f
    +this.intensifyHitrate * 0.25f + this.hitRate * 0.25f
    +this.intensifyCrit * 33.33f + this.crit * 33.33f
    +this.intensifyDodge * 0.74f + this.dodge * 0.74f
    +this.RegoldDefence * 1.74f + this.RewoodDefence * 1.74f + this.RewaterDefence * 1.74f + this.RefireDefence * 1.74f + this.ReearthDefence * 1.74f;

        // Only for an equipped item, each of the four sockets of this madeType adds its gem's
        // score. Any exception leaves the score with the item's own stats alone.
        if (itemstate == ItemState.OnBody)
        {
            try
            {
                List<Item> GemSocketList = StartBattle.player.holelist[(int)this.madeType];

                Item gem = GemSocketList[0];
                if (gem != null)
                    GetGemCe(gem.nickName, gem.hole1);

                gem = GemSocketList[1];
                if (gem != null)
                    GetGemCe(gem.nickName, gem.hole1);
                gem = GemSocketList[2];
                if (gem != null)
                    GetGemCe(gem.nickName, gem.hole1);
                gem = GemSocketList[3];
                if (gem != null)
                    GetGemCe(gem.nickName, gem.hole1);
            }
            catch
            {

            }
        }









    }
    /// <summary>
    /// Adds one gem's score to ce. The first name fragment that matches decides the weight; these
    /// mostly mirror GetCe, and the crystal stones use 2.86. A name with no match adds 0.
    /// </summary>
    private void GetGemCe(string nick,float value) {
        float con = 0;

        if (nick.Contains("生命宝"))
            con += value * 0.05f;
        else if (nick.Contains("体力宝"))
            con += value * 2.22f;
        else if (nick.Contains("身法宝"))
            con += value * 5;
        else if (nick.Contains("力量宝"))
            con += value * 2.22f;
        else if ( nick.Contains("耐力宝")) 
            con += value * 2.22f;
        else if (nick.Contains("攻击宝"))
            con += value * 0.27f;
        else if (nick.Contains("防御宝"))
            con += value * 0.27f;
        else if (nick.Contains("金攻石"))
            con += value * 2.22f;
        else if (nick.Contains("木攻石"))
            con += value * 2.22f;
        else if (nick.Contains("水攻石"))
            con += value * 2.22f;
        else if (nick.Contains("火攻石"))
            con += value * 2.22f;
        else if (nick.Contains("土攻石"))
            con += value * 2.22f;
        else if (nick.Contains("金防石"))
            con += value * 3.04f;
        else if (nick.Contains("木防石"))
            con += value * 3.04f;
        else if (nick.Contains("水防石"))
            con += value * 3.04f;
        else if (nick.Contains("火防石"))
            con += value * 3.04f;
        else if (nick.Contains("土防石"))
            con += value * 3.04f;
        else if (nick.Contains("命中宝"))
            con += value * 0.25f;
        else if (nick.Contains("暴击宝"))
            con += value * 33.33f;
        else if (nick.Contains("闪避宝"))
            con += value * 0.74f;
        else if (nick.Contains("金晶石"))
            con += value * 2.86f;
        else if (nick.Contains("木晶石"))
            con += value * 2.86f;
        else if (nick.Contains("水晶石"))
            con += value * 2.86f;
        else if (nick.Contains("火晶石"))
            con += value * 2.86f;
        else if (nick.Contains("土晶石"))
            con += value * 2.86f;



        // The gem part is raised by 1% per level of heart9. For example, a gem with hole1 100 and
        // 0.27 weight scores 27, and at level 20 it adds 32.4.
        ce += con*(1+StartBattle.player.heart9.currentLevel*0.01f);

    }



	public void Customized(int _madeType, int lv,int made=-1,bool suit=false)
    {
        // made 0 stamps the player's nickName as maker; other values leave madein as it was.
        if(made==0)
        {
            madein = StartBattle.player.nickName;
        }
           // Always five filled and four hollow stars, with quality fixed at 1, so the multipliers
           // in the stat lines below drop out.
           qualityName=string.Empty.PadLeft(5,'★')+string.Empty.PadLeft(4,'☆');//装备名称平添的部分
           quality = 1;
		// lv is not rounded here, so 45 still reads row 4 because integer division drops the
		// remainder.
		string[] arrtibute = Resources.Load<TextAsset>("Config/Equipment").text.Split('#')[lv/10 ].Split(',');
        ce = 0;
        float att;
        if(_madeType == 0 || _madeType == 1 || _madeType == 2 || _madeType == 3  )
        {
            
           


            if(_madeType == 0 || _madeType == 1)
            {

                type = _madeType == 0 ? "戒指" : "护符"; ;
                level = lv + 5;
                baseAttack = float.Parse(arrtibute[3])  ; 



            }
            else if(_madeType == 2)
            {
                type = "宝剑";

                level = lv;


                this.baseAttack = float.Parse(arrtibute[3])*4; 
 
            }
            else if(_madeType == 3)
            {
                type = "项链";

                level = lv + 8;


                baseHitrate = float.Parse(arrtibute[7]) ;
                baseDodge = float.Parse(arrtibute[6]) ;
            }
            // Unlike CreatEquipment, every secondary and element column is set, with no random
            // trimming, and values are taken straight from the row.
            attack = float.Parse(arrtibute[8]) ;
            hitRate = float.Parse(arrtibute[9]) ;
            crit = float.Parse(arrtibute[10]) ;

            intensifyAttack = baseAttack;
            intensifyHitrate = baseHitrate;
            intensifyDodge = baseDodge;
            intensifyCrit = baseCrit;

            goldAttack = float.Parse(arrtibute[23]);
            att = float.Parse(arrtibute[23])*this.quality ;
            goldAttack = att;
            woodAttack = att;
            waterAttack = att;
            fireAttack = att;
            earthAttack = att;

        }
        else if(_madeType == 4 || _madeType == 5 || _madeType == 6 || _madeType == 7  ) 
        {


            float multiple=1;
            if(_madeType == 4)
            {

                type = "裤子";

                level = lv + 6;
                // Here the multipliers differ from CreatEquipment and apply only to
                // intensifyDefence; baseDefence and both HP values stay unscaled.
                multiple = 1.61f;
            }
            else if(_madeType == 5)
            {
                type = "衣服";
                level = lv + 8;

                multiple = 2.57f;

            }
            else if(_madeType == 6)
            {
                type = "头盔";
                level = lv + 2;

                multiple = 1.35f;

            }
            else if(_madeType == 7)
            {
                type = "鞋子";
                level = lv + 4;
            }

            baseDefence = (int)(float.Parse(arrtibute[4]) ); 
            baseHp = float.Parse(arrtibute[5]) ; 

            defence = float.Parse(arrtibute[11]) ;
            maxHp = float.Parse(arrtibute[12]) ;
            dodge = float.Parse(arrtibute[13]) ;

            intensifyDefence = baseDefence*multiple;
            intensifyHp = baseHp ;

            goldDefence = float.Parse(arrtibute[24]);
            att = float.Parse(arrtibute[24])*this.quality ;
            goldDefence = att;
            woodDefence = att;
            waterDefence = att;
            fireDefence = att;
            earthDefence = att;



        }
        att = 0;

        // All five point stats are set: column 14 is shared by strength, stamina and health, and
        // columns 17 and 18 give body and all-points.
        att = float.Parse(arrtibute[14]) ;
        strongPoint = att;
        staminaPoint = att;
        healthPoint = att;
        bodyPoint = float.Parse(arrtibute[17]) ;
        allPoint = float.Parse(arrtibute[18]) ;


        madeType = _madeType;

        nickName = arrtibute[2] + type;
        oldName = nickName;
        bigtype = 1;
        // The score is computed before the level is reduced, and level drops by 260 after it. For
        // example, lv 300 for a sword (offset 0) leaves level 40, which Recovery then uses for the
        // price.
        GetCe(ItemState.MBShop);
        this.level -= 260;

        id = UIManager.manager.GetID();
        use = false;
        // The finished item is given an ID and passed to the knapsack with true.
        UIManager.manager.knapsack.AddEquipment(this, true);


    }//自定义装备的方法

    /// <summary>
    /// 不使用添加方法，直接出售
    /// </summary>
    public void Recovery(bool log = true, bool save = true)
    {
        // Items with a negative count, or locked ones, are rejected with a tip and nothing is
        // paid.
        if (this.count < 0)
        {
            HelloBmob.manager.ShowRollTip("不存在的物品");
            return;
        }
        if (this.lockItem)
        {
            HelloBmob.manager.ShowRollTip(this.nickName + " 已加锁，解锁后可继续操作");
            return;
        }

        // The price is quality * level * 100. For example, 0.77 at level 45 gives 3465 gold.
        this.sellingPrice = this.quality * this.level * 100 ;
        StartBattle.player.AddGold( this.sellingPrice,148);
        if (log)
            HelloBmob.manager.ShowRollTip("出售"+ NewName()+this.nickName + "获得金币  " + UIManager.manager.ConvertNum(this.sellingPrice));
        UIManager.manager.knapsack.AddEquipment(this, false);
        // From intensify level 8 upward, intensifyLevel − 3 stones come back, so a +10 item
        // returns 7.
        if(this.intensifyLevel >= 8)
        {
            Item _item = UIManager.manager.GetItem("强化石", 0);
            UIManager.manager.knapsack.AddItem(_item, true, (int)this.intensifyLevel - 3 ,69);
            HelloBmob.manager.ShowRollTip("获得强化石  " + (int)(this.intensifyLevel-3));
        }

        if (save)
            UIManager.manager.SaveGame(false, true);
    }





    
         //根据装备当前强化情况加载的装备名称
		public string NewName(){
		// Adds a "+N" prefix for intensified items; at level 0 the prefix is empty.
		return this.intensifyLevel >0? "+" + this.intensifyLevel :string.Empty;
	}
    public void GetQualityName(int star)
    {
        // Star counts above 9 are capped at 9, so the string is always nine characters. For
        // example, 6 gives six filled and three hollow stars. A negative count makes PadLeft
        // throw.
        if (star > 9)
        {
            star = 9;
        }

        qualityName=string.Empty.PadLeft(star,'★')+string.Empty.PadLeft(9-star,'☆');
    }



    private void Recast() {

    }

    /// <summary>
    /// Trims the three candidate lists, 13 entries in all (5 + 3 + 5), down to num kept entries.
    /// The up and center lists are replaced with new ones, while down is the caller's list and is
    /// trimmed in place.
    /// </summary>
    private void AssignAtt(bool attack,ref List<int> up, ref List<int> center, ref List<int> down,bool god) {//随机属性
        if (attack)
        {
            up = new List<int> { 23, 25, 27, 29, 31 };
            center = new List<int> { 8, 9, 10 };
        }
        else {

            up = new List<int> { 24, 26, 28, 30, 32 };
            center = new List<int> { 11, 12, 13 };
        }
        // The int roll is 0–10014. The bands map it to 3–13 kept stats, with 8 the most likely
        // (3450–6550). The bounds are strict on both sides, so a roll of exactly 0, 50, 150, 450
        // and so on falls to the else branch and keeps all 13.
        int rate = UnityEngine.Random.Range(0, 10015);
        int num = 3;
        if (rate > 0 && rate < 50)
        {
            num = 3;
        }
        else if (rate > 50 && rate < 150)
        {
            num = 4;
        }
        else if (rate > 150 && rate < 450)
        {
            num = 5;
        }
        else if (rate > 450 && rate < 1450)
        {
            num = 6;
        }
        else if (rate > 1450 && rate < 3450)
        {
            num = 7;
        }
        else if (rate > 3450 && rate < 6550)
        {
            num = 8;
        }
        else if (rate > 6550 && rate < 8550)
        {
            num = 9;
        }
        else if (rate > 8550 && rate < 9550)
        {
            num = 10;
        }
        else if (rate > 9550 && rate < 9850)
        {
            num = 11;
        }
        else if (rate > 9850 && rate < 10000)
        {
            num = 12;
        }
        else
        {
            num = 13;
        }
        // god keeps all 13 candidates whatever the roll.
        if(god)
        {
            num = 13;

        }
       

        // For 3 kept, each list is cut to a single entry: 4 from up, 2 from center, 4 from down.
        if (num == 3)
        {
            ReduceListElement(up, 4);
            ReduceListElement(center, 2);
            ReduceListElement(down, 4);
        }
        else if (num != 13)
        {


            // Otherwise 13 − num entries are removed one at a time from randomly picked lists,
            // never taking any list below one entry. For example, num 8 removes 5.
            int diff = 13 - num;
            int whilenum = 0;
            for (int i = 0; i < diff; i++)
            {
                // When the picked list is already down to one entry, i-- retries the step.
                // whilenum caps the loop at 1000 passes in total.
                whilenum++;
                if (whilenum > 1000)
                {
                    UnityEngine.Debug.Log("A");
                    break;
                }
                int pos = UnityEngine.Random.Range(0, 3);
                if (pos == 0)
                {
                    if (up.Count < 2)
                    {
                        i--;
                    }
                    else
                    {
                        ReduceListElement(up, 1);
                    }
                }
                else if (pos == 1)
                {
                    if (center.Count < 2)
                    {
                        i--;
                    }
                    else
                    {
                        ReduceListElement(center, 1);
                    }

                }
                else
                {
                    if (down.Count < 2)
                    {
                        i--;
                    }
                    else
                    {
                        ReduceListElement(down, 1);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Removes up to num random entries but stops while a single entry is left, so a list never
    /// ends up empty.
    /// </summary>
    private void ReduceListElement(List<int> list, int num) {

        for (int i = 0; i < num; i++)
        {
            if (list.Count < 2)
            {
                UnityEngine.Debug.Log("B");
                return;
            }
            int rm = UnityEngine.Random.Range(0, list.Count);
            list.RemoveAt(rm);
        }

    }
}
