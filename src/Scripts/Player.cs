/*
 * Holds the playable character's progression and the Role screen that shows it. Register wires the
 * screen's buttons once; SelectNode, ShowVIP, ShowEquipment and ShowHelp then fill panels from
 * player fields and text configs loaded through Resources. Gains arrive through the Add* methods,
 * each of which records an entry in the current BuyLog, so SetBuylog must have run first. AddExp
 * raises the level and calls Levelup, which hands out rewards, rebuilds the artifact slot and
 * saves the game. Transfer moves the player up a Rebirth step, which raises the level cap.
 * ResetCount and ResetDay do the daily resets and open a new purchase log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


/// <summary>
/// Serializable, so the public fields here and in BasePlayer can go through Unity serialization
/// along with the rest of the save data.
/// </summary>
[Serializable]
public class Player : BasePlayer
{

    /// <summary>
    /// Multiple of the next level's requirement that stored exp may reach at the level cap. It
    /// stays 0 until Register sets it from rb, so Register must run before AddExp.
    /// </summary>
    private int maxExpTimes;
    public int md5;
    /// <summary>
    /// Set back to true by ResetCount on every daily reset.
    /// </summary>
    public bool cdk = true;
    /// <summary>
    /// Page of the VIP gift viewer. 0 is the first-charge gift, 1 to 12 are VIP tiers, 13 is the
    /// gold card and 14 the diamond card. The arrow buttons keep it within 0 to 14.
    /// </summary>
    private int cvip;
    public string getresources = string.Empty;
    /// <summary>
    /// Current purchase log, taken from the last entry of bl by SetBuylog. Every Add* method writes
    /// to it, so it must be set before any reward is granted.
    /// </summary>
    private BuyLog buylog;
    /// <summary>
    /// Level-up message built during one Levelup call. AddLibraryProp and EnterArt overwrite it, so
    /// only the last write is shown.
    /// </summary>
    private string tip = string.Empty;
    /// <summary>
    /// Wires every Role-screen button to its handler and derives maxExpTimes.
    /// UnityEvent.AddListener adds to the list rather than replacing it, so a second call would run
    /// each handler twice per click. The equipment buttons map one-to-one to equipmentlist slot
    /// indexes 0 to 11.
    /// </summary>
    public void Register(Transform tran)
    {
        tran.Find("Role/State/EquipmentItem3").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(3);
        });
        tran.Find("Role/State/EquipmentItem2").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(2);
        });
        tran.Find("Role/State/EquipmentItem0").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(0);
        });
        tran.Find("Role/State/EquipmentItem1").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(1);
        });
        tran.Find("Role/State/EquipmentItem9").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(9);
        });
        tran.Find("Role/State/EquipmentItem11").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(11);
        });
        tran.Find("Role/State/EquipmentItem6").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(6);
        });
        tran.Find("Role/State/EquipmentItem5").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(5);
        });
        tran.Find("Role/State/EquipmentItem4").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(4);
        });
        tran.Find("Role/State/EquipmentItem7").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(7);
        });
        tran.Find("Role/State/EquipmentItem8").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(8);
        });
        tran.Find("Role/State/EquipmentItem10").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ShowEquipment(10);
        });

        // The top info button always opens the State tab and then asks the UI manager to refresh
        // the player information.
        tran.Find("Top/DetailInfo").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("State");
            UIManager.manager.UpdatePlayerInformation(true);
        });
        tran.Find("Role/State/BGClick/CDK").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            // CDK redemption is delegated to a fresh Increment instance each click; nothing from
            // it is kept on the player.
            Increment increment = new Increment();
            increment.CDK();
        });
        tran.Find("Role/State/BGClick/CopyID").GetComponent<Button>().onClick.AddListener(CopyID);
        // The copy-ID button is only shown when HelloBmob reports TEST() true, the same flag
        // CopyID checks on non-Android platforms.
        tran.Find("Role/State/BGClick/CopyID").gameObject.SetActive(HelloBmob.manager.TEST());
        tran.Find("UpFunction/FunctionBar_Role/Button").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("State");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (1)").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("TheHeart");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (2)").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("Skill");
        }); tran.Find("UpFunction/FunctionBar_Role/Button (3)").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("Blessing");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (4)").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("Question");
        });
        tran.Find("UpFunction/FunctionBar_Role/Button (5)").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectNode("Achievement");
        });
        // Fills artstr from art before any panel that shows the sect name is opened.
        InitArt();
        // Exp cap multiplier grows with rebirth tier: rb Zero gives 0*5+5 = 5 and rb One gives 10.
        // It is computed only here, so it reflects rb at the time Register runs.
        maxExpTimes = (int)rb * 5 + 5;
        Button vipbu = UIManager.manager.tran.Find("Role/Blessing/VIPView").GetComponent<Button>();
        vipbu.onClick.AddListener(ShowVIP);
        Button vipgold = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Gold").GetComponent<Button>();
        // Gold and gem buttons jump the viewer straight to the card pages 13 and 14.
        vipgold.onClick.AddListener(() =>
        {
            cvip = 13;
            ShowVIP();
        });//show gold
        Button vipgem = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Gem").GetComponent<Button>();
        vipgem.onClick.AddListener(() =>
        {
            cvip = 14;
            ShowVIP();
        });//show gem
        Button viplv = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPViewUp").GetComponent<Button>();
        // Up arrow: moves one page forward and stops at 14. From 13 it goes to 14; from 14 it
        // stays there.
        viplv.onClick.AddListener(() =>
        {
            if (cvip >= 14)
            {
                cvip = 14;
            }
            else
            {
                cvip++;
            }
            ShowVIP();

        });//show LV
        Button viplvDOWN = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPViewDown").GetComponent<Button>();
        // Down arrow: moves one page back and stops at 0, so ShowVIP always gets a page between 0
        // and 14.
        viplvDOWN.onClick.AddListener(() =>
        {
            if (cvip <= 0)
            {
                cvip = 0;
            }
            else
            {
                cvip--;
            }
            ShowVIP();
        });//show LV
        Button vipXX = UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPClose").GetComponent<Button>();
        vipXX.onClick.AddListener(() =>
        {
            UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel").gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Copies the backend user's objectId to the clipboard and caches it in id. Nothing is copied
    /// when no user is logged in; a roll tip asks the player to log in again.
    /// </summary>
    private void CopyID()
    {
        string id = this.id;
        if (HelloBmob.mbu == null)
        {
            HelloBmob.manager.ShowRollTip("无法获取数据请重新登陆");
            return;
        }
        // The backend objectId replaces whatever id held before, so id is refreshed on every copy
        // attempt even when the clipboard write is skipped.
        id = HelloBmob.mbu.objectId;
        this.id = id;
        // On Android the clipboard is reached through a Java helper class called with the current
        // Unity activity. If the activity cannot be obtained, the copy is silently skipped.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject java = new AndroidJavaObject("com.test.ClipboardTools");
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            if (activity == null)
            {
                return;
            }

            java.Call("copyTextToClipboard", activity, id);
        }
        else if (HelloBmob.manager.TEST())
        {
            // Off Android, GUIUtility.systemCopyBuffer is written only when TEST() is true;
            // otherwise the method ends without copying.
            GUIUtility.systemCopyBuffer = id;
        }
    }

    /// <summary>
    /// Maps the art enum to the display text in artstr. Art.NONE and any unlisted value fall to the
    /// default label, so artstr is never left empty.
    /// </summary>
    public void InitArt()
    {
        switch (art)
        {
            case Art.ShaoLin:
                artstr = "少林";
                break;
            case Art.XingXiu:
                artstr = "星宿";
                break;
            case Art.TianShan:
                artstr = "天山";
                break;
            case Art.MingJiao:
                artstr = "明教";
                break;
            case Art.MuRong:
                artstr = "慕容";
                break;
            case Art.GaiBang:
                artstr = "丐帮";
                break;
            default:
                artstr = "无门派";
                break;
        }
    }

    /// <summary>
    /// Opens the knapsack detail view for the item in equipment slot id. An out-of-range index and
    /// a null slot both throw inside the try and end in the same tip as a slot whose use flag is
    /// false.
    /// </summary>
    public void ShowEquipment(int id)
    {
        Equipment equipment = null;
        try
        {
            equipment = equipmentlist[id];
            if (equipment.use == false)
            {
                HelloBmob.manager.ShowTip("当前部位还没有装备");
                return;
            }
        }
        catch
        {
            HelloBmob.manager.ShowTip("当前部位还没有装备");
            return;
        }
        // Shown as ItemState.OnBody, so the knapsack view treats the item as currently worn.
        UIManager.manager.knapsack.ShowEquipment(true, equipment, null, ItemState.OnBody, false, false);
    }

    /// <summary>
    /// Shows one Role sub-panel and hides the rest, then fills the chosen panel. An unknown name
    /// falls back to the first node, "State". Each name must match a child under "Role/", or Find
    /// returns null and SetActive throws.
    /// </summary>
    public void SelectNode(string nowselect)
    {
        Transform tran = UIManager.manager.tran;
        List<string> nodes = new List<string>()
        {
            "State",
            "TheHeart",
            "Skill",
            "Blessing",
            "Icon",
            "Achievement",
            "ShowHeart",
            "ShowSkill",
            "Question",
        };
        if (!nodes.Contains(nowselect))
        {
            nowselect = nodes[0];
        }

        foreach (string s in nodes)
        {
            tran.Find("Role/" + s).gameObject.SetActive(nowselect == s);
        }
        // The State tab uses the two small background pieces; every other tab uses the single
        // large one.
        bool big = nowselect == "State";
        tran.Find("BG/big").gameObject.SetActive(!big);
        tran.Find("BG/smallA").gameObject.SetActive(big);
        tran.Find("BG/smallB").gameObject.SetActive(big);
        if (nowselect == "State")
        {

        }
        else if (nowselect == "TheHeart")
        {
            // The first nine children of TheHeart are heart1 to heart9 in order. A button is
            // clickable only when that heart's use flag is set, and Transfer sets use for heart2
            // and heart4.
            Transform str = tran.Find("Role/TheHeart");
            str.GetChild(0).GetComponent<Button>().interactable = heart1.use;
            str.GetChild(1).GetComponent<Button>().interactable = heart2.use;
            str.GetChild(2).GetComponent<Button>().interactable = heart3.use;
            str.GetChild(3).GetComponent<Button>().interactable = heart4.use;
            str.GetChild(4).GetComponent<Button>().interactable = heart5.use;
            str.GetChild(5).GetComponent<Button>().interactable = heart6.use;
            str.GetChild(6).GetComponent<Button>().interactable = heart7.use;
            str.GetChild(7).GetComponent<Button>().interactable = heart8.use;
            str.GetChild(8).GetComponent<Button>().interactable = heart9.use;
            str.gameObject.SetActive(true);
        }
        else if (nowselect == "Skill")
        {
            // The skill panel is refreshed through heart1 only.
            heart1.UpdateSkill();
        }
        else if (nowselect == "Icon" || nowselect == "Achievement") { }
        else if (nowselect == "Question")
        {
            RegisterQuestion();
        }
        else if (nowselect == "Blessing")
        {
            string str = string.Empty;
            // Month-card length is the span between the stored start and end dates, in days. For
            // example a start on the 1st and an end on the 31st shows 30. When the flag is false
            // the "none" text is shown instead.
            str += "黄金月卡:" + (cardlv ? (Convert.ToDateTime(log.vipenddate30) - Convert.ToDateTime(log.vipstartdate30)).TotalDays + "天" : "无") + "\n";
            str += "钻石月卡:" + (cardLV ? (Convert.ToDateTime(log.vipenddate60) - Convert.ToDateTime(log.vipstartdate60)).TotalDays + "天" : "无") + "\n";
            // UpdateVIP is called here for the threshold it returns; it also rewrites vip from
            // vipscore as a side effect.
            str += "VIP:" + vip + "(" + vipscore + "/" + UpdateVIP() + ")\n";
            str += "累计签到:" + log.signlist.Count + "次\n";
            if (HelloBmob.mbu != null && !string.IsNullOrEmpty(HelloBmob.mbu.readCloud))
            {
                // readCloud holds a JSON CloudCount. Remaining saves and loads are max minus
                // current, e.g. maxSave 5 with currentSave 2 shows 3. The line is left out when no
                // user or no cloud data is present.
                CloudCount cc = JsonUtility.FromJson(HelloBmob.mbu.readCloud, typeof(CloudCount)) as CloudCount;
                str += "存档/读档:" + (cc.maxSave - cc.currentSave) + "/" + (cc.maxDownLoad - cc.currentDownLoad) + "\n";
            }
            str += "注册时间:" + log.birthtime + "\n";

            tran.Find("Role/Blessing/State").GetComponent<Text>().text = str;
        }
    }

    /// <summary>
    /// Fills and opens the VIP gift panel for page cvip. It builds the title, the neighbour labels
    /// on the up and down arrows, the gift list read from Config/Card, and the privilege lines.
    /// Pages outside 0 to 14 return before anything is changed.
    /// </summary>
    private void ShowVIP()
    {
        string upText = string.Empty;
        string downText = string.Empty;
        string text = "<size=45><color=yellow>VIP" + cvip + "专享礼包</color></size>\n";
        if (cvip == 0)
        {
            text = "<size=45><color=yellow>首充礼包</color></size>\n";
        }
        // Page 12 is the last VIP tier, so its up arrow points to the gold card rather than a
        // VIP13 page.
        if (cvip == 12)
        {
            upText = "黄金特权";
            downText = "VIP12专享礼包";
        }
        else if (cvip == 13)
        {
            text = "<size=45><color=yellow>黄金礼包</color></size>\n\n";
            upText = "黄金特权";
            downText = "VIP12特权";
        }
        else if (cvip == 14)
        {
            text = "<size=45><color=yellow>钻石礼包</color></size>\n\n";
            upText = "钻石特权";
            downText = "黄金特权";
        }
        else if (cvip < 15 && cvip >= 0)
        {
            if (cvip == 0)
            {
                downText = "首充礼包";
            }
            else
            {
                downText = "VIP" + cvip + "专享礼包";
            }
            upText = "VIP" + (cvip + 1) + "专享礼包";
        }
        else
        {
            return;
        }
        UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPViewUp/Text").GetComponent<Text>().text = upText;
        UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/VIPViewDown/Text").GetComponent<Text>().text = downText;
        // Card config is split on '#'. Section 1 lists item ids by column and section cvip+2 holds
        // the counts for that page in the same columns, so page 0 reads section 2 and page 14
        // reads section 16.
        string[] vips = Resources.Load<TextAsset>("Config/Card").text.Split('#');
        string[] itemIds = vips[1].Split(',');
        string[] item;
        // Only a default branch is present, so every page uses the cvip+2 row.
        switch (cvip)
        {
            default:
                item = vips[cvip + 2].Split(',');
                break;
        }
        string listobj = string.Empty;
        int count = 0;
        // Columns 0 and 1 are skipped. Any count that fails to parse becomes 0 through TryParse
        // and is skipped like an explicit zero. Each remaining count is paired with the item id in
        // the same column of section 1.
        for (int i = 2; i < item.Length; i++)
        {
            listobj = item[i];
            int.TryParse(listobj, out count);
            if (count <= 0)
            {
                continue;
            }
            Item p = UIManager.manager.GetItem(itemIds[i], 1);
            // Missing items and the single excluded id are left out; every other entry adds one
            // coloured line, "name*count".
            if (p != null && p.id != "6001362")
            {
                text += HelloBmob.manager.GetQualityColor(false, p.quality, p.nickName) + "*" + count + "\n";
            }
        }
        // Sign-in multiplier by tier group: pages 0–2 give 1, 3–5 give 2, 6–8 give 3, 9–11 give 4
        // and 12 gives 5. Pages 13 and 14 keep 1, but their text is replaced below, so the
        // multiplier is not shown for them.
        int qy = 1;
        switch (cvip)
        {
            case 0:
                qy = 1;
                break;
            case 1:
                qy = 1;
                break;
            case 2:
                qy = 1;
                break;
            case 3:
                qy = 2;
                break;
            case 4:
                qy = 2;
                break;
            case 5:
                qy = 2;
                break;
            case 6:
                qy = 3;
                break;
            case 7:
                qy = 3;
                break;
            case 8:
                qy = 3;
                break;
            case 9:
                qy = 4;
                break;
            case 10:
                qy = 4;
                break;
            case 11:
                qy = 4;
                break;
            case 12:
                qy = 5;
                break;
        }
        // Page 0 is labelled as the first-charge gift; every other page uses its number, e.g.
        // "VIP7".
        string vipName = "VIP" + (cvip == 0 ? "首充礼包" : cvip.ToString());
        // The card pages discard the list built from the config and show a fixed daily gift list.
        if (cvip == 13)
        {
            text = "<size=45><color=yellow>黄金礼包每日可领取\n</color></size>\n" +
                "<color=#ff0000ff>龙鳞</color>*" + 5 + "\n" +
                "<color=#ff0000ff>龙血石</color>*" + 5 + "\n" +
                "<color=#00ff00>10000元宝</color>*" + 3 + "\n" +
                "<color=#ff00ff>咖喱饭</color>*" + 1;
        }
        else if (cvip == 14)
        {
            text = "<size=45><color=yellow>钻石礼包每日可领取\n</color></size>\n" +
                "<color=#ff0000ff>青龙宝珠</color>*" + 5 + "\n" +
                "<color=#ff0000ff>朱雀宝珠</color>*" + 5 + "\n" +
                "<color=#ff0000ff>白虎宝珠</color>*" + 5 + "\n" +
                "<color=#ff0000ff>玄武宝珠</color>*" + 5 + "\n" +
                "<color=#00ff00>10000元宝</color>*" + 7 + "\n" +
                "<color=#FF6103>青椒肉丝</color>*" + 1;
        }
        else
        {
            // Column 33 of the page's row is appended verbatim as the daily claim text, so each
            // row must have at least 34 columns.
            text += "\n<color=orange>" + vipName + "特权</color>\n签到可获得" + qy + "倍奖励\n每日可领取:" + item[33];
        }
        UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel/Text").GetComponent<Text>().text = text;
        UIManager.manager.tran.Find("Role/Blessing/VIPViewPanel").gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebinds the twenty help buttons under Role/Question to ShowHelp with their child index.
    /// RemoveAllListeners comes first so that opening the Question tab repeatedly does not stack
    /// handlers. The panel must have at least 20 children or GetChild throws.
    /// </summary>
    private void RegisterQuestion()
    {
        Transform str = UIManager.manager.tran.Find("Role/Question");
        Button help0 = str.GetChild(0).GetComponent<Button>();
        help0.onClick.RemoveAllListeners();
        help0.onClick.AddListener(delegate () { ShowHelp(0); });
        Button help1 = str.GetChild(1).GetComponent<Button>();
        help1.onClick.RemoveAllListeners();
        help1.onClick.AddListener(delegate () { ShowHelp(1); });
        Button help2 = str.GetChild(2).GetComponent<Button>();
        help2.onClick.RemoveAllListeners();
        help2.onClick.AddListener(delegate () { ShowHelp(2); });
        Button help3 = str.GetChild(3).GetComponent<Button>();
        help3.onClick.RemoveAllListeners();
        help3.onClick.AddListener(delegate () { ShowHelp(3); });
        Button help4 = str.GetChild(4).GetComponent<Button>();
        help4.onClick.RemoveAllListeners();
        help4.onClick.AddListener(delegate () { ShowHelp(4); });
        Button help5 = str.GetChild(5).GetComponent<Button>();
        help5.onClick.RemoveAllListeners();
        help5.onClick.AddListener(delegate () { ShowHelp(5); });
        Button help6 = str.GetChild(6).GetComponent<Button>();
        help6.onClick.RemoveAllListeners();
        help6.onClick.AddListener(delegate () { ShowHelp(6); });
        Button help7 = str.GetChild(7).GetComponent<Button>();
        help7.onClick.RemoveAllListeners();
        help7.onClick.AddListener(delegate () { ShowHelp(7); });
        Button help8 = str.GetChild(8).GetComponent<Button>();
        help8.onClick.RemoveAllListeners();
        help8.onClick.AddListener(delegate () { ShowHelp(8); });
        Button help9 = str.GetChild(9).GetComponent<Button>();
        help9.onClick.RemoveAllListeners();
        help9.onClick.AddListener(delegate () { ShowHelp(9); });
        Button help10 = str.GetChild(10).GetComponent<Button>();
        help10.onClick.RemoveAllListeners();
        help10.onClick.AddListener(delegate () { ShowHelp(10); });
        Button help11 = str.GetChild(11).GetComponent<Button>();
        help11.onClick.RemoveAllListeners();
        help11.onClick.AddListener(delegate () { ShowHelp(11); });
        Button help12 = str.GetChild(12).GetComponent<Button>();
        help12.onClick.RemoveAllListeners();
        help12.onClick.AddListener(delegate () { ShowHelp(12); });
        Button help13 = str.GetChild(13).GetComponent<Button>();
        help13.onClick.RemoveAllListeners();
        help13.onClick.AddListener(delegate () { ShowHelp(13); });
        Button help14 = str.GetChild(14).GetComponent<Button>();
        help14.onClick.RemoveAllListeners();
        help14.onClick.AddListener(delegate () { ShowHelp(14); });
        Button help15 = str.GetChild(15).GetComponent<Button>();
        help15.onClick.RemoveAllListeners();
        help15.onClick.AddListener(delegate () { ShowHelp(15); });
        Button help16 = str.GetChild(16).GetComponent<Button>();
        help16.onClick.RemoveAllListeners();
        help16.onClick.AddListener(delegate () { ShowHelp(16); });
        Button help17 = str.GetChild(17).GetComponent<Button>();
        help17.onClick.RemoveAllListeners();
        help17.onClick.AddListener(delegate () { ShowHelp(17); });
        Button help18 = str.GetChild(18).GetComponent<Button>();
        help18.onClick.RemoveAllListeners();
        help18.onClick.AddListener(delegate () { ShowHelp(18); });
        Button help19 = str.GetChild(19).GetComponent<Button>();
        help19.onClick.RemoveAllListeners();
        help19.onClick.AddListener(delegate () { ShowHelp(19); });
    }

    /// <summary>
    /// Writes the help text for topic num into Role/Question/State. Topics 12 to 19 and any number
    /// without a case leave the text empty.
    /// </summary>
    private void ShowHelp(int num)
    {
        string str = string.Empty;
        switch (num)
        {
            case 0:
                str = "一转攻略征集中";
                break;
            case 1:
                str = "二转攻略征集中";
                break;
            case 2:
                str = "三转攻略征集中";
                break;
            case 3:
                str = "四转攻略征集中";
                break;
            case 4:
                str = "强化可以大幅提升装备的基础属性，最高可强化至15级，每次需要消耗一个强化石。11-15级会有概率使装备消失或者掉级，使用防爆符可以避免装备消失";
                break;
            case 5:
                str = "重铸可以使装备的附加属性变得更多、更好。\n需要注意的是，装备重铸之后是一件全新的装备，强化等级和刻铭会消失";
                break;
            case 6:
                str = "特殊装备有四种:\n坐骑：使用100个龙血石在洞府>奇遇处兑换\n时装：使用100个龙鳞在洞府>奇遇处兑换\n暗器：使用50个绿松石在洞府>奇遇处兑换\n以上三个装备升级需要在洞府>奇遇处升级，材料达到升级要求时才会看到进阶选项。从兑换开始需要的材料依次为100>15>19>25>31>39>49>62>78>98>123，之后每次升级固定为100个材料\n法宝为特殊装备，角色出生就会携带，属性随着角色等级的提升而提升。90级以上的法宝可以使用青龙、白虎、朱雀、玄武四种宝珠来进阶。数量为10*进阶次数";
                break;
            case 7:
                str = "暂未开放";
                break;
            case 8:
                str = "挑战关卡中的每个怪物需要消耗60点精力，扫荡可以减少此消耗";
                break;
            case 9:
                str = "挑战副本需要消耗1200点精力，当一个副本通关三次之后可以使用扫荡功能";
                break;
            case 10:
                str = "挑战BOSS需要消耗1500点精力，当一个BOSS成功挑战三次之后可以使用扫荡功能";
                break;
            case 11:
                str = "秘境是一个特殊的副本，每天只有一次的挑战机会，是游戏中唯一一个打怪不消耗精力的区域";
                break;
            case 12:
                str = string.Empty;
                break;
            case 13:
                str = string.Empty;
                break;
            case 14:
                str = string.Empty;
                break;
            case 15:
                str = string.Empty;
                break;
            case 16:
                str = string.Empty;
                break;
            case 17:
                str = string.Empty;
                break;
            case 18:
                str = string.Empty;
                break;
            case 19:
                str = string.Empty;
                break;
        }
        UIManager.manager.tran.Find("Role/Question/State").GetComponent<Text>().text = str;
    }



    /// <summary>
    /// Builds the artifact for equipment slot 10 from the Special_Base row for the current level,
    /// scaled by the artifact's quality and upgrade count. With clear set, every slot is first
    /// replaced with an empty Equipment, and only slot 10 is filled again here. Levelup calls this
    /// with clear false on every level gain.
    /// </summary>
    public void BaseEquipmentInit(bool clear)
    {
        // Row (int)level + 1 of the '#'-split config, so level 1 reads row 2. Column 0 is the item
        // level, column 2 the name, and columns 8 onward the stats.
        string[] text = Resources.Load<TextAsset>("Config/Special_Base").text.Split('#')[(int)level + 1].Split(',');
        Equipment equipment = new Equipment();
        equipment.level = float.Parse(text[0]);
        if (clear)
        {
            for (int i = 0; i < equipmentlist.Length; i++)
            {
                equipmentlist[i] = new Equipment();
            }
        }

        int quality = (int)artifact;
        float num = 0;
        // Quality picks the base multiplier, from 1.1 at quality 1 up to 2.9 at quality 9. Quality
        // 0 and anything above 9 use 1.
        switch (quality)
        {
            case 1:
                num = 1.1f;
                break;
            case 2:
                num = 1.2f;
                break;
            case 3:
                num = 1.35f;
                break;
            case 4:
                num = 1.5f;
                break;
            case 5:
                num = 1.7f;
                break;
            case 6:
                num = 1.9f;
                break;
            case 7:
                num = 2.2f;
                break;
            case 8:
                num = 2.5f;
                break;
            case 9:
                num = 2.9f;
                break;
            default:
                num = 1;
                break;
        }
        // Upgrade count comes from the shared StartBattle.player rather than this instance. Any
        // count above zero replaces the quality table: count 2 at quality 9 gives 2*2.9 + 9*0.29 =
        // 8.41.
        int artifactLevel = (int)StartBattle.player.artifact2;
        if (artifactLevel > 0)
        {
            num = artifactLevel * 2.9f + quality * 0.29f;
        }
        // Upgraded artifacts carry a "+n" prefix, e.g. "+2" before the config name; with no
        // upgrades the name is left bare.
        equipment.nickName = (artifactLevel > 0 ? "+" + artifactLevel : string.Empty) + text[2];
        equipment.attack = float.Parse(text[8]) * num;
        equipment.hitRate = float.Parse(text[9]) * num;
        equipment.crit = float.Parse(text[10]) * num;
        equipment.defence = float.Parse(text[11]) * num;
        equipment.maxHp = float.Parse(text[12]) * num;
        equipment.dodge = float.Parse(text[13]) * num;
        equipment.strongPoint = float.Parse(text[14]) * num;
        equipment.healthPoint = float.Parse(text[15]) * num;
        equipment.bodyPoint = float.Parse(text[17]) * num;
        equipment.staminaPoint = float.Parse(text[16]) * num;
        equipment.allPoint = float.Parse(text[18]) * num;
        // Filled stars for the quality and hollow stars for the rest, nine characters in total:
        // quality 3 gives three of the first and six of the second. Quality must stay between 0
        // and 9 for both pad widths to be non-negative.
        equipment.qualityName = string.Empty.PadLeft(quality, '★') + string.Empty.PadLeft(9 - quality, '☆');
        equipment.critTime = float.Parse(text[19]) * num;
        equipment.hpPercent = float.Parse(text[21]) * num;
        equipment.critRisistance = float.Parse(text[33]) * num;
        // Attack element follows the sect. GaiBang gets all five elements, each divided by 2.83.
        // Art.NONE matches no case, so no elemental attack is set.
        switch (art)
        {
            case Art.ShaoLin:
                equipment.goldAttack = float.Parse(text[23]) * num;
                break;
            case Art.XingXiu:
                equipment.woodAttack = float.Parse(text[25]) * num;
                break;
            case Art.TianShan:
                equipment.waterAttack = float.Parse(text[27]) * num;
                break;
            case Art.MingJiao:
                equipment.fireAttack = float.Parse(text[29]) * num;
                break;
            case Art.MuRong:
                equipment.earthAttack = float.Parse(text[31]) * num;
                break;
            case Art.GaiBang:
                equipment.goldAttack = (float.Parse(text[23])/2.83f) * num;
                equipment.woodAttack = (float.Parse(text[25]) / 2.83f) * num;
                equipment.waterAttack = (float.Parse(text[27]) / 2.83f) * num;
                equipment.fireAttack = (float.Parse(text[29]) / 2.83f) * num;
                equipment.earthAttack = (float.Parse(text[31]) / 2.83f) * num;
                break;
        }
        equipment.goldDefence = float.Parse(text[24]) * num;
        equipment.woodDefence = float.Parse(text[26]) * num;
        equipment.waterDefence = float.Parse(text[28]) * num;
        equipment.fireDefence = float.Parse(text[30]) * num;
        equipment.earthDefence = float.Parse(text[32]) * num;
        equipment.madeType = 10;
        equipment.type = "法宝";
        equipment.bigtype = 1;
        equipment.id = UIManager.manager.GetID();
        equipment.use = true;
        // madeType doubles as the slot index, so the artifact always lands in slot 10 and replaces
        // any earlier one. GetCe runs after the slot is filled.
        equipmentlist[(int)equipment.madeType] = equipment;
        equipment.GetCe(ItemState.OnBody);
    }

    /// <summary>
    /// Builds the hidden weapon for slot 11 from Special_Base2. Levels below 10 leave the slot
    /// untouched. Rows 2 to 11 cover levels 10 to 109 in steps of ten; levels above 100 stay on row
    /// 11 and scale every stat by lv*0.011.
    /// </summary>
    public void BaseHiddenWeapon(int lv)
    {
        if (lv < 10)
        {
            return;
        }
        float num = 1;
        // Worked example: lv 35 reads row 35/10+1 = 4 with multiplier 1. lv 150 reads row 11 with
        // multiplier 1.65.
        int mylv = (int)lv / 10 + 1;
        if (lv > 100)
        {
            mylv = 11;
            num = lv * 0.011f;
        }
        string[] text = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[mylv].Split(',');
        Equipment equipment = new Equipment();
        equipment.level = lv;
        // The name comes from column 2 of row lv/100 + 2, so every level below 100 shares one name
        // and levels 100 to 199 share the next.
        string str = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[(int)lv / 100 + 1 + 1].Split(',')[2];
        // Above level 90 the tens digit becomes a "+n" prefix: lv 95 gives "+9" and lv 150 gives
        // "+5". The same digit is passed to GetQualityName.
        equipment.nickName = (lv > 90 ? "+" + (int)lv / 10 % 10 : string.Empty) + str;
        equipment.attack = float.Parse(text[3]) * num;
        // Hit rate and dodge add a flat column (7 and 6) that is not scaled to their scaled
        // column. The other stats are scaled only.
        equipment.hitRate = float.Parse(text[7]) + float.Parse(text[9]) * num;
        equipment.defence = float.Parse(text[11]) * num;
        equipment.maxHp = float.Parse(text[12]) * num;
        equipment.dodge = float.Parse(text[6]) + float.Parse(text[13]) * num;
        equipment.strongPoint = float.Parse(text[14]) * num;
        equipment.healthPoint = float.Parse(text[15]) * num;
        equipment.bodyPoint = float.Parse(text[17]) * num;
        equipment.staminaPoint = float.Parse(text[16]) * num;
        equipment.allPoint = float.Parse(text[18]) * num;
        equipment.GetQualityName((int)lv / 10 % 10);
        switch (art)
        {
            case Art.ShaoLin:
                equipment.goldAttack = float.Parse(text[23]) * num;
                break;
            case Art.XingXiu:
                equipment.woodAttack = float.Parse(text[25]) * num;
                break;
            case Art.TianShan:
                equipment.waterAttack = float.Parse(text[27]) * num;
                break;
            case Art.MingJiao:
                equipment.fireAttack = float.Parse(text[29]) * num;
                break;
            case Art.MuRong:
                equipment.earthAttack = float.Parse(text[31]) * num;
                break;
            case Art.GaiBang:
                equipment.goldAttack = (float.Parse(text[23]) / 2.83f) * num;
                equipment.woodAttack = (float.Parse(text[25]) / 2.83f) * num;
                equipment.waterAttack = (float.Parse(text[27]) / 2.83f) * num;
                equipment.fireAttack = (float.Parse(text[29]) / 2.83f) * num;
                equipment.earthAttack = (float.Parse(text[31]) / 2.83f) * num;
                break;
        }
        equipment.goldDefence = float.Parse(text[24]) * num;
        equipment.woodDefence = float.Parse(text[26]) * num;
        equipment.waterDefence = float.Parse(text[28]) * num;
        equipment.fireDefence = float.Parse(text[30]) * num;
        equipment.earthDefence = float.Parse(text[32]) * num;
        equipment.madeType = 11;
        equipment.type = "暗器";
        equipment.bigtype = 1;
        equipment.id = UIManager.manager.GetID();
        equipment.use = true;
        // madeType 11 is the slot that Transfer checks for the first rebirth quest.
        equipmentlist[(int)equipment.madeType] = equipment;
        equipment.GetCe(ItemState.OnBody);
    }

    /// <summary>
    /// Builds the armour for slot 8 from the same Special_Base2 text, offset by ten rows. Levels
    /// below 10 are ignored. lv 35 reads row 35/10+11 = 14, and levels above 100 stay on row 21
    /// with the lv*0.011 multiplier.
    /// </summary>
    public void BaseArmor(int lv)
    {
        if (lv < 10)
        {
            return;
        }
        float num = 1;
        int mylv = (int)lv / 10 + 11;
        if (lv > 100)
        {
            mylv = 21;
            num = lv * 0.011f;
        }
        string[] text = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[mylv].Split(',');

        Equipment equipment = new Equipment();
        equipment.level = lv;
        // Name row is lv/100 + 12, the armour counterpart of the hidden weapon's name row.
        string str = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[(int)lv / 100 + 11 + 1].Split(',')[2];
        equipment.nickName = (lv > 90 ? "+" + (int)lv / 10 % 10 : string.Empty) + str;
        // Defence and max HP combine a flat base (columns 4 and 5) with a scaled part (columns 11
        // and 12). The armour sets no attack stats.
        equipment.defence = float.Parse(text[4]) + float.Parse(text[11]) * num;
        equipment.maxHp = float.Parse(text[5]) + float.Parse(text[12]) * num;
        equipment.dodge = float.Parse(text[13]) * num;
        equipment.strongPoint = float.Parse(text[14]) * num;
        equipment.healthPoint = float.Parse(text[15]) * num;
        equipment.bodyPoint = float.Parse(text[17]) * num;
        equipment.staminaPoint = float.Parse(text[16]) * num;
        equipment.allPoint = float.Parse(text[18]) * num;
        equipment.GetQualityName((int)lv / 10 % 10);
        equipment.critRisistance = float.Parse(text[33]) * num;
        equipment.goldDefence = float.Parse(text[24]) * num;
        equipment.woodDefence = float.Parse(text[26]) * num;
        equipment.waterDefence = float.Parse(text[28]) * num;
        equipment.fireDefence = float.Parse(text[30]) * num;
        equipment.earthDefence = float.Parse(text[32]) * num;
        equipment.madeType = 8;
        equipment.type = "时装";
        equipment.bigtype = 1;
        equipment.id = UIManager.manager.GetID();
        equipment.use = true;
        equipmentlist[(int)equipment.madeType] = equipment;
        equipment.GetCe(ItemState.OnBody);
    }


    /// <summary>
    /// Builds the mount for slot 9 from Special_Base2, offset by twenty rows. Levels below 10 are
    /// ignored. lv 35 reads row 35/10+21 = 24, and levels above 100 stay on row 31 scaled by
    /// lv*0.011.
    /// </summary>
    public void BaseMounts(int lv)
    {
        if (lv < 10)
        {
            return;
        }
        float num = 1;
        int mylv = (int)lv / 10 + 21;
        if (lv > 100)
        {
            mylv = 31;
            num = lv * 0.011f;
        }
        string[] text = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[mylv].Split(',');
        Equipment equipment = new Equipment();
        equipment.level = lv;
        string str = Resources.Load<TextAsset>("Config/Special_Base2").text.Split('#')[(int)lv / 100 + 21 + 1].Split(',')[2];
        equipment.nickName = (lv > 90 ? "+" + (int)lv / 10 % 10 : string.Empty) + str;
        // Attack is column 3 unscaled plus column 8 scaled. Mounts set no defence stats, only
        // attack, hit, crit, points, crit resistance and sect-based elemental attack.
        equipment.attack = float.Parse(text[3]) + float.Parse(text[8]) * num;
        equipment.hitRate = float.Parse(text[9]) * num;
        equipment.crit = float.Parse(text[10]) * num;
        equipment.strongPoint = float.Parse(text[14]) * num;
        equipment.healthPoint = float.Parse(text[15]) * num;
        equipment.bodyPoint = float.Parse(text[17]) * num;
        equipment.staminaPoint = float.Parse(text[16]) * num;
        equipment.allPoint = float.Parse(text[18]) * num;
        equipment.GetQualityName((int)lv / 10 % 10);
        equipment.critRisistance = float.Parse(text[33]) * num;
        switch (art)
        {
            case Art.ShaoLin:
                equipment.goldAttack = float.Parse(text[23]) * num;
                break;
            case Art.XingXiu:
                equipment.woodAttack = float.Parse(text[25]) * num;
                break;
            case Art.TianShan:
                equipment.waterAttack = float.Parse(text[27]) * num;
                break;
            case Art.MingJiao:
                equipment.fireAttack = float.Parse(text[29]) * num;
                break;
            case Art.MuRong:
                equipment.earthAttack = float.Parse(text[31]) * num;
                break;
            case Art.GaiBang:
                equipment.goldAttack = (float.Parse(text[23])/2.83f) * num;
                equipment.woodAttack = (float.Parse(text[25]) / 2.83f) * num;
                equipment.waterAttack = (float.Parse(text[27]) / 2.83f) * num;
                equipment.fireAttack = (float.Parse(text[29]) / 2.83f) * num;
                equipment.earthAttack = (float.Parse(text[31]) / 2.83f) * num;
                break;
        }
        equipment.madeType = 9;
        equipment.type = "坐骑";
        equipment.bigtype = 1;
        equipment.id = UIManager.manager.GetID();
        equipment.use = true;
        equipmentlist[(int)equipment.madeType] = equipment;
        equipment.GetCe(ItemState.OnBody);
    }

    /// <summary>
    /// Makes the newest entry of bl the current log. bl must not be empty, or indexing Count - 1
    /// throws.
    /// </summary>
    public void SetBuylog()
    {
        buylog = bl[bl.Count - 1];
    }

    public BuyLog GetBuylog()
    {
        return buylog;
    }

    /// <summary>
    /// Adds premium currency and redraws the top bar. The log receives the amount as a long, but YB
    /// gains it truncated to int, so 2.7 adds 2. The third LogADD argument marks gains versus
    /// spends.
    /// </summary>
    public void AddYB(float count, int type)
    {
        buylog.LogADD(type.ToString(), (long)count, count > 0);
        YB += (int)count;
        UIManager.manager.UpdateTopUI(false, false);
    }

    /// <summary>
    /// Adds to the normal or boss kill counter and grants the same number of the matching material
    /// item. Transfer later compares both counters against its thresholds.
    /// </summary>
    public void AddKillCount(float count, bool boss = false)
    {
        if (boss)
        {
            this.killbosscount += count;
        }
        else
        {
            this.killcount += count;
        }
        Item needitem = UIManager.manager.GetItem(boss ? "魔核" : "魂魄", 0);
        UIManager.manager.knapsack.AddItem(needitem, true, (int)count, 96);
    }

    /// <summary>
    /// Adds count times speExp to exp and gains at most one level per call. The next level's
    /// requirement comes from Loadconfig.levelup keyed by level+1. Worked example: exp 0,
    /// requirement 100, count 250 with speExp 1 gives exp 250, then level+1 with 150 carried over.
    /// </summary>
    public void AddExp(float count, int type = 0)
    {
        buylog.LogADD(type.ToString(), (long)count, count > 0);
        exp += speExp * count;
        LevelUp up = UIManager.manager.Loadconfig.levelup[(level + 1).ToString()];
        maxExp = up.level;
        if (exp >= maxExp)
        {
            // Level cap is rb*30 + 59: 59 at rb Zero and 89 at rb One. At the cap no level is
            // gained and exp keeps piling up.
            if (level < (int)rb * 30 + 60 - 1)
            {
                exp -= maxExp;
                level += 1;
                Levelup();
            }
            // Stored exp is capped at maxExpTimes times the current requirement, e.g. 5 * 100 =
            // 500 at rb Zero. maxExp is not reread after a level gain in the same call.
            exp = exp > maxExp * maxExpTimes ? maxExp * maxExpTimes : exp;//满级的exp
        }
    }

    /// <summary>
    /// Gold gains the amount multiplied by speGold, while the log records the raw amount.
    /// </summary>
    public void AddGold(float count, int type = 0)
    {
        this.gold += count * speGold;
        buylog.LogADD(type.ToString(), (long)count, count > 0);
    }

    /// <summary>
    /// Adds energy and clamps it at maxenergy. Only a gain that stays within the maximum is logged.
    /// Example: energy 900 of 1000 plus 2000 gives 2900, which is clamped to 1000 and shows the
    /// full tip because count &gt; 1000 and level &gt; 10.
    /// </summary>
    public void AddEnergy(float count, int type)
    {
        this.energy += count;
        if (this.energy > maxenergy)
        {
            if (count > 1000 && level > 10)
            {
                HelloBmob.manager.ShowTip("精力已经回复满");
            }
            this.energy = maxenergy;
        }
        else
        {
            buylog.LogADD(type.ToString(), (long)count, count > 0);
        }

    }

    /// <summary>
    /// Updates two best scores from the map logs, and neither can go down. endlessScore becomes the
    /// highest floor of one map plus one, e.g. maxFloor 44 gives 45.
    /// </summary>
    public void TotalScore()
    {
        LogCopy copy = logCopy.FirstOrDefault(t => t.id == "5070095");
        if (copy != null)
        {
            int num = copy.maxFloor + 1;
            if (num > this.endlessScore)
            {
                this.endlessScore = num;
            }
        }
        LogCopy boss = logCopy.FirstOrDefault(t => t.id == "5070103");
        LogCopy boss1 = logCopy.FirstOrDefault(t => t.id == "5070104");
        LogCopy boss2 = logCopy.FirstOrDefault(t => t.id == "5070105");
        LogCopy boss3 = logCopy.FirstOrDefault(t => t.id == "5070106");
        LogCopy boss4 = logCopy.FirstOrDefault(t => t.id == "5070107");
        // answerScore is the sum of the highest floors of five boss maps, counted only when the
        // first of them has a log. Missing later maps add nothing.
        if (boss != null)
        {
            int num = boss.maxFloor;
            if (boss1 != null)
            {
                num += boss1.maxFloor;
            }
            if (boss2 != null)
            {
                num += boss2.maxFloor;
            }
            if (boss3 != null)
            {
                num += boss3.maxFloor;
            }
            if (boss4 != null)
            {
                num += boss4.maxFloor;
            }
            if (num > this.answerScore)
            {
                this.answerScore = num;
            }
        }
    }

    /// <summary>
    /// Returns true and shows a tip when energy is already at or above the maximum; the caller
    /// decides what to do with the result.
    /// </summary>
    public bool FullEnergy()
    {
        if (this.energy >= this.maxenergy)
        {
            HelloBmob.manager.ShowTip("已经吃饱啦");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the effects of one level gain. It rebuilds the artifact for the new level, grants the
    /// reward for that exact level, shows the last tip written, adds the range bonus item,
    /// refreshes the top bar and saves. The save's first argument is true from level 100 on.
    /// </summary>
    public void Levelup()
    {
        tip = string.Empty;
        BaseEquipmentInit(false);
        switch ((int)level)
        {
            // Levels 1, 2, 4, 5, 6 and 8 create starter equipment through Customized with the
            // chosen id; levels 5 and 8 create a second piece as well.
            case 1:
            case 2:
            case 4:
            case 5:
            case 6:
            case 8:
                {
                    tip = "获得新手装备";
                    int equipmentid = 0;
                    if (this.level == 1)
                    {
                        equipmentid = 0;
                    }
                    else if (this.level == 2)
                    {
                        equipmentid = 6;
                    }
                    else if (this.level == 4)
                    {
                        equipmentid = 7;
                    }
                    else if (this.level == 5)
                    {
                        equipmentid = 0;
                        Equipment newEquipment = new Equipment();
                        newEquipment.Customized(1, 260);
                    }
                    else if (this.level == 6)
                    {
                        equipmentid = 4;
                    }
                    else if (this.level == 8)
                    {
                        equipmentid = 3;
                        Equipment newEquipment = new Equipment();
                        newEquipment.Customized(5, 260);
                    }
                    Equipment newEquipment2 = new Equipment();
                    newEquipment2.Customized(equipmentid, 260);
                    break;
                }
            // Levels 10, 20, 30, 40 and 50 call EnterArt, which only acts while the player has no
            // sect.
            case 10:
                {
                    EnterArt();
                    break;
                }
            case 13:
            case 14:
            case 16:
            case 18:
                tip = "战力足够就可以扫荡了哦\n不过只有25级以上的地图才可以进行扫荡";
                break;
            case 15:
                AddLibraryProp("面包");
                AddLibraryProp("汉堡");
                AddLibraryProp("炒面");
                break;
            case 20:
                AddLibraryProp("面包");
                AddLibraryProp("汉堡");
                AddLibraryProp("炒面");
                EnterArt();
                break;
            case 23:
                AddLibraryProp("5000元宝");
                break;
            case 25:
                AddLibraryProp("牛排");
                AddLibraryProp("烧鸡");
                AddLibraryProp("煎饼");
                break;
            case 26:
                AddLibraryProp("煎饼");
                break;
            case 27:
                AddLibraryProp("汉堡");
                break;
            case 28:
                AddLibraryProp("咖喱饭");
                break;
            case 29:
                AddLibraryProp("牛排");
                break;
            // Level 30 grants three gems plus the elemental attack stone that matches the sect.
            // GaiBang and Art.NONE keep the default stone. The explicit tip then replaces the one
            // from AddLibraryProp, unless EnterArt overwrites it after that.
            case 30:
                AddLibraryProp("三级体力宝石");
                AddLibraryProp("三级攻击宝石");
                AddLibraryProp("三级防御宝石");
                string nickname = "三级金攻石";
                switch (art)
                {
                    case Art.XingXiu:
                        nickname = "三级木攻石";
                        break;
                    case Art.TianShan:
                        nickname = "三级水攻石";
                        break;
                    case Art.MingJiao:
                        nickname = "三级火攻石";
                        break;
                    case Art.MuRong:
                        nickname = "三级土攻石";
                        break;

                }
                AddLibraryProp(nickname);
                tip = "宝石镶嵌功能已经开启\n获得三级体力宝石\n三级攻击宝石\n三级防御宝石\n" + nickname;
                EnterArt();
                break;
            case 31:
                AddLibraryProp("牛排", 1);
                break;
            case 32:
                AddLibraryProp("牛排", 2);
                break;
            case 33:
                AddLibraryProp("牛排", 3);
                break;
            case 34:
                AddLibraryProp("牛排", 4);
                break;
            case 35:
                tip = "签到功能已经开启\n每天坚持签到可以获得额外奖励";
                break;
            case 36:
                AddLibraryProp("防爆符");
                break;
            case 37:
                AddLibraryProp("卷轴·强化10");
                break;
            case 38:
                AddLibraryProp("六级体力宝石");
                break;
            case 39:
                AddLibraryProp("10000元宝");
                break;
            case 40:
                AddLibraryProp("蛋炒饭", 3f);
                EnterArt();
                break;
            case 41:
                AddLibraryProp("卷轴·强化12");
                tip = "强化功能已经开启\n获得【卷轴·强化12】一张";
                break;
            case 42:
                AddLibraryProp("10000元宝", 2);
                break;
            case 44:
                AddLibraryProp("青椒肉丝", 1);
                break;
            case 46:
                AddLibraryProp("青椒肉丝", 2);
                break;
            case 48:
                AddLibraryProp("青椒肉丝", 3);
                break;
            case 50:
                AddLibraryProp("青椒肉丝", 4);
                EnterArt();
                break;
            case 45:
                AddLibraryProp("10000元宝", 3);
                break;
            case 55:
                AddLibraryProp("重铸石", 5f);
                break;
            case 58:
                AddLibraryProp("10000元宝", 4);
                break;
            case 63:
                AddLibraryProp("空冥石", 1f);
                break;
            case 64:
                AddLibraryProp("绿松石", 20f);
                break;
            case 65:
                AddLibraryProp("碎石头", 10000f);
                break;
            case 66:
                AddLibraryProp("碎石头", 20000f);
                break;
            case 67:
                AddLibraryProp("碎石头", 30000f);
                break;
            case 68:
                AddLibraryProp("碎石头", 40000f);
                break;
            case 80:
                AddLibraryProp("10000元宝", 5);
                break;
            case 71:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 73:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 75:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 77:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 79:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 81:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 83:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 84:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 85:
                AddLibraryProp("鱼香肉丝", 1);
                break;
            case 86:
                AddLibraryProp("副本重置卡");
                break;
            case 87:
                AddLibraryProp("极冰石胆",1);
                break;
            case 88:
                AddLibraryProp("极冰石胆", 1);
                break;
            case 90:
                AddLibraryProp("棉布3级", 5f);
                break;
            case 91:
            case 92:
            case 93:
            case 94:
                AddLibraryProp("10000元宝", 1f);
                break;
            case 95:
                AddLibraryProp("棉布4级", 5f);
                break;
            case 96:
            case 97:
            case 98:
            case 99:
                AddLibraryProp("10000元宝", 1f);
                break;
            case 100:
                AddLibraryProp("棉布5级", 5f);
                break;
            case 101:
            case 102:
            case 103:
            case 104:
                AddLibraryProp("10000元宝", 2f);
                break;
            case 105:
                AddLibraryProp("六级体力宝石", 3f);
                break;
            case 106:
            case 107:
            case 108:
            case 109:
                AddLibraryProp("10000元宝", 2f);
                break;
            case 110:
                AddLibraryProp("门派转换令", 1f);
                break;
            case 111:
            case 112:
            case 113:
            case 114:
                AddLibraryProp("10000元宝", 5f);
                break;
            case 115:
                AddLibraryProp("七级体力宝石", 1f);
                break;
            case 116:
            case 117:
            case 118:
                AddLibraryProp("10000元宝", 5f);
                break;
            case 120:
            case 121:
            case 122:
            case 123:
            case 124:
                AddLibraryProp("10000元宝", 6f);
                break;
            case 125:
                AddLibraryProp("七级体力宝石", 2f);
                break;
            case 126:
                AddLibraryProp("碎石头", 100000f);
                break;
            case 127:
                AddLibraryProp("碎石头", 110000f);
                break;
            case 128:
                AddLibraryProp("碎石头", 120000f);
                break;
            case 129:
                AddLibraryProp("碎石头", 130000f);
                break;
            case 130:
                AddLibraryProp("碎石头", 140000f);
                break;
            case 131:
                AddLibraryProp("七级体力宝石", 3f);
                break;
            case 132:
            case 133:
            case 134:
            case 135:
            case 136:
                AddLibraryProp("10000元宝", 7f);
                break;
            case 137:
                AddLibraryProp("七级体力宝石", 4f);
                break;
            case 138:
                AddLibraryProp("碎石头", 150000f);
                break;
            case 139:
                AddLibraryProp("碎石头", 160000f);
                break;
            case 140:
                AddLibraryProp("碎石头", 170000f);
                break;
            case 141:
                AddLibraryProp("碎石头", 180000f);
                break;
            case 142:
                AddLibraryProp("碎石头", 190000f);
                break;
            case 143:
                AddLibraryProp("七级体力宝石", 5f);
                break;
            case 144:
            case 145:
            case 146:
            case 147:
            case 148:
                AddLibraryProp("10000元宝", 8f);
                break;
            // Levels 59, 89, 119 and so on follow rb*30 + 59, the AddExp cap for each rebirth
            // tier, so this tip appears when the player reaches a cap. 255 lies outside that
            // series.
            case 59:
                tip = "当前修炼已经达到瓶颈";
                break;
            case 89:
                tip = "当前修炼已经达到瓶颈";
                break;
            case 119:
                tip = "当前修炼已经达到瓶颈";
                break;
            case 149:
                tip = "当前修炼已经达到瓶颈";
                break;
            case 179:
                tip = "当前修炼已经达到瓶颈";
                break;
            case 209:
                tip = "当前修炼已经达到瓶颈";
                break;
            case 239:
                tip = "当前修炼已经达到瓶颈";
                break;
            case 255:
                tip = "当前修炼已经达到瓶颈";
                break;
        }
        // tip holds only the last message written during this call, e.g. at level 25 only the
        // third item's reward line is shown.
        if (!string.IsNullOrEmpty(tip))
        {
            HelloBmob.manager.ShowTip(tip);
        }
        string levelTip = "恭喜你升到" + level + "级！";
        // Levels 22 to 80 and 81 to 150 each add one bonus food on top of the per-level reward;
        // levels below 22 and above 150 get none.
        if (level >= 22 && level <= 80)
        {
            levelTip += "\n获得一份咖喱饭";
            this.AddLibraryProp("咖喱饭");
        }
        else if (level > 80 && level <= 150)
        {
            levelTip += "\n获得一份青椒肉丝";
            this.AddLibraryProp("青椒肉丝");
        }

        HelloBmob.manager.ShowTip(levelTip);
        HelloBmob.manager.ShowRollTip(levelTip);
        UIManager.manager.UpdateTopUI(true, true);
        UIManager.manager.SaveGame(level >= 100, true);
    }

    /// <summary>
    /// Starts sect selection through Increment.ChangeArt(0) only while art is NONE. A player who
    /// already has a sect is unaffected.
    /// </summary>
    private void EnterArt()
    {
        if (art == Art.NONE)
        {
            tip = "加入门派";
            Increment increment = new Increment();
            increment.ChangeArt(0);
        }
    }

    /// <summary>
    /// Grants count of the named item as a level-up reward and rewrites tip. The item is added with
    /// the count truncated to int, while the tip shows the float count.
    /// </summary>
    public void AddLibraryProp(string nick, float count = 1)
    {
        Item item = UIManager.manager.GetItem(nick, 0);
        UIManager.manager.knapsack.AddItem(item, true, (int)count, 97);
        tip = "获得升级奖励：" + Camera.main.GetComponent<GetNetTime>().QualityName(item) + "*" + count;
    }

    /// <summary>
    /// Daily reset: regular copies and the secret realm get their attempts back, magicevent and the
    /// food purchase counter are reset, CDK use is allowed again, and the game is saved. ResetBoss
    /// is not part of this reset.
    /// </summary>
    public void ResetCount()
    {
        ResetCopy();
        ResetSecret();
        magicevent = "MAGIC";
        log.maxbuyfood = 0;
        this.cdk = true;
        UIManager.manager.SaveGame(false, true);
    }

    /// <summary>
    /// Map type 2 entries get 3 attempts with none used.
    /// </summary>
    public void ResetCopy()
    {
        for (int i = 0; i < logCopy.Count; i++)
        {
            LogCopy log = logCopy[i];
            if (log.maptype != 2)
            {
                continue;
            }
            log.alreadyCount = 0;
            log.limitCount = 3;
        }
    }

    /// <summary>
    /// Map type 4 entries have birthtime cleared to null; no attempt counters change.
    /// </summary>
    public void ResetBoss()
    {
        for (int i = 0; i < logCopy.Count; i++)
        {
            LogCopy log = logCopy[i];
            if (log.maptype != 4)
            {
                continue;
            }
            log.birthtime = null;
        }
    }

    /// <summary>
    /// Map type 3 entries get a single attempt with none used.
    /// </summary>
    public void ResetSecret()
    {
        for (int i = 0; i < logCopy.Count; i++)
        {
            LogCopy log = logCopy[i];
            if (log.maptype != 3)
            {
                continue;
            }
            log.alreadyCount = 0;
            log.limitCount = 1;
        }
    }

    /// <summary>
    /// Attempts a rebirth at one of the cap levels. The level picks the kill thresholds and three
    /// bag items with their required counts. The current rb adds quest checks. On success the items
    /// are taken, rb steps up and true is returned; otherwise a progress tip is shown and false is
    /// returned.
    /// </summary>
    public bool Transfer()
    {
        float needKill = float.PositiveInfinity;
        float needBossKill = float.PositiveInfinity;
        string nicknamev = "无";
        string nicknamex = "无";
        string nicknamey = "无";
        int countv = 99999999;
        int countx = 99999999;
        int county = 99999999;
        string title = "突破至";
        switch ((int)level)
        {
            case 59:
                title += "筑基";
                needKill = 20000;
                needBossKill = 30;
                nicknamev = "小魔石";
                nicknamex = "强化石";
                nicknamey = "碎石头";
                countv = 50;
                countx = 1;
                county = 360;
                break;
            case 89:
                title += "结丹";
                needKill = 150000;
                needBossKill = 200;
                nicknamev = "极冰石胆";
                nicknamex = "重铸石";
                nicknamey = "空冥石";
                countv = 5;
                countx = 5;
                county = 5;
                break;
            case 119:
                title += "元婴";
                // The third threshold drops by 10000 kills per endless floor above 45, e.g.
                // endlessScore 60 needs 1500000 - 150000 = 1350000.
                needKill = 1500000f - (this.endlessScore - 45f) * 10000f;
                needBossKill = 4200;
                nicknamev = "天罚残页";
                nicknamex = "龙血石";
                nicknamey = "龙鳞";
                countv = 100;
                countx = 100;
                county = 100;
                break;
            // Levels 149 and above only set a title, so the thresholds stay at infinity and
            // 99999999 and the check below cannot pass.
            case 149:
                title += "化神";
                break;
            case 179:
                title += "炼虚";
                break;
            case 209:
                title += "合体";
                break;
            case 239:
                title += "大乘";
                break;
            case 255:
                title += "渡劫";
                break;
            // Any level that is not a cap ends here with a log entry and no change.
            default:
                HelloBmob.manager.QuestionLog(26, "你是怎么找到我的\n这不科学！");
                return false;
        }
        Item temp = UIManager.manager.GetBagItem(nicknamev);
        Item temp1 = UIManager.manager.GetBagItem(nicknamex);
        Item temp2 = UIManager.manager.GetBagItem(nicknamey);
        // Rebirth One also requires the hidden weapon in slot 11 at level 30 or higher and the
        // first three hearts at 70. Rebirth Two requires the first eight hearts at 100 and an
        // endless score of at least 45.
        switch (rb)
        {
            case Rebirth.One:
                if (equipmentlist[11].level < 30)
                {
                    HelloBmob.manager.ShowRollTip("转职任务1:需要将暗器等级提升至30级");
                    return false;
                }
                if (heart1.currentLevel < 70 || heart2.currentLevel < 70 || heart3.currentLevel < 70)
                {
                    HelloBmob.manager.ShowRollTip("转职任务2:需要将前三本心法等级提升至70级");
                    return false;
                }
                break;
            case Rebirth.Two:
                if (heart1.currentLevel < 100 || heart2.currentLevel < 100 || heart3.currentLevel < 100 || heart4.currentLevel < 100 || heart5.currentLevel < 100 || heart6.currentLevel < 100 || heart7.currentLevel < 100 || heart8.currentLevel < 100)
                {
                    HelloBmob.manager.ShowRollTip("转职任务1:需要将前八本心法等级提升至100级");
                    return false;
                }
                if (StartBattle.player.endlessScore < 45)
                {
                    HelloBmob.manager.ShowRollTip("转职任务2:需要通过百人道场45层");
                    return false;
                }
                break;
        }
        // Every condition must hold at once. A null bag lookup fails the check before its count is
        // read.
        if (temp != null && temp1 != null && temp2 != null && killcount >= needKill && killbosscount >= needBossKill && temp.count >= countv && temp1.count >= countx && temp2.count >= county)
        {
            // The three costs are passed to AddItem with false as the second argument, the
            // opposite of the true used when rewards are granted in this class.
            UIManager.manager.knapsack.AddItem(temp, false, countv, 101);
            UIManager.manager.knapsack.AddItem(temp1, false, countx, 102);
            UIManager.manager.knapsack.AddItem(temp2, false, county, 103);
            string str = string.Empty;
            string str2 = string.Empty;
            switch (rb)
            {
                // Zero to One unlocks heart2 and One to Two unlocks heart4. Later steps only
                // advance rb, with empty roll-tip texts for the steps that set none.
                case Rebirth.Zero:
                    rb = Rebirth.One;
                    heart2.use = true;
                    str = "转职成功，学会一转心法" + heart2.nickName;
                    str2 = "转职成功，获得一转属性加成";
                    break;
                case Rebirth.One:
                    rb = Rebirth.Two;
                    heart4.use = true;
                    str = "转职成功，学会二转心法" + heart4.nickName;
                    str2 = "转职成功，获得二转属性加成";
                    break;
                case Rebirth.Two:
                    rb = Rebirth.Three;
                    str2 = "转职成功，获得三转属性加成";
                    break;
                case Rebirth.Three:
                    rb = Rebirth.Four;
                    break;
                case Rebirth.Four:
                    rb = Rebirth.Five;
                    break;
                case Rebirth.Five:
                    rb = Rebirth.Six;
                    break;
                case Rebirth.Six:
                    rb = Rebirth.Seven;
                    break;
                case Rebirth.Seven:
                    rb = Rebirth.Eight;
                    break;
                default:
                    return false;
            }
            HelloBmob.manager.ShowTip("恭喜你转职成功");
            HelloBmob.manager.ShowRollTip(str);
            HelloBmob.manager.ShowRollTip(str2);
            // Battle equipment levels are recomputed after rb changes.
            UIManager.manager.tran.Find("Fight").GetComponent<StartBattle>().SetEquipmentLV();
            return true;
        }
        // Progress tip with coloured names. If any looked-up item is null, reading its quality
        // throws, and the catch shows the same counts with plain names instead.
        try
        {
            Item itemz = UIManager.manager.GetBagItem("魂魄");
            Item itemx = UIManager.manager.GetBagItem("魔核");
            HelloBmob.manager.ShowTip(title + "需要获得\n" + HelloBmob.manager.GetQualityColor(false, itemz.quality, itemz.nickName) + ":" + StartBattle.player.killcount + "/" + needKill + "\n"
                + HelloBmob.manager.GetQualityColor(false, itemx.quality, itemx.nickName) + ":" + StartBattle.player.killbosscount + "/" + needBossKill + "\n"
                + HelloBmob.manager.GetQualityColor(false, temp.quality, temp.nickName) + ":" + (temp == null ? 0 : temp.count) + "/" + countv
                + "\n" + HelloBmob.manager.GetQualityColor(false, temp1.quality, temp1.nickName) + ":" + (temp1 == null ? 0 : temp1.count) + "/" + countx
                + "\n" + HelloBmob.manager.GetQualityColor(false, temp2.quality, temp2.nickName) + ":" + (temp2 == null ? 0 : temp2.count) + "/" + county, false, 1);
        }
        catch
        {
            HelloBmob.manager.ShowTip(title + "需要获得\n魂魄:" + StartBattle.player.killcount + "/" + needKill + "\n魔核:" + StartBattle.player.killbosscount + "/" + needBossKill + "\n" + nicknamev + ":" + (temp == null ? 0 : temp.count) + "/" + countv
                + "\n" + nicknamex + ":" + (temp1 == null ? 0 : temp1.count) + "/" + countx + "\n" + nicknamey + ":" + (temp2 == null ? 0 : temp2.count) + "/"
                + county);
        }
        return false;
    }

    /// <summary>
    /// Derives vip from vipscore and returns the next tier's threshold as text. Example: 12000
    /// gives vip 4 and "20000". Below 100 gives vip 0 and "0"; 1000000 or more gives vip 13 and the
    /// text of positive infinity.
    /// </summary>
    public string UpdateVIP()
    {
        float max = 0;
        if (this.vipscore >= 100 && this.vipscore < 3000)
        {
            this.vip = 1;
            max = 3000;
        }
        else if (this.vipscore >= 3000 && this.vipscore < 5000)
        {
            this.vip = 2;
            max = 5000;
        }
        else if (this.vipscore >= 5000 && this.vipscore < 10000)
        {
            this.vip = 3;
            max = 10000;
        }
        else if (this.vipscore >= 10000 && this.vipscore < 20000)
        {
            this.vip = 4;
            max = 20000;
        }
        else if (this.vipscore >= 20000 && this.vipscore < 50000)
        {
            this.vip = 5;
            max = 50000;
        }
        else if (this.vipscore >= 50000 && this.vipscore < 100000)
        {
            this.vip = 6;
            max = 100000;
        }
        else if (this.vipscore >= 100000 && this.vipscore < 150000)
        {
            this.vip = 7;
            max = 150000;
        }
        else if (this.vipscore >= 150000 && this.vipscore < 230000)
        {
            this.vip = 8;
            max = 230000;
        }
        else if (this.vipscore >= 230000 && this.vipscore < 300000)
        {
            this.vip = 9;
            max = 300000;
        }
        else if (this.vipscore >= 300000 && this.vipscore < 390000)
        {
            this.vip = 10;
            max = 390000;
        }
        else if (this.vipscore >= 390000 && this.vipscore < 500000)
        {
            this.vip = 11;
            max = 500000;
        }
        else if (this.vipscore >= 500000 && this.vipscore < 1000000)
        {
            this.vip = 12;
            max = 1000000;
        }
        else if (this.vipscore >= 1000000)
        {
            this.vip = 13;
            max = float.PositiveInfinity;
        }
        else
        {
            this.vip = 0;
        }
        return max.ToString();
    }

    /// <summary>
    /// Returns a rich-text vip badge whose colour depends on the tier group. Tier 6 gives
    /// "&lt;color=#ff00ffff&gt;v6&lt;/color&gt;". Tier 13 replaces the number with sized text and
    /// has no letter prefix. Tiers 0 to 3 fall to the green default.
    /// </summary>
    public string GetVIP()
    {
        string str = string.Empty;
        switch (this.vip)
        {
            case 4:
                str = "<color=#FFFF00ff>v";
                break;
            case 5:
            case 6:
            case 7:
            case 8:
                str = "<color=#ff00ffff>v";
                break;
            case 9:
            case 10:
            case 11:
            case 12:
                str = "<color=#FF6103ff>V";
                break;
            case 13:
                str = "<color=#ff0000ff>";
                break;
            default:
                str = "<color=#00ff00ff>V";
                break;
        }
        str += (this.vip == 13 ? "<size=30>神壕</size>" : this.vip.ToString()) + "</color>";
        return str;
    }

    /// <summary>
    /// Closes the day's purchase log and opens a new one. It snapshots every bag item and the YB
    /// amount into the current log and stamps the hash and a local IPv4 address. It then records
    /// the sign-in value, appends a fresh BuyLog and makes it current. The snapshot must come
    /// before bl.Add, or it would land in the new log.
    /// </summary>
    public void ResetDay(string value)
    {
        // ToArray walks a copy, so the bag list can change elsewhere without breaking the loop.
        // Names and counts are stored in parallel lists with matching indexes.
        foreach (Item item in UIManager.manager.knapsack.itemList.ToArray())
        {
            buylog.oldarticle.Add(item.nickName);
            buylog.oldarticlecount.Add((long)item.count);
        }
        buylog.oldarticle.Add("YB");
        buylog.oldarticlecount.Add((long)this.YB);
        buylog.md5 = SignatureVerify.myHash;
        // Address lookup failures are swallowed so the reset still completes. With several IPv4
        // addresses, the last one in the list is kept.
        try
        {
            string localHost = System.Net.Dns.GetHostName();
            System.Net.IPHostEntry localIpEntry = System.Net.Dns.GetHostEntry(localHost);

            for (int i = 0; i < localIpEntry.AddressList.Length; i++)
            {
                if (localIpEntry.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    buylog.ip = localIpEntry.AddressList[i].ToString();
                }
            }
        }
        catch
        {

        }
        // Every call appends a sign-in entry, and the Blessing panel counts these entries as total
        // sign-ins.
        log.signlist.Add(value);
        bl.Add(new BuyLog());
        SetBuylog();
    }
}
