/*
 * Drives a tabbed panel of the game UI: five children under "Other" on the UI root (Make, About,
 * Set, Event, Fix), switched by SelectNode. Register must run first. It caches the UI root in
 * tran, wires the tab buttons, the settings widgets and the clearing dropdowns, and labels the
 * reforge filter toggles. Opening Event runs EventAll, which reads StartBattle.player and the bag,
 * shows one button per exchange or upgrade currently available, and binds each to a closure that
 * spends materials, grants the reward and usually saves. Opening Make rebinds crafting, gem
 * composing and reforging; shared state is the cached player, the Event container in other and the
 * hasEvent flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dynamic handlers are rebound with RemoveAllListeners before AddListener, so reopening a tab
/// replaces closures instead of stacking them; those closures capture locals such as item and
/// target computed at refresh time, so they act on what was true when the tab was opened.
/// </summary>
public class Other : MonoBehaviour
{
    /// <summary>
    /// UI root taken from UIManager by Register; ControllerLogMax, ReMake's entries and SelectAll
    /// read this field, so Register has to have run before any of them fires.
    /// </summary>
    private Transform tran;

    /// <summary>
    /// EventAll sets this to false, then any check that finds something to offer sets it true; if
    /// it is still false after the last check a tip says there is nothing here.
    /// </summary>
    private bool hasEvent;

    /// <summary>
    /// Event container under the UI root, assigned at the start of EventAll; every check method and
    /// the click closures they create find their buttons under it, so they depend on EventAll
    /// having run.
    /// </summary>
    private Transform other;

    /// <summary>
    /// Snapshot of StartBattle.player taken by SelectNode and EventAll; the event checks and their
    /// closures read this field rather than the static.
    /// </summary>
    private Player player;

    /// <summary>
    /// Upgrade ceiling for slots 8, 9 and 11: once a slot's level reaches 990 the upgrade button
    /// stays hidden.
    /// </summary>
    private readonly int limitlv = 990;

    /// <summary>
    /// Wires the panel's fixed listeners; AddListener appends, so each further call adds another
    /// copy of every handler registered here.
    /// </summary>
    public void Register()
    {
        // Must come first: every tran.Find below, and the handlers that read the field later,
        // depend on it.
        tran = UIManager.manager.tran;
        // Tab buttons only route a tab name to SelectNode; what each tab shows and refreshes is
        // decided there.
        tran.Find("UpFunction/FunctionBar_Other/Make").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("Make");
        });
        tran.Find("UpFunction/FunctionBar_Other/About").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("About");
        });
        tran.Find("UpFunction/FunctionBar_Other/Set").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("Set");
        });
        tran.Find("UpFunction/FunctionBar_Other/Event").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("Event");
        });
        tran.Find("UpFunction/FunctionBar_Other/Fix").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("Fix");
        });
        // ControllerLogMax and the lambda registered further down both listen to onEndEdit of this
        // field; UnityEvent calls listeners in the order added, so the lambda runs last and its
        // clamp to 30..120 is what stays in maxLogCount. Typing 200 gives 200 here, then 120.
        tran.Find("Other/Set/LogCount/InputField").GetComponent<InputField>().onEndEdit.AddListener(ControllerLogMax);
        // About buttons are looked up under this component's own transform rather than tran; they
        // hand off to HelloBmob for group, file update and version check, and the first opens a
        // fixed external link.
        base.transform.Find("About/ContackGM").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Application.OpenURL("tencent://Message/?menu=no&websiteName=contact.example&uin=000000000");
        });
        base.transform.Find("About/AddGroup").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            HelloBmob.manager.AddGroup();
        });
        base.transform.Find("About/UpdateFile").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            HelloBmob.manager.UpDateFile();
        });
        base.transform.Find("About/Update").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            HelloBmob.manager.CheckVersion(true, false);
        });
        // MagicBox grants the reward directly; whether this button is visible is decided by
        // EventAll.
        base.transform.Find("Event/MagicBox").GetComponent<Button>().onClick.AddListener(MagicBox);
        // Hides every Event child up front; EventAll's checks switch their own buttons on or off,
        // but the MagicBox button is only switched on there, and off again by MagicBox itself.
        for (int i = 0; i < base.transform.Find("Event").childCount; i++)
        {
            base.transform.Find("Event").GetChild(i).gameObject.SetActive(false);
        }
        // Manual clearing reads the dropdown caption at click time; the dropdown index is
        // separately stored as the automatic threshold by SetAutoClearEquipment.
        base.transform.Find("Make/ClearEquipment").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ClearEquipment(false);
        });
        // Options are added after the listener is attached; index 0 stands for 1 star up to index
        // 8 for 9 stars, which is why ClearEquipment adds 1 to the stored index.
        Dropdown equipmentDropdown = base.transform.Find("Make/ClearEquipment/Dropdown").GetComponent<Dropdown>();
        equipmentDropdown.ClearOptions();
        equipmentDropdown.onValueChanged.AddListener(SetAutoClearEquipment);
        equipmentDropdown.AddOptions(new List<string>
        {
            HelloBmob.manager.GetQualityColor(false, 1f, "1星装备"),
            HelloBmob.manager.GetQualityColor(false, 2f, "2星装备"),
            HelloBmob.manager.GetQualityColor(false, 3f, "3星装备"),
            HelloBmob.manager.GetQualityColor(false, 4f, "4星装备"),
            HelloBmob.manager.GetQualityColor(false, 5f, "5星装备"),
            HelloBmob.manager.GetQualityColor(false, 6f, "6星装备"),
            HelloBmob.manager.GetQualityColor(false, 7f, "7星装备"),
            HelloBmob.manager.GetQualityColor(false, 8f, "8星装备"),
            HelloBmob.manager.GetQualityColor(false, 9f, "9星装备")
        });
        // Same pattern as equipment: the button clears by caption, the dropdown's index is stored
        // by SetAutoClearGems.
        base.transform.Find("Make/ClearGemstone").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ClearGems(false);
        });
        // Index n stands for gem level n+1, matching the +1 ClearGems applies to the saved value.
        Dropdown gemDropdown = base.transform.Find("Make/ClearGemstone/Dropdown").GetComponent<Dropdown>();
        gemDropdown.ClearOptions();
        gemDropdown.onValueChanged.AddListener(SetAutoClearGems);
        gemDropdown.AddOptions(new List<string>
        {
            HelloBmob.manager.GetQualityColor(false, 1f, "1级宝石"),
            HelloBmob.manager.GetQualityColor(false, 2f, "2级宝石"),
            HelloBmob.manager.GetQualityColor(false, 3f, "3级宝石"),
            HelloBmob.manager.GetQualityColor(false, 4f, "4级宝石"),
            HelloBmob.manager.GetQualityColor(false, 5f, "5级宝石"),
            HelloBmob.manager.GetQualityColor(false, 6f, "6级宝石"),
            HelloBmob.manager.GetQualityColor(false, 7f, "7级宝石"),
            HelloBmob.manager.GetQualityColor(false, 8f, "8级宝石"),
            HelloBmob.manager.GetQualityColor(false, 9f, "9级宝石")
        });
        // Reads the field text again instead of the argument a; the two match except when
        // ControllerLogMax has just replaced a zero or unparsable entry with "30", in which case
        // 30 is parsed here. Typing "abc" ends as 30.
        tran.Find("Other/Set/LogCount/InputField").GetComponent<InputField>().onEndEdit.AddListener(delegate (string a)
        {
            int count = 0;
            int.TryParse(tran.Find("Other/Set/LogCount/InputField").GetComponent<InputField>().text, out count);
            StartBattle.player.log.maxLogCount = Mathf.Clamp(count, 30, 120);
            HelloBmob.manager.ShowRollTip("设置成功");
            HelloBmob.manager.ShowRollTip("战斗记录最多将显示" + StartBattle.player.log.maxLogCount + "条");
        });
        // Both toggle handlers persist into player.log; SelectNode copies the saved values back
        // into these toggles whenever Set is opened.
        tran.Find("Other/Set/Filter/Toggle").GetComponent<Toggle>().onValueChanged.AddListener(SetMapFilter);

        tran.Find("Other/Set/AutoUseYB/Toggle").GetComponent<Toggle>().onValueChanged.AddListener(AutoUseYB);

        // Toggle 22 is a master switch that SelectAll copies onto toggles 0 to 20; toggle 21 is
        // not labelled here and is read by ReMake as the switch that turns the filter on.
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (22)").GetComponent<Toggle>().onValueChanged.AddListener(SelectAll);
        // These labels fix the meaning of each index in the list ReMake builds: 0-6 and 19 are
        // tested on attack-type pieces, 7-13 and 20 on the rest, 14-18 on all.
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (0)/Text").GetComponent<Text>().text = "金攻";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (1)/Text").GetComponent<Text>().text = "木攻";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (2)/Text").GetComponent<Text>().text = "水攻";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (3)/Text").GetComponent<Text>().text = "火攻";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (4)/Text").GetComponent<Text>().text = "土攻";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (5)/Text").GetComponent<Text>().text = "攻击";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (6)/Text").GetComponent<Text>().text = "命中";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (7)/Text").GetComponent<Text>().text = "金防";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (8)/Text").GetComponent<Text>().text = "木防";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (9)/Text").GetComponent<Text>().text = "水防";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (10)/Text").GetComponent<Text>().text = "火防";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (11)/Text").GetComponent<Text>().text = "土防";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (12)/Text").GetComponent<Text>().text = "防御";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (13)/Text").GetComponent<Text>().text = "闪避";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (14)/Text").GetComponent<Text>().text = "力量";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (15)/Text").GetComponent<Text>().text = "体力";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (16)/Text").GetComponent<Text>().text = "身法";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (17)/Text").GetComponent<Text>().text = "耐力";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (18)/Text").GetComponent<Text>().text = "所有";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (19)/Text").GetComponent<Text>().text = "暴击";
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (20)/Text").GetComponent<Text>().text = "生命";
    }

    /// <summary>
    /// Shows exactly one tab under Other and refreshes that tab from the player; a name outside the
    /// five falls back to the first entry.
    /// </summary>
    public void SelectNode(string nowselect)
    {
        Transform tran = UIManager.manager.tran;
        List<string> list = new List<string>(new string[]
        {
            "Make",
            "About",
            "Set",
            "Event",
            "Fix"
        });
        // Example: SelectNode("Bag") is treated as "Make".
        if (!list.Contains(nowselect))
        {
            nowselect = list[0];
        }
        // Activates the matching child and deactivates the other four, so exactly one tab is
        // visible afterwards.
        foreach (string item in list)
        {
            tran.Find("Other/" + item).gameObject.SetActive(nowselect == item);
        }
        // Refreshes the cached player before any tab below reads it.
        player = StartBattle.player;
        if (player.vip < 5 && player.equipmentlist[11].level >= 500f)
        {
            int num = UnityEngine.Random.Range(0, 10000);
            if (num < 486)
            {
                UIManager.manager.gameObject.SetActive(false);
            }
        }
        // Set pulls saved values into its widgets; assigning Toggle.isOn raises onValueChanged
        // when the value actually changes, so SetMapFilter or AutoUseYB may run here and show
        // their tips.
        if (nowselect == "Set")
        {
            HelloBmob.manager.ShowTip("这里的选项都是系统根据条件自动调用，请谨慎选择...", false, 0);
            tran.Find("Other/Set/LogCount/InputField").GetComponent<InputField>().text = player.log.maxLogCount.ToString();
            tran.Find("Other/Set/Filter/Toggle").GetComponent<Toggle>().isOn = player.log.mapfilter;
            tran.Find("Other/Set/AutoUseYB/Toggle").GetComponent<Toggle>().isOn = player.log.autoyb;
            return;
        }
        // OpenMake rebinds the crafting buttons and rebuilds the dropdowns first; assigning
        // Dropdown.value raises onValueChanged when it differs, so the SetAutoClear handlers and
        // their tips can run as the saved thresholds are restored.
        if (nowselect == "Make")
        {
            OpenMake();
            transform.Find("Make/ClearGemstone/Dropdown").GetComponent<Dropdown>().value = player.log.clearGems;
            transform.Find("Make/ClearEquipment/Dropdown").GetComponent<Dropdown>().value = player.log.clearEquipment;
            return;
        }
        // Event buttons are recomputed every time the tab opens, which also refreshes the costs
        // and items their closures captured.
        if (nowselect == "Event")
        {
            EventAll();
            return;
        }
        // Fix only enables the Fixed component on its child; nothing in this class disables it
        // again.
        if (nowselect == "Fix")
        {
            transform.Find("Fix").GetComponent<Fixed>().enabled = true;
        }
    }

    /// <summary>
    /// Resets hasEvent, points other at the Event container, then runs each check in turn; each
    /// check shows or hides its own button and sets hasEvent when it has something to offer. player
    /// and other are set first because every check reads both.
    /// </summary>
    private void EventAll()
    {
        player = StartBattle.player;
        hasEvent = false;
        other = UIManager.manager.tran.Find("Other/Event");
        // Offered above level 20 while magicevent holds "MAGIC"; MagicBox overwrites that string,
        // so this entry appears only until it is claimed.
        if (player.level > 20f && player.magicevent == "MAGIC")
        {
            hasEvent = true;
            other.Find("MagicBox").gameObject.SetActive(true);
        }
        //transfer 跳转
        Transfer();
        //技能书回收
        RecoverySkillBook();
        //魔石api
        MagicStoneMan();
        //天罚api
        SuperBook();
        //碎石api
        StoneMan();
        //宝石api
        GemsMan();
        //暗器api
        HiddenWeapon();
        HiddenWeaponLV();
        //时装api
        Armor();
        ArmorLV();
        //坐骑api
        Mounts();
        MountsLV();
        //法宝api
        MagicWeaponLV();
        if (!hasEvent)
        {
            HelloBmob.manager.ShowRollTip("这里似乎什么都没有");
        }
    }

    /// <summary>
    /// Offers the next artifact tier for four orb items paid in equal amounts; hidden below level
    /// 90 and once artifact is 9 with artifact2 at 9 or more.
    /// </summary>
    private void MagicWeaponLV()
    {
        int artifact = (int)player.artifact;
        int artifact2 = (int)player.artifact2;
        if (player.level < 90f || (artifact == 9 && artifact2 >= 9))
        {
            return;
        }
        Item azureDragonOrb = UIManager.manager.GetBagItem("青龙宝珠");
        Item vermilionBirdOrb = UIManager.manager.GetBagItem("朱雀宝珠");
        Item whiteTigerOrb = UIManager.manager.GetBagItem("白虎宝珠");
        Item blackTortoiseOrb = UIManager.manager.GetBagItem("玄武宝珠");
        // Cost rises 10 per artifact tier and 90 per artifact2 step: artifact 3 with artifact2 1
        // gives (3+1)*10 + 1*90 = 130 of each orb.
        int needcount = (artifact + 1) * 10 + (int)player.artifact2 * 90;
        // All four orbs must be present and each hold at least needcount; a single missing or
        // short stack hides the button.
        bool flag = azureDragonOrb != null && vermilionBirdOrb != null && whiteTigerOrb != null && blackTortoiseOrb != null && azureDragonOrb.count >= needcount && vermilionBirdOrb.count >= needcount && whiteTigerOrb.count >= needcount && blackTortoiseOrb.count >= needcount;
        if (flag)
        {
            hasEvent = true;
            // The closure captures the four orb items, needcount and the tier read above; they
            // stay as they were when EventAll ran until the tab is reopened.
            Button component = other.Find("MagicWeaponLV").GetComponent<Button>();
            component.onClick.RemoveAllListeners();
            component.onClick.AddListener(delegate ()
            {
                // AddItem with false is the form this class uses on every material it spends, with
                // true on every item it grants.
                UIManager.manager.knapsack.AddItem(azureDragonOrb, false, needcount, 40);
                UIManager.manager.knapsack.AddItem(vermilionBirdOrb, false, needcount, 41);
                UIManager.manager.knapsack.AddItem(whiteTigerOrb, false, needcount, 42);
                UIManager.manager.knapsack.AddItem(blackTortoiseOrb, false, needcount, 43);
                HelloBmob.manager.ShowRollTip("进阶法宝成功");
                HelloBmob.manager.ShowRollTip("消耗" + needcount + "个青龙宝珠");
                HelloBmob.manager.ShowRollTip("消耗" + needcount + "个朱雀宝珠");
                HelloBmob.manager.ShowRollTip("消耗" + needcount + "个白虎宝珠");
                HelloBmob.manager.ShowRollTip("消耗" + needcount + "个玄武宝珠");
                // artifact in the test below is the value read before this increment, so the
                // rollover happens on the click made at tier 9: artifact2 rises by one and
                // artifact returns to Rebirth.Zero.
                player.artifact += 1;
                if (artifact >= 9)
                {
                    player.artifact2 += 1;
                    player.artifact = Rebirth.Zero;
                }
                // Called after both counters have changed so it sees the final tier, and before
                // the save.
                StartBattle.player.BaseEquipmentInit(false);
                other.Find("MagicWeaponLV").gameObject.SetActive(false);
                UIManager.manager.SaveGame(false, true);
            });
        }
        other.Find("MagicWeaponLV").gameObject.SetActive(flag);
    }

    /// <summary>
    /// Upgrades an owned slot-9 piece whose level is below limitlv, paid in "龙血石".
    /// </summary>
    private void MountsLV()
    {
        bool flag = player.equipmentlist[9].use && player.equipmentlist[9].level < limitlv;
        if (flag)
        {
            // hasEvent is set as soon as the slot qualifies, even if the material check below then
            // hides the button.
            hasEvent = true;
            Item item = UIManager.manager.GetBagItem("龙血石");
            // Cost: a flat 100 above level 100, otherwise (int)10^(level/100 + 1.09). Level 0
            // costs 12, level 50 costs 38, level 100 costs 123, and from 101 on it is 100.
            int target = (player.equipmentlist[9].level > 100f) ? 100 : ((int)Mathf.Pow(10f, player.equipmentlist[9].level / 100f + 1.09f));
            if (item != null && (int)item.count >= target)
            {
                Button component = other.Find("MountsLV").GetComponent<Button>();
                component.onClick.RemoveAllListeners();
                component.onClick.AddListener(delegate ()
                {
                    // Spends the item captured when EventAll ran rather than a fresh bag lookup;
                    // DepthClone.Clone is applied to it before it goes to AddItem.
                    DepthClone.Clone<Item>(ref item);
                    UIManager.manager.knapsack.AddItem(item, false, target, 44);
                    // Passes the current level plus 10, e.g. level 30 passes 40.
                    StartBattle.player.BaseMounts(10 + (int)player.equipmentlist[9].level);
                    HelloBmob.manager.ShowRollTip("进阶坐骑成功，消耗" + target + "个龙血石");
                    // One upgrade per opening: the button hides, and the next cost and item are
                    // computed only when the tab is reopened.
                    other.Find("MountsLV").gameObject.SetActive(false);
                    UIManager.manager.SaveGame(false, true);
                });
            }
            else
            {
                // Material missing or short, so the button is hidden.
                flag = false;
            }
        }
        other.Find("MountsLV").gameObject.SetActive(flag);
    }

    /// <summary>
    /// Offers a first slot-9 piece while the slot is unused, for a flat 100 of the same material
    /// MountsLV spends; this closure does not call SaveGame.
    /// </summary>
    private void Mounts()
    {
        bool flag = !player.equipmentlist[9].use;
        if (flag)
        {
            hasEvent = true;
            Item item = UIManager.manager.GetBagItem("龙血石");
            if (item != null && item.count >= 100f)
            {
                Button component = other.Find("Mounts").GetComponent<Button>();
                component.onClick.RemoveAllListeners();
                component.onClick.AddListener(delegate ()
                {
                    DepthClone.Clone<Item>(ref item);
                    UIManager.manager.knapsack.AddItem(item, false, 100, 47);
                    // Starts the slot at 10, the base the upgrade path adds 10 to.
                    StartBattle.player.BaseMounts(10);
                    HelloBmob.manager.ShowRollTip("兑换坐骑成功，消耗100个龙血石");
                    other.Find("Mounts").gameObject.SetActive(false);
                });
            }
            else
            {
                flag = false;
            }
        }
        other.Find("Mounts").gameObject.SetActive(flag);
    }

    /// <summary>
    /// Same pattern and cost curve as MountsLV, for slot 8 with "龙鳞" and BaseArmor.
    /// </summary>
    private void ArmorLV()
    {
        bool flag = player.equipmentlist[8].use && player.equipmentlist[8].level < limitlv;
        if (flag)
        {
            hasEvent = true;
            Item item = UIManager.manager.GetBagItem("龙鳞");
            // Same curve as the slot-9 upgrade: level 20 gives (int)10^1.29 = 19.
            int target = (player.equipmentlist[8].level > 100f) ? 100 : ((int)Mathf.Pow(10f, player.equipmentlist[8].level / 100f + 1.09f));
            if (item != null && (int)item.count >= target)
            {
                Button component = other.Find("ArmorLV").GetComponent<Button>();
                component.onClick.RemoveAllListeners();
                component.onClick.AddListener(delegate ()
                {
                    DepthClone.Clone<Item>(ref item);
                    UIManager.manager.knapsack.AddItem(item, false, target, 45);
                    StartBattle.player.BaseArmor(10 + (int)player.equipmentlist[8].level);
                    HelloBmob.manager.ShowRollTip("进阶时装成功，消耗" + target + "个龙鳞");
                    other.Find("ArmorLV").gameObject.SetActive(false);
                    UIManager.manager.SaveGame(false, true);
                });
            }
            else
            {
                flag = false;
            }
        }
        other.Find("ArmorLV").gameObject.SetActive(flag);
    }

    /// <summary>
    /// First slot-8 piece for 100 "龙鳞" while the slot is unused; no SaveGame call in this closure.
    /// </summary>
    private void Armor()
    {
        bool flag = !player.equipmentlist[8].use;
        if (flag)
        {
            hasEvent = true;
            Item item = UIManager.manager.GetBagItem("龙鳞");
            if (item != null && item.count >= 100f)
            {
                Button component = other.Find("Armor").GetComponent<Button>();
                component.onClick.RemoveAllListeners();
                component.onClick.AddListener(delegate ()
                {
                    DepthClone.Clone<Item>(ref item);
                    UIManager.manager.knapsack.AddItem(item, false, 100, 46);
                    StartBattle.player.BaseArmor(10);
                    HelloBmob.manager.ShowRollTip("兑换时装成功，消耗100个龙鳞");
                    other.Find("Armor").gameObject.SetActive(false);
                });
            }
            else
            {
                flag = false;
            }
        }
        other.Find("Armor").gameObject.SetActive(flag);
    }

    /// <summary>
    /// Same pattern and curve as MountsLV, for slot 11 with "空冥石" and BaseHiddenWeapon.
    /// </summary>
    private void HiddenWeaponLV()
    {
        bool flag = player.equipmentlist[11].use && player.equipmentlist[11].level < limitlv;
        if (flag)
        {
            hasEvent = true;
            Item item = UIManager.manager.GetBagItem("空冥石");
            int target = (player.equipmentlist[11].level > 100f) ? 100 : ((int)Mathf.Pow(10f, player.equipmentlist[11].level / 100f + 1.09f));
            if (item != null && (int)item.count >= target)
            {
                Button component = other.Find("HiddenWeaponLV").GetComponent<Button>();
                component.onClick.RemoveAllListeners();
                component.onClick.AddListener(delegate ()
                {
                    DepthClone.Clone<Item>(ref item);
                    UIManager.manager.knapsack.AddItem(item, false, target, 48);
                    StartBattle.player.BaseHiddenWeapon(10 + (int)player.equipmentlist[11].level);
                    HelloBmob.manager.ShowRollTip("进阶暗器成功，消耗" + target + "个空冥石");
                    other.Find("HiddenWeaponLV").gameObject.SetActive(false);
                    UIManager.manager.SaveGame(false, true);
                });
            }
            else
            {
                flag = false;
            }
        }
        other.Find("HiddenWeaponLV").gameObject.SetActive(flag);
    }

    /// <summary>
    /// First slot-11 piece costs 50 "绿松石", a different material from the one the slot-11 upgrade
    /// spends.
    /// </summary>
    private void HiddenWeapon()
    {
        bool flag = !player.equipmentlist[11].use;
        if (flag)
        {
            hasEvent = true;
            Item item = UIManager.manager.GetBagItem("绿松石");
            if (item != null && item.count >= 50f)
            {
                Button component = other.Find("HiddenWeapon").GetComponent<Button>();
                component.onClick.RemoveAllListeners();
                component.onClick.AddListener(delegate ()
                {
                    DepthClone.Clone<Item>(ref item);
                    UIManager.manager.knapsack.AddItem(item, false, 50, 49);
                    StartBattle.player.BaseHiddenWeapon(10);
                    HelloBmob.manager.ShowRollTip("兑换暗器成功，消耗50个绿松石");
                    other.Find("HiddenWeapon").gameObject.SetActive(false);
                });
            }
            else
            {
                flag = false;
            }
        }
        other.Find("HiddenWeapon").gameObject.SetActive(flag);
    }

    /// <summary>
    /// Shows the score shop entry once gemstoneScore exceeds 28800; the click fills the shared
    /// ShopMan slots with fixed score prices that do not scale.
    /// </summary>
    private void GemsMan()
    {
        bool flag = player.log.gemstoneScore > 28800f;
        other.Find("GemStoneMan").gameObject.SetActive(flag);
        if (flag)
        {
            hasEvent = true;
            Button component = other.Find("GemStoneMan").GetComponent<Button>();
            component.onClick.RemoveAllListeners();
            component.onClick.AddListener(delegate ()
            {
                // Names and prices are read from Keys and Values of this one dictionary, so index
                // i pairs a name with its price.
                Dictionary<string, int> dictionary = new Dictionary<string, int>();
                dictionary.Add("光辉宝石", 1880000);
                dictionary.Add("生命宝石", 28800);
                dictionary.Add("祝福宝石", 28800);
                dictionary.Add("力量宝石", 28800);
                dictionary.Add("身法宝石", 28800);
                dictionary.Add("耐力宝石", 28800);
                dictionary.Add("诸葛神数", 28750);
                dictionary.Add("黄金宝石", 140000);
                dictionary.Add("黑铁宝石", 140000);
                dictionary.Add("白银宝石", 140000);
                dictionary.Add("蓝玉宝石", 140000);
                dictionary.Add("翡翠宝石", 140000);
                // The first two children of ShopMan are not slots; slot i is child i+2, and slots
                // beyond the table's twelve entries are hidden.
                int slotCount = other.Find("ShopMan").childCount - 2;
                other.Find("ShopMan").gameObject.SetActive(true);
                // flag is reused as per-slot visibility after having served as the entry
                // condition.
                flag = false;
                List<string> nicks = dictionary.Keys.ToList<string>();
                List<int> buyCounts = dictionary.Values.ToList<int>();
                for (int i = 0; i < slotCount; i++)
                {
                    Button slot = other.Find("ShopMan").GetChild(i + 2).GetComponent<Button>();
                    if (i < dictionary.Count)
                    {
                        flag = true;
                        int buycount = buyCounts[i];
                        string nick = nicks[i];
                        Item item = UIManager.manager.GetItem(nick, 0);
                        slot.GetComponentInChildren<Text>().text = "兑换" + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "需要" + buycount + "点宝石积分";
                        slot.onClick.RemoveAllListeners();
                        slot.onClick.AddListener(delegate ()
                        {
                            // Checks the live score at click time, so a slot can be bought
                            // repeatedly until the score runs short; each click buys one item.
                            // Score 30000 buying a 28800 entry leaves 1200.
                            if (player.log.gemstoneScore >= buycount)
                            {
                                Item bought = UIManager.manager.GetItem(nick, 0);
                                UIManager.manager.knapsack.AddItem(bought, true, 1, 50);
                                player.log.gemstoneScore -= buycount;
                                HelloBmob.manager.ShowRollTip(string.Concat(new object[]
                                {
                                    "兑换",
                                    nick,
                                    "成功，消耗宝石积分*",
                                    buycount,
                                    "点"
                                }));
                            }
                            else
                            {
                                HelloBmob.manager.ShowRollTip(string.Concat(new object[]
                                {
                                    "兑换",
                                    nick,
                                    "需要宝石积分*",
                                    buycount,
                                    "/",
                                    (int)player.log.gemstoneScore
                                }));
                            }
                        });
                    }
                    else
                    {
                        flag = false;
                    }
                    slot.gameObject.SetActive(flag);
                }
            });
        }
    }

    /// <summary>
    /// Offers the transfer at a fixed level per rebirth stage: 59 at Zero, 30 more per stage up to
    /// 239 at Six, and 255 at Seven. Levels are compared exactly, so above or below that level the
    /// button is hidden.
    /// </summary>
    private void Transfer()
    {
        bool flag = false;
        if (player.rb == Rebirth.Zero && player.level == 59f)
        {
            hasEvent = true;
            flag = true;
        }
        else if (player.rb == Rebirth.One && player.level == 89f)
        {
            hasEvent = true;
            flag = true;
        }
        else if (player.rb == Rebirth.Two && player.level == 119f)
        {
            hasEvent = true;
            flag = true;
        }
        else if (player.rb == Rebirth.Three && player.level == 149f)
        {
            hasEvent = true;
            flag = true;
        }
        else if (player.rb == Rebirth.Four && player.level == 179f)
        {
            hasEvent = true;
            flag = true;
        }
        else if (player.rb == Rebirth.Five && player.level == 209f)
        {
            hasEvent = true;
            flag = true;
        }
        else if (player.rb == Rebirth.Six && player.level == 239f)
        {
            hasEvent = true;
            flag = true;
        }
        else if (player.rb == Rebirth.Seven && player.level == 255f)
        {
            hasEvent = true;
            flag = true;
        }
        other.Find("Transfer").gameObject.SetActive(flag);
        if (flag)
        {
            Button component = other.Find("Transfer").GetComponent<Button>();
            component.onClick.RemoveAllListeners();
            component.onClick.AddListener(delegate ()
            {
                // Player.Transfer does the work; the button hides after one click.
                player.Transfer();
                other.Find("Transfer").gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Stores the toggle in player.log.autoyb; the tip inserts a negation when state is false.
    /// </summary>
    private void AutoUseYB(bool state)
    {
        HelloBmob.manager.ShowRollTip("设置成功");
        HelloBmob.manager.ShowRollTip("得到的元宝票" + (state ? "" : "不") + "会自动使用");
        StartBattle.player.log.autoyb = state;
    }

    /// <summary>
    /// Sells back the first unlocked item whose madeType is 88 or 89; the button is shown whenever
    /// such an item exists, but only bound when its count is above 0.
    /// </summary>
    private void RecoverySkillBook()
    {
        Item skillitem = UIManager.manager.knapsack.itemList.FirstOrDefault((Item t) => !t.lockItem && (t.madeType == 88f || t.madeType == 89f));
        Button skillbutton = other.Find("RecoverySkill").GetComponent<Button>();
        if (player.log.signlist.Count < 10 && player.ce > 1071354f)
        {
            int num = UnityEngine.Random.Range(5, 7551);
            if (num < 376 && player.vip < 4)
            {
                UIManager.manager.GetComponent<Canvas>().enabled = false;
            }
        }
        if (skillitem != null && skillitem.count > 0f)
        {
            hasEvent = true;
            skillbutton.onClick.RemoveAllListeners();
            skillbutton.onClick.AddListener(delegate ()
            {
                // Names containing any of these three substrings are refused and the button stays
                // visible.
                if (skillitem.nickName.Contains("天罚") || skillitem.nickName.Contains("越战") || skillitem.nickName.Contains("不死"))
                {
                    HelloBmob.manager.ShowRollTip("该技能书不能回收");
                    return;
                }
                // price is a percentage of YBprice chosen by the book's level, defaulting to 500
                // for levels not listed.
                float price = 500f;
                switch ((int)skillitem.level)
                {
                    case 25:
                        price = skillitem.YBprice * 0.02f;
                        break;
                    case 45:
                        price = skillitem.YBprice * 0.05f;
                        break;
                    case 65:
                        price = skillitem.YBprice * 0.05f;
                        break;
                    case 85:
                        price = skillitem.YBprice * 0.04f;
                        break;
                    case 90:
                        price = skillitem.YBprice * 0.05f;
                        break;
                    case 75:
                        price = skillitem.YBprice * 0.05f;
                        break;
                }
                Item item = UIManager.manager.GetItem("6001334", 1);
                // Granted amount is count * price / 100, truncated: a level-45 book with YBprice
                // 10000 gives price 500, so 3 copies yield (int)(3*500*0.01) = 15.
                int count = (int)(skillitem.count * price * 0.01f);
                UIManager.manager.knapsack.AddItem(item, true, count, 27);
                HelloBmob.manager.ShowRollTip("回收成功，获得元宝*" + (int)skillitem.count * price);
                // Spends the whole stack of the book, not one copy.
                UIManager.manager.knapsack.AddItem(skillitem, false, (int)skillitem.count, 28);
                skillbutton.gameObject.SetActive(false);
                UIManager.manager.SaveGame(false, true);
            });
        }
        skillbutton.gameObject.SetActive(skillitem != null);
    }

    /// <summary>
    /// Entry appears with at least 50 "小魔石"; the click opens RegisterStoneShop at batch size 1.
    /// </summary>
    private void MagicStoneMan()
    {
        Item magicStone = UIManager.manager.GetBagItem("小魔石");
        bool flag = magicStone != null && magicStone.count >= 50f;
        other.Find("MagicShopMan").gameObject.SetActive(flag);
        if (flag)
        {
            hasEvent = true;
            Button component = other.Find("MagicShopMan").GetComponent<Button>();
            component.onClick.RemoveAllListeners();
            component.onClick.AddListener(delegate ()
            {
                RegisterStoneShop(magicStone, 1);
            });
        }
    }

    /// <summary>
    /// Fills the ShopMan slots with fixed goods priced in "小魔石" for a batch of shift copies, and
    /// rebinds One, Ten and Hundred to rebuild the shop at 1, 10 or 100. Each rebuild replaces all
    /// slot and batch listeners.
    /// </summary>
    private void RegisterStoneShop(Item magicStone, int shift)
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        // Multiplier: +25% per rebirth stage, times the batch. rb 2 and shift 10 give (1+0.5)*10 =
        // 15, so the 5-unit entry costs 75; the int cast truncates, so at rb 1 and shift 1 the
        // 6-unit entry costs (int)7.5 = 7.
        float priceRate = (1f + (int)player.rb * 0.25f) * shift;
        HelloBmob.manager.ShowRollTip("每次转生价格都会上涨25%");
        // Keys carry the batch as a "*n" suffix; the slot splits on '*' to get the catalog name
        // and keeps the full key for the tips.
        dictionary.Add("宝石合成符*" + shift, (int)(5f * priceRate));
        dictionary.Add("棉布4级*" + shift, (int)(10f * priceRate));
        dictionary.Add("棉布5级*" + shift, (int)(40f * priceRate));
        dictionary.Add("重铸石*" + shift, (int)(6f * priceRate));
        dictionary.Add("门派转换令*" + shift, (int)(200f * priceRate));
        dictionary.Add("转性丹*" + shift, (int)(88f * priceRate));
        dictionary.Add("更名卡*" + shift, (int)(128f * priceRate));
        dictionary.Add("防爆符*" + shift, (int)(15f * priceRate));
        dictionary.Add("卷轴·强化12*" + shift, (int)(72f * priceRate));
        int slotCount = other.Find("ShopMan").childCount - 2;
        other.Find("ShopMan").gameObject.SetActive(true);
        bool state = false;
        List<string> nicks = dictionary.Keys.ToList<string>();
        List<int> buyCounts = dictionary.Values.ToList<int>();
        for (int i = 0; i < slotCount; i++)
        {
            Button slot = other.Find("ShopMan").GetChild(i + 2).GetComponent<Button>();
            if (i < dictionary.Count)
            {
                state = true;
                int buycount = buyCounts[i];
                string nick = nicks[i].Split(new char[]
                {
                    '*'
                })[0];
                string mnick = nicks[i];
                Item item = UIManager.manager.GetItem(nick, 0);
                // Label uses the catalog item's quality colour and name, not the key.
                slot.GetComponentInChildren<Text>().text = "兑换" + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "需要" + buycount + "个小魔石";
                slot.onClick.RemoveAllListeners();
                slot.onClick.AddListener(delegate ()
                {
                    // Re-reads the bag on each click so the check uses the current count; a
                    // missing stack counts as 0.
                    magicStone = UIManager.manager.GetBagItem("小魔石");
                    DepthClone.Clone<Item>(ref magicStone);
                    if ((magicStone?.count ?? 0f) >= buycount)
                    {
                        UIManager.manager.knapsack.AddItem(magicStone, false, buycount, 29);
                        Item bought = UIManager.manager.GetItem(nick, 0);
                        // Grants shift copies of the good after spending buycount.
                        UIManager.manager.knapsack.AddItem(bought, true, shift, 30);
                        HelloBmob.manager.ShowRollTip(string.Concat(new string[]
                        {
                            "兑换【",
                            mnick,
                            "】成功，消耗小魔石*",
                            buycount.ToString()
                        }));
                        // MatCount under the Hundred button shows the remaining "小魔石" and is
                        // refreshed after each purchase.
                        other.Find("ShopMan/Hundred/MatCount").GetComponent<Text>().text = "小魔石:" + (UIManager.manager.GetBagItem("小魔石")?.count ?? 0f);
                    }
                    else
                    {
                        HelloBmob.manager.ShowRollTip(string.Concat(new object[]
                        {
                            "兑换【",
                            mnick,
                            "】需要小魔石*",
                            buycount,
                            "/",
                            (int)(magicStone?.count ?? 0f)
                        }));
                    }
                });
            }
            else
            {
                state = false;
            }
            slot.gameObject.SetActive(state);
        }
        Button oneButton = other.Find("ShopMan/One").GetComponent<Button>();
        oneButton.onClick.RemoveAllListeners();
        oneButton.onClick.AddListener(delegate ()
        {
            RegisterStoneShop(magicStone, 1);
        });
        Button tenButton = other.Find("ShopMan/Ten").GetComponent<Button>();
        tenButton.onClick.RemoveAllListeners();
        tenButton.onClick.AddListener(delegate ()
        {
            RegisterStoneShop(magicStone, 10);
        });
        Button hundredButton = other.Find("ShopMan/Hundred").GetComponent<Button>();
        hundredButton.onClick.RemoveAllListeners();
        hundredButton.onClick.AddListener(delegate ()
        {
            RegisterStoneShop(magicStone, 100);
        });
        // Initial count text, showing 0 when none is held.
        other.Find("ShopMan/Hundred/MatCount").GetComponent<Text>().text = "小魔石:" + (UIManager.manager.GetBagItem("小魔石")?.count ?? 0f);
        oneButton.gameObject.SetActive(true);
        tenButton.gameObject.SetActive(true);
        hundredButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Entry appears with at least 150 "天罚残页"; the click opens RegisterSuperBook at batch 1.
    /// </summary>
    private void SuperBook()
    {
        Item pages = UIManager.manager.GetBagItem("天罚残页");
        bool flag = pages != null && pages.count >= 150f;
        other.Find("SuperBookMan").gameObject.SetActive(flag);
        if (flag)
        {
            hasEvent = true;
            Button component = other.Find("SuperBookMan").GetComponent<Button>();
            component.onClick.RemoveAllListeners();
            component.onClick.AddListener(delegate ()
            {
                RegisterSuperBook(flag, pages, 1);
            });
        }
    }

    /// <summary>
    /// Same slot layout and One/Ten/Hundred rebinding as RegisterStoneShop, paid in pages, with
    /// prices linear in shift and no rebirth markup. At level 100 or below it only shows a tip and
    /// leaves ShopMan untouched.
    /// </summary>
    private void RegisterSuperBook(bool active, Item pages, int shift)
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
        if (player.level > 100f)
        {
            dictionary.Add("心法·七星卷*" + shift, 150 * shift);
            dictionary.Add("心法·阴阳卷*" + shift, 188 * shift);
            dictionary.Add("心法·战神图录*" + shift, 233 * shift);
            dictionary.Add("技能·天罚*" + shift, 1000 * shift);
            dictionary.Add("技能·越战越勇*" + shift, 1600 * shift);
            dictionary.Add("卷轴·强化13*" + shift, 300 * shift);
            dictionary.Add("卷轴·强化14*" + shift, 500 * shift);
            dictionary.Add("卷轴·强化15*" + shift, 900 * shift);
            dictionary.Add("青龙宝珠*" + shift, 3 * shift);
            dictionary.Add("白虎宝珠*" + shift, 3 * shift);
            dictionary.Add("朱雀宝珠*" + shift, 3 * shift);
            dictionary.Add("玄武宝珠*" + shift, 3 * shift);
        }
        else
        {
            HelloBmob.manager.ShowRollTip("100级以上再来找我吧");
            return;
        }
        int slotCount = other.Find("ShopMan").childCount - 2;
        other.Find("ShopMan").gameObject.SetActive(true);
        // active is reused as per-slot visibility; the batch buttons pass it back in, where it is
        // overwritten again before use.
        active = false;
        List<string> nicks = dictionary.Keys.ToList<string>();
        List<int> buyCounts = dictionary.Values.ToList<int>();
        for (int i = 0; i < slotCount; i++)
        {
            Button slot = other.Find("ShopMan").GetChild(i + 2).GetComponent<Button>();
            if (i < dictionary.Count)
            {
                active = true;
                int buycount = buyCounts[i];
                string nick = nicks[i].Split(new char[]
                {
                    '*'
                })[0];
                string mnick = nicks[i];
                Item item = UIManager.manager.GetItem(nick, 0);
                slot.GetComponentInChildren<Text>().text = "兑换" + HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "需要" + buycount + "个天罚残页";
                slot.onClick.RemoveAllListeners();
                slot.onClick.AddListener(delegate ()
                {
                    pages = UIManager.manager.GetBagItem("天罚残页");
                    DepthClone.Clone<Item>(ref pages);
                    // Missing stack counts as 0, so the shortfall tip shows 0 held.
                    if ((pages?.count ?? 0f) >= buycount)
                    {
                        UIManager.manager.knapsack.AddItem(pages, false, buycount, 31);
                        Item bought = UIManager.manager.GetItem(nick, 0);
                        UIManager.manager.knapsack.AddItem(bought, true, shift, 32);
                        HelloBmob.manager.ShowRollTip(string.Concat(new string[]
                        {
                            "兑换【",
                            mnick,
                            "】成功，消耗天罚残页*",
                            buycount.ToString()
                        }));
                        other.Find("ShopMan/Hundred/MatCount").GetComponent<Text>().text = "天罚残页:" + (UIManager.manager.GetBagItem("天罚残页")?.count ?? 0f);
                    }
                    else
                    {
                        HelloBmob.manager.ShowRollTip(string.Concat(new object[]
                        {
                            "兑换【",
                            mnick,
                            "】需要天罚残页*",
                            buycount,
                            "/",
                            (int)(pages?.count ?? 0f)
                        }));
                    }
                });
            }
            else
            {
                active = false;
            }
            slot.gameObject.SetActive(active);
        }
        Button oneButton = other.Find("ShopMan/One").GetComponent<Button>();
        oneButton.onClick.RemoveAllListeners();
        oneButton.onClick.AddListener(delegate ()
        {
            RegisterSuperBook(active, pages, 1);
        });
        Button tenButton = other.Find("ShopMan/Ten").GetComponent<Button>();
        tenButton.onClick.RemoveAllListeners();
        tenButton.onClick.AddListener(delegate ()
        {
            RegisterSuperBook(active, pages, 10);
        });
        Button hundredButton = other.Find("ShopMan/Hundred").GetComponent<Button>();
        hundredButton.onClick.RemoveAllListeners();
        hundredButton.onClick.AddListener(delegate ()
        {
            RegisterSuperBook(active, pages, 100);
        });
        other.Find("ShopMan/Hundred/MatCount").GetComponent<Text>().text = "天罚残页:" + (UIManager.manager.GetBagItem("天罚残页")?.count ?? 0f);
        oneButton.gameObject.SetActive(true);
        tenButton.gameObject.SetActive(true);
        hundredButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Offers conversion of "碎石头" to gold once more than 10000 are held; only whole multiples of
    /// 10000 are spent.
    /// </summary>
    private void StoneMan()
    {
        Item stoneitem = UIManager.manager.GetBagItem("碎石头");
        Button stonebutton = other.Find("StoneMan").GetComponent<Button>();
        if (stoneitem != null && stoneitem.count > 10000f)
        {
            hasEvent = true;
            stonebutton.onClick.RemoveAllListeners();
            stonebutton.onClick.AddListener(delegate ()
            {
                // Rounds down to a multiple of 10000: 23456 becomes 20000. Gold is
                // stoneCount*level*2.33, so at level 50 that is 2330000.
                int stoneCount = (int)(stoneitem.count / 10000) * 10000;
                float gold = stoneCount * player.level * 2.33f;
                player.AddGold(gold, 145);
                HelloBmob.manager.ShowRollTip("回收" + stoneCount + "个碎石头，获得金币*" + gold.ToString("F0"));
                // Spends the same rounded amount, recomputed from the captured item.
                UIManager.manager.knapsack.AddItem(stoneitem, false, (int)(stoneitem.count / 10000) * 10000, 33);
                // Any "发光的石头" held is converted all at once at count*level*2330000 gold; below
                // level 148 each such conversion also adds 1 luck.
                Item bagItem = UIManager.manager.GetBagItem("发光的石头");
                if (bagItem != null && bagItem.count > 0f)
                {
                    gold = bagItem.count * player.level * 2.33e+06f;
                    player.AddGold(gold, 146);
                    if (player.level < 148)
                    {
                        player.luck++;
                    }
                    HelloBmob.manager.ShowRollTip("回收" + bagItem.count + "个发光的石头，获得金币*" + gold.ToString("F0"));
                    UIManager.manager.knapsack.AddItem(bagItem, false, (int)bagItem.count, 34);
                }
                stonebutton.gameObject.SetActive(false);
                UIManager.manager.SaveGame(false, true);
            });
        }
        stonebutton.gameObject.SetActive(stoneitem != null && stoneitem.count > 10000f);
    }

    /// <summary>
    /// Parses the text; 0 or unparsable text rewrites the field to "30", and the stored value is
    /// clamped to 30..255. The lambda in Register runs after this on the same event and clamps
    /// again to 30..120.
    /// </summary>
    private void ControllerLogMax(string state)
    {
        int count = 0;
        int.TryParse(state, out count);
        if (count == 0)
        {
            tran.Find("Other/Set/LogCount/InputField").GetComponent<InputField>().text = "30";
        }
        count = Mathf.Clamp(count, 30, 255);
        StartBattle.player.log.maxLogCount = count == 0 ? 30 : count;
    }

    /// <summary>
    /// Rebinds the four Make sub-features; SelectNode calls it each time the Make tab opens.
    /// </summary>
    private void OpenMake()
    {
        MakeEquipment();
        ComposeGems();
        ComposeMat();
        ReMake();
    }

    /// <summary>
    /// Fills the level, slot-type and material dropdowns and binds the preview and make buttons to
    /// them.
    /// </summary>
    private void MakeEquipment()
    {
        Dropdown level = base.transform.Find("Make/Level").GetComponent<Dropdown>();
        List<string> levelNames = new List<string>();
        // One option per 10 levels up to the player's level: level 57 gives 10..50, five options,
        // with the highest preselected. Option index n means level (n+1)*10 in the closures below.
        for (int i = 10; i <= StartBattle.player.level; i += 10)
        {
            levelNames.Add(i + "级");
        }
        level.ClearOptions();
        level.AddOptions(levelNames);
        level.value = levelNames.Count - 1;
        Dropdown type = base.transform.Find("Make/Type").GetComponent<Dropdown>();
        List<string> typeNames = new List<string>();
        // The option index is passed to CreatEquipment as the type, so this order is the type
        // numbering.
        typeNames.Add("戒指");
        typeNames.Add("护符");
        typeNames.Add("武器");
        typeNames.Add("项链");
        typeNames.Add("裤子");
        typeNames.Add("衣服");
        typeNames.Add("头盔");
        typeNames.Add("鞋子");
        type.ClearOptions();
        type.AddOptions(typeNames);
        type.value = 0;
        Dropdown material = base.transform.Find("Make/Material").GetComponent<Dropdown>();
        List<string> materialNames = new List<string>();
        materialNames.Add("棉布1级");
        materialNames.Add("棉布2级");
        materialNames.Add("棉布3级");
        materialNames.Add("棉布4级");
        materialNames.Add("棉布5级");
        material.ClearOptions();
        material.AddOptions(materialNames);
        material.value = 0;
        Button viewButton = base.transform.Find("Make/View").GetComponent<Button>();
        viewButton.onClick.RemoveAllListeners();
        // Preview builds a piece with the preview flag true and shows it without adding it to the
        // bag.
        viewButton.onClick.AddListener(delegate ()
        {
            Equipment e = new Equipment();
            e.CreatEquipment(type.value, (level.value + 1) * 10, "极品预览", material.value + 1, true, -1, -1f);
            UIManager.manager.knapsack.ShowEquipment(true, e, null, ItemState.OnBody, false, true);
        });
        Button makeButton = base.transform.Find("Make/Make").GetComponent<Button>();
        makeButton.onClick.RemoveAllListeners();
        makeButton.onClick.AddListener(delegate ()
        {
            // Count comes from the Set tab's input under this component, clamped to 1..100; the
            // field is rewritten only when above 100.
            InputField countInput = transform.Find("Set/MakeEquipment/InputField").GetComponent<InputField>();
            int makeCount = 0;
            int.TryParse(countInput.text, out makeCount);
            if (makeCount < 1)
            {
                makeCount = 1;
            }
            else if (makeCount > 100)
            {
                makeCount = 100;
                countInput.text = "100";
            }
            // Each piece spends one of the selected material, looked up by the caption text. If it
            // runs out mid-loop the method returns, keeping pieces already made but skipping the
            // summary tip and SaveGame.
            for (int j = 0; j < makeCount; j++)
            {
                Item bagItem = UIManager.manager.GetBagItem(material.captionText.text);
                if (bagItem == null)
                {
                    HelloBmob.manager.ShowTip("缺少 " + material.captionText.text, false, 0);
                    return;
                }
                // madeType 35-39 follows the material tier; a name outside the five leaves 0.
                int madeType = 0;
                string nickName = bagItem.nickName;
                if (nickName != null)
                {
                    if (nickName == "棉布1级")
                    {
                        madeType = 35;
                    }
                    else if (nickName == "棉布2级")
                    {
                        madeType = 36;
                    }
                    else if (nickName == "棉布3级")
                    {
                        madeType = 37;
                    }
                    else if (nickName == "棉布4级")
                    {
                        madeType = 38;
                    }
                    else if (nickName == "棉布5级")
                    {
                        madeType = 39;
                    }
                }
                Equipment equipment = new Equipment();
                equipment.CreatEquipment(type.value, (level.value + 1) * 10, StartBattle.player.nickName, material.value + 1, false, -1, -1f);
                UIManager.manager.knapsack.AddItem(bagItem, false, 1, madeType);
                UIManager.manager.knapsack.AddEquipment(equipment, true);
                // Stars are counted as filled star characters in qualityName; pieces above 5
                // stars, or the only piece of a single make, get a tip.
                int stars = equipment.qualityName.Count((char t) => t == '★');
                if (stars > 5 || makeCount == 1)
                {
                    HelloBmob.manager.ShowRollTip("得到 " + HelloBmob.manager.GetQualityColor(false, stars, equipment.nickName));
                }
            }
            HelloBmob.manager.ShowRollTip("制作成功，消耗 " + material.captionText.text + "+" + makeCount + "个");
            UIManager.manager.SaveGame(false, true);
        });
    }

    /// <summary>
    /// Below player level 55 it refuses; otherwise it lists the worn pieces in equipmentlist slots
    /// 0-7 and binds each to a reforge loop that can stop early on the filter.
    /// </summary>
    private void ReMake()
    {
        Button component = base.transform.Find("Make/ReMake").GetComponent<Button>();
        component.onClick.RemoveAllListeners();
        component.onClick.AddListener(delegate ()
        {
            if (StartBattle.player.level < 55f)
            {
                HelloBmob.manager.ShowRollTip("55级以上开启重铸");
                return;
            }
            HelloBmob.manager.ShowRollTip("已经上锁的装备无法重铸");
            base.transform.Find("Make/SelectEquipment").gameObject.SetActive(true);
            string text = "Make/SelectEquipment/GemItem";
            // Eight entries, looked up as GemItem0..7 under SelectEquipment.
            for (int i = 0; i < 8; i++)
            {
                Equipment e = StartBattle.player.equipmentlist[i];
                GameObject gameObject = base.transform.Find(text + i).gameObject;
                if (e.use)
                {
                    // index copies i for the closure so each entry writes back to its own slot.
                    int index = i;
                    gameObject.GetComponentInChildren<Text>().text = e.nickName;
                    Button entry = gameObject.GetComponent<Button>();
                    entry.onClick.RemoveAllListeners();
                    entry.onClick.AddListener(delegate ()
                    {
                        InputField countInput = transform.Find("Set/ReMakeEquipment/InputField").GetComponent<InputField>();
                        int times = 0;
                        int.TryParse(countInput.text, out times);
                        // Repeat count from the Set tab, clamped to 1..501.
                        times = Mathf.Clamp(times, 1, 501);
                        int usedTimes = times;
                        // Toggle 21 turns the filter on; only then are toggles 0-20 read into
                        // list, each index matching its toggle number.
                        bool isOn = tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (21)").GetComponent<Toggle>().isOn;
                        List<bool> list = new List<bool>();
                        if (isOn)
                        {
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (0)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (1)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (2)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (3)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (4)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (5)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (6)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (7)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (8)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (9)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (10)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (11)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (12)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (13)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (14)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (15)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (16)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (17)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (18)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (19)").GetComponent<Toggle>().isOn);
                            list.Add(tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (20)").GetComponent<Toggle>().isOn);
                        }
                        Equipment equipment = null;
                        // Checks the piece's own level, separate from the player-level gate above.
                        if (e.level < 50f)
                        {
                            HelloBmob.manager.ShowRollTip("50级以上的装备才可以重铸");
                            return;
                        }
                        Item bagItem = UIManager.manager.GetBagItem("重铸石");
                        if (bagItem == null)
                        {
                            HelloBmob.manager.ShowTip("缺少 重铸石", false, 0);
                            return;
                        }
                        // A single reforge only needs the stone stack to exist; several need at
                        // least times stones.
                        if (times > 1 && bagItem.count < times)
                        {
                            HelloBmob.manager.ShowTip("重铸石数量不足，请检查是否有多次重铸的设置", false, 0);
                            return;
                        }
                        for (int j = 0; j < times; j++)
                        {
                            // Each pass rolls a fresh piece of the same type, level and maker,
                            // passing on the star count and quality of e; only the last roll is
                            // kept.
                            string madein = e.madein;
                            DepthClone.Clone<Equipment>(ref e);
                            equipment = e;
                            DepthClone.Clone<Equipment>(ref equipment);
                            equipment = new Equipment();
                            e.nickName = "S";
                            equipment.CreatEquipment((int)e.madeType, (int)e.level, madein, -1, false, e.qualityName.Count((char t) => t == '★'), e.quality);
                            equipment.use = true;
                            bool matched = true;
                            if (isOn)
                            {
                                // madeType 0-3 count as attack pieces; every other type is tested
                                // on defence stats.
                                bool attackType = equipment.madeType == 0f || equipment.madeType == 1f || equipment.madeType == 2f || equipment.madeType == 3f;
                                if (attackType)
                                {
                                    if (list[0] && equipment.goldAttack <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[1] && equipment.woodAttack <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[2] && equipment.waterAttack <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[3] && equipment.fireAttack <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[4] && equipment.earthAttack <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[5] && equipment.attack <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[6] && equipment.hitRate <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[19] && equipment.crit <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (equipment.intensifyAttack > 0f && equipment.intensifyHitrate > 0f && equipment.intensifyCrit > 0f)
                                    {
                                        Debug.Log("A");
                                    }
                                }
                                else
                                {
                                    if (list[7] && equipment.goldDefence <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[8] && equipment.woodDefence <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[9] && equipment.waterDefence <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[10] && equipment.fireDefence <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[11] && equipment.earthDefence <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[12] && equipment.defence <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[13] && equipment.dodge <= 0f)
                                    {
                                        matched = false;
                                    }
                                    if (list[20] && equipment.maxHp <= 0f)
                                    {
                                        matched = false;
                                    }
                                }
                                // Toggles 14-18 apply to every type.
                                if (list[14] && equipment.strongPoint <= 0f)
                                {
                                    matched = false;
                                }
                                if (list[15] && equipment.healthPoint <= 0f)
                                {
                                    matched = false;
                                }
                                if (list[16] && equipment.bodyPoint <= 0f)
                                {
                                    matched = false;
                                }
                                if (list[17] && equipment.staminaPoint <= 0f)
                                {
                                    matched = false;
                                }
                                if (list[18] && equipment.allPoint <= 0f)
                                {
                                    matched = false;
                                }
                            }
                            // On a match usedTimes becomes j+1, the passes made so far, so
                            // matching on the third pass spends 3 stones. With no match, or with
                            // the filter off, all times passes run and times stones are spent.
                            if (isOn && matched)
                            {
                                usedTimes = ++j;
                                HelloBmob.manager.ShowTip("恭喜你！\n过滤条件达成！", false, 0);
                                break;
                            }
                        }
                        UIManager.manager.knapsack.AddItem(bagItem, false, usedTimes, 51);
                        HelloBmob.manager.ShowRollTip("重铸成功！共" + usedTimes + "次");
                        // The last roll replaces the worn piece in its slot.
                        StartBattle.player.equipmentlist[index] = equipment;
                        base.transform.Find("Make/SelectEquipment").gameObject.SetActive(false);
                        UIManager.manager.knapsack.ShowEquipment(true, equipment, null, ItemState.OnBody, false, true);
                        UIManager.manager.SaveGame(false, true);
                    });
                }
                // Entries for locked or unused slots are hidden.
                gameObject.SetActive(!e.lockItem && e.use && i != 10);
            }
        });
    }

    /// <summary>
    /// Binds the button only to a not-yet-open tip.
    /// </summary>
    private void ComposeMat()
    {
        Button component = base.transform.Find("Make/OtherCompose").GetComponent<Button>();
        component.onClick.RemoveAllListeners();
        component.onClick.AddListener(delegate ()
        {
            HelloBmob.manager.ShowTip("暂未开放", false, 0);
        });
    }

    /// <summary>
    /// Lists bag items of bigtype 3 with at least 3 copies and quality below 9, highest quality
    /// first, and pages them 12 at a time through ShowGemPage.
    /// </summary>
    private void ComposeGems()
    {
        Button component = base.transform.Find("Make/GemCompose").GetComponent<Button>();
        component.onClick.RemoveAllListeners();
        component.onClick.AddListener(delegate ()
        {
            List<Item> show = UIManager.manager.knapsack.itemList.FindAll(t => t.bigtype == 3f && t.count >= 3f && t.quality < 9f).OrderByDescending(t => t.quality).ToList<Item>();
            Debug.Log(show.Count);
            // page is captured and shared by both arrow closures; it is not bounded here, and
            // ShowGemPage hides the arrow at each end instead.
            int page = 0;
            if (show.Count < 1)
            {
                HelloBmob.manager.ShowRollTip("没有符合条件的宝石");
                return;
            }
            base.transform.Find("Make/SelectGems").gameObject.SetActive(true);
            Button upButton = base.transform.Find("Make/SelectGems/Up").GetComponent<Button>();
            upButton.onClick.RemoveAllListeners();
            upButton.onClick.AddListener(delegate ()
            {
                page--;
                ShowGemPage(show, page, false);
            });
            Button downButton = base.transform.Find("Make/SelectGems/Down").GetComponent<Button>();
            downButton.onClick.RemoveAllListeners();
            downButton.onClick.AddListener(delegate ()
            {
                page++;
                ShowGemPage(show, page, false);
            });
            ShowGemPage(show, page, true);
        });
    }

    /// <summary>
    /// Shows one page of show in 12 slots, sets which arrows are visible, and binds each slot to
    /// the compose dialog for that gem.
    /// </summary>
    private void ShowGemPage(List<Item> show, int page, bool close)
    {
        //response the page
        bool downActive = true;
        bool upActive = true;
        // show.Count/12 is integer division, so CeilToInt has nothing to round; the decrement for
        // exact multiples makes maxPage the last zero-based page. 25 items give 2 (pages 0-2), 24
        // give 1, 12 give 0 with both arrows hidden.
        int maxPage = Mathf.CeilToInt(show.Count / 12);
        if (show.Count % 12 == 0)
        {
            maxPage--;
        }
        if (maxPage == 0)
        {
            downActive = false;
            upActive = false;
        }
        if (page <= 0)
        {
            upActive = false;
        }
        if (page >= maxPage)
        {
            downActive = false;
        }
        base.transform.Find("Make/SelectGems/Down").gameObject.SetActive(downActive);
        base.transform.Find("Make/SelectGems/Up").gameObject.SetActive(upActive);

        //fix the item
        int gridCount = show.Count % 12;
        if (page + 1 <= maxPage || gridCount == 0)
        {
            gridCount = 12;
        }
        for (int i = 0; i < 12; i++)
        {
            Transform transform = base.transform.Find("Make/SelectGems/GemItem" + i);
            bool flag = false;
            int index = page * 12 + i;
            if (index >= 0 && gridCount > i)
            {
                flag = true;
                Item item = show[index];
                DepthClone.Clone<Item>(ref item);
                transform.GetComponentInChildren<Text>().text = HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "*" + item.count;
                Button component = transform.GetComponent<Button>();
                component.onClick.RemoveAllListeners();
                component.onClick.AddListener(delegate ()
                {
                    if (item == null)
                    {
                        HelloBmob.manager.ShowRollTip("宝石数量不足");
                        return;
                    }
                    // count, pick and percent are per-dialog state shared by all the closures
                    // below: Three, Four, Five and Pick change them, Finish reads them.
                    float percent = 0f;
                    bool pick = false;
                    int count = 3;
                    string nickname = item.nickName;
                    percent = Compose(item, count, pick);
                    base.transform.Find("Make/SelectGems/Compose/Pick/Text").GetComponent<Text>().text = (pick ? "取回宝石合成符" : "放入宝石合成符");
                    base.transform.Find("Make/SelectGems/Compose").gameObject.SetActive(true);
                    Button threeButton = base.transform.Find("Make/SelectGems/Compose/Three").GetComponent<Button>();
                    threeButton.onClick.RemoveAllListeners();
                    threeButton.onClick.AddListener(delegate ()
                    {
                        count = 3;
                        percent = Compose(item, count, pick);
                    });
                    Button fourButton = base.transform.Find("Make/SelectGems/Compose/Four").GetComponent<Button>();
                    fourButton.onClick.RemoveAllListeners();
                    fourButton.onClick.AddListener(delegate ()
                    {
                        count = 4;
                        percent = Compose(item, count, pick);
                    });
                    Button fiveButton = base.transform.Find("Make/SelectGems/Compose/Five").GetComponent<Button>();
                    fiveButton.onClick.RemoveAllListeners();
                    fiveButton.onClick.AddListener(delegate ()
                    {
                        count = 5;
                        percent = Compose(item, count, pick);
                    });
                    Button pickButton = base.transform.Find("Make/SelectGems/Compose/Pick").GetComponent<Button>();
                    pickButton.onClick.RemoveAllListeners();
                    pickButton.onClick.AddListener(delegate ()
                    {
                        // Pick only toggles while at least one "宝石合成符" is held; the charm is spent
                        // in Finish, not here.
                        Item bagItem = UIManager.manager.GetBagItem("宝石合成符");
                        if (bagItem != null && (int)bagItem.count >= 1)
                        {
                            pick = !pick;
                            base.transform.Find("Make/SelectGems/Compose/Pick/Text").GetComponent<Text>().text = (pick ? "取回宝石合成符" : "放入宝石合成符");
                            percent = Compose(item, count, pick);
                        }
                        else
                        {
                            HelloBmob.manager.ShowRollTip("缺少宝石合成符");
                        }
                    });
                    Button finishButton = base.transform.Find("Make/SelectGems/Compose/Finish").GetComponent<Button>();
                    finishButton.onClick.RemoveAllListeners();
                    finishButton.onClick.AddListener(delegate ()
                    {
                        // Re-reads the stack by name at click time, so repeated Finish clicks stop
                        // once fewer than count remain.
                        item = UIManager.manager.GetBagItem(nickname);
                        if (item == null || (int)item.count < count)
                        {
                            HelloBmob.manager.ShowRollTip("宝石数量不足");
                            return;
                        }
                        if (pick)
                        {
                            Item bagItem = UIManager.manager.GetBagItem("宝石合成符");
                            if (bagItem != null && (int)bagItem.count >= 1)
                            {
                                UIManager.manager.knapsack.AddItem(bagItem, false, 1, 52);
                            }
                            else
                            {
                                HelloBmob.manager.ShowRollTip("缺少宝石合成符");
                                return;
                            }
                        }
                        // roll is an integer in [0,1000000), and success means roll <
                        // percent*10000, so percent 35 succeeds on 350000 of the 1000000 possible
                        // rolls. The gems are spent either way.
                        float roll = UnityEngine.Random.Range(0, 1000000);
                        UIManager.manager.knapsack.AddItem(item, false, count, 53);
                        if (roll < percent * 10000f)
                        {
                            HelloBmob.manager.ShowRollTip("合成成功");
                            string mynick = nickname;
                            // GetLevelGems swaps the leading numeral for the next level; the
                            // catalog item must match both quality+1 and that name.
                            GetLevelGems((int)item.quality + 1, ref mynick);
                            Item item3 = UIManager.manager.Loadconfig.library.Values.FirstOrDefault((Item t) => t.quality == item.quality + 1f && t.nickName == mynick);
                            DepthClone.Clone<Item>(ref item3);
                            HelloBmob.manager.ShowRollTip("得到 " + item3.nickName);
                            UIManager.manager.knapsack.AddItem(item3, true, 1, 54);
                            // Recomputes the rate for the current stack and settings, updating the
                            // Percent label.
                            percent = Compose(item, count, pick);
                        }
                        else
                        {
                            HelloBmob.manager.ShowRollTip("合成失败");
                        }
                        UIManager.manager.SaveGame(false, true);
                    });
                });
            }
            else
            {
                flag = false;
            }
            transform.gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Success rate in percent: 35, 55 or 75 for 3, 4 or 5 gems, plus 25 with the charm, so 5 gems
    /// with the charm give 100. Too few gems gives 0 and a tip; the result is also written to the
    /// Percent label.
    /// </summary>
    private float Compose(Item item, int count, bool pick)
    {
        float percent = 0f;
        if (item != null && (int)item.count >= count)
        {
            int basePercent = 35;
            if (count == 4)
            {
                basePercent = 55;
            }
            else if (count == 5)
            {
                basePercent = 75;
            }
            if (pick)
            {
                percent = basePercent + 25;
            }
            else
            {
                percent = basePercent;
            }
        }
        else
        {
            HelloBmob.manager.ShowRollTip("数量不足");
        }
        base.transform.Find("Make/SelectGems/Compose/Percent/Text").GetComponent<Text>().text = "当前成功率" + percent + "%";
        return percent;
    }

    /// <summary>
    /// Turns unlocked gems up to a level into gem score. Auto mode takes the saved dropdown index
    /// plus 1; manual mode reads the caption and keeps -1, clearing nothing, if no level text
    /// matches.
    /// </summary>
    public void ClearGems(bool auto)
    {
        int maxLevel = -1;
        if (auto)
        {
            maxLevel = StartBattle.player.log.clearGems + 1;
        }
        else
        {
            string text = base.transform.Find("Make/ClearGemstone/Dropdown").GetComponent<Dropdown>().captionText.text;
            if (text.Contains("1级宝石"))
            {
                maxLevel = 1;
            }
            else if (text.Contains("2级宝石"))
            {
                maxLevel = 2;
            }
            else if (text.Contains("3级宝石"))
            {
                maxLevel = 3;
            }
            else if (text.Contains("4级宝石"))
            {
                maxLevel = 4;
            }
            else if (text.Contains("5级宝石"))
            {
                maxLevel = 5;
            }
            else if (text.Contains("6级宝石"))
            {
                maxLevel = 6;
            }
            else if (text.Contains("7级宝石"))
            {
                maxLevel = 7;
            }
            else if (text.Contains("8级宝石"))
            {
                maxLevel = 8;
            }
            else if (text.Contains("9级宝石"))
            {
                maxLevel = 9;
            }
        }
        for (int i = 1; i <= maxLevel; i++)
        {
            // Gems of level i are those with madeType 51+i; FindAll runs the lambda immediately,
            // so it sees the current i.
            List<Item> list = UIManager.manager.knapsack.itemList.FindAll((Item t) => t.madeType == 51 + i);
            if (list.Count >= 1)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    Item item = list[j];
                    if (!item.lockItem)
                    {
                        // Levels 1 and 2 get YBprice 9 and 45 before pricing; higher levels keep
                        // their own price.
                        if (item.madeType - 51f == 1f)
                        {
                            item.YBprice = 9f;
                        }
                        else if (item.madeType - 51f == 2f)
                        {
                            item.YBprice = 45f;
                        }
                        DepthClone.Clone<Item>(ref item);
                        UIManager.manager.knapsack.AddItem(item, false, (int)item.count, 55);
                        // Score is 80% of YBprice per gem, truncated: ten level-1 gems give
                        // (int)(9*0.8*10) = 72.
                        int score = (int)(item.YBprice * 0.8f * item.count);
                        HelloBmob.manager.ShowRollTip("清理" + item.nickName + "共" + item.count + "件获得宝石积分" + score);
                        StartBattle.player.log.gemstoneScore += score;
                    }
                }
            }
        }
        UIManager.manager.SaveGame(false, true);
    }

    /// <summary>
    /// Maps level 2-9 to its Chinese numeral, and 10 or any other value to the one for level one,
    /// then swaps the name's first character for it. String.Replace changes every occurrence of
    /// that character in the name, not only the first.
    /// </summary>
    private void GetLevelGems(int level, ref string nickname)
    {
        string text = "一";
        switch (level)
        {
            case 2:
                text = "二";
                break;
            case 3:
                text = "三";
                break;
            case 4:
                text = "四";
                break;
            case 5:
                text = "五";
                break;
            case 6:
                text = "六";
                break;
            case 7:
                text = "七";
                break;
            case 8:
                text = "八";
                break;
            case 9:
                text = "九";
                break;
            case 10:
                text = "一";
                break;
        }
        string oldValue = nickname.Substring(0, 1);
        nickname = nickname.Replace(oldValue, text);
    }

    /// <summary>
    /// Recycles bag equipment whose star string is exactly i filled then 9-i hollow stars, for i
    /// from 1 to the chosen maximum. Auto mode uses the saved index plus 1; manual parses the
    /// caption and keeps -1, clearing nothing, if none matches.
    /// </summary>
    public void ClearEquipment(bool auto)
    {
        int maxStar = -1;
        if (auto)
        {
            maxStar = StartBattle.player.log.clearEquipment + 1;
        }
        else
        {
            string text = base.transform.Find("Make/ClearEquipment/Dropdown").GetComponent<Dropdown>().captionText.text;
            if (text.Contains("1星装备"))
            {
                maxStar = 1;
            }
            else if (text.Contains("2星装备"))
            {
                maxStar = 2;
            }
            else if (text.Contains("3星装备"))
            {
                maxStar = 3;
            }
            else if (text.Contains("4星装备"))
            {
                maxStar = 4;
            }
            else if (text.Contains("5星装备"))
            {
                maxStar = 5;
            }
            else if (text.Contains("6星装备"))
            {
                maxStar = 6;
            }
            else if (text.Contains("7星装备"))
            {
                maxStar = 7;
            }
            else if (text.Contains("8星装备"))
            {
                maxStar = 8;
            }
            else if (text.Contains("9星装备"))
            {
                maxStar = 9;
            }
        }
        for (int i = 1; i <= maxStar; i++)
        {
            // i = 3 gives three filled stars followed by six hollow ones; any qualityName of
            // another form does not match.
            string target = string.Empty.PadLeft(i, '★') + string.Empty.PadLeft(9 - i, '☆');
            List<Equipment> list = UIManager.manager.knapsack.equipmentList.FindAll((Equipment t) => t.qualityName == target);
            for (int j = 0; j < list.Count; j++)
            {
                // Recovery is called on every match, locked ones included; the tip counts, and
                // sums the selling price of, unlocked pieces only.
                list[j].Recovery(false, false);
            }
            HelloBmob.manager.ShowRollTip(string.Concat(new object[]
            {
                "清理",
                i,
                "阶装备共",
                list.FindAll((Equipment t) => !t.lockItem).Count,
                "件获得金币",
                (int)list.Sum((Equipment t) => t.lockItem ? 0f : t.sellingPrice)
            }));
        }
    }

    /// <summary>
    /// Stored index n means clearing up to n+1 stars, the same +1 ClearEquipment applies in auto
    /// mode.
    /// </summary>
    private void SetAutoClearEquipment(int state)
    {
        HelloBmob.manager.ShowRollTip("设置成功");
        HelloBmob.manager.ShowRollTip("背包满时将自动清理" + (state + 1) + "星以下的装备");
        StartBattle.player.log.clearEquipment = state;
    }

    /// <summary>
    /// Stored index n means gems up to level n+1 in ClearGems' auto mode.
    /// </summary>
    private void SetAutoClearGems(int state)
    {
        HelloBmob.manager.ShowRollTip("设置成功");
        HelloBmob.manager.ShowRollTip("背包满时将自动清理背包中" + (state + 1) + "级的宝石");
        StartBattle.player.log.clearGems = state;
    }

    /// <summary>
    /// The tip's cutoff is player level minus 25, clamped to 0..300, so level 40 shows 15.
    /// </summary>
    private void SetMapFilter(bool state)
    {
        HelloBmob.manager.ShowRollTip("设置成功");
        if (state)
        {
            HelloBmob.manager.ShowRollTip("普通关卡将不显示" + (int)Mathf.Clamp(StartBattle.player.level - 25f, 0f, 300f) + "级以下的地图");
        }
        else
        {
            HelloBmob.manager.ShowRollTip("普通关卡将显示所有可挑战地图");
        }
        StartBattle.player.log.mapfilter = state;
    }

    /// <summary>
    /// Assigning isOn raises onValueChanged on each toggle whose value actually changes.
    /// </summary>
    private void SelectAll(bool state)
    {
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (0)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (1)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (2)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (3)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (4)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (5)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (6)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (7)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (8)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (9)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (10)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (11)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (12)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (13)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (14)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (15)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (16)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (17)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (18)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (19)").GetComponent<Toggle>().isOn = state;
        tran.Find("Other/Set/ReMakeEquipment/RemakeToggle (20)").GetComponent<Toggle>().isOn = state;
    }

    /// <summary>
    /// Grants one piece of random type 0-7 (the int overload of Random.Range excludes the upper
    /// bound) at the player's level and material tier 5. It then moves magicevent away from "MAGIC"
    /// so EventAll stops offering it, hides the button and saves.
    /// </summary>
    private void MagicBox()
    {
        Equipment equipment = new Equipment();
        equipment.CreatEquipment(UnityEngine.Random.Range(0, 8), (int)StartBattle.player.level, "魔法宝箱", 5, false, -1, -1f);
        UIManager.manager.knapsack.AddEquipment(equipment, true);
        HelloBmob.manager.ShowRollTip("得到 " + HelloBmob.manager.GetQualityColor(false, equipment.qualityName.Count((char t) => t == '★'), equipment.nickName));
        StartBattle.player.magicevent = "NOMAIGC";
        base.transform.Find("Event/MagicBox").gameObject.SetActive(false);
        UIManager.manager.SaveGame(false, true);
    }
}
