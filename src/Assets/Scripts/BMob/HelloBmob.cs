/*
 * Connects the device to the Bmob cloud and shows the game's messages. Start signs in with the
 * device's unique id, gives a first-time user default save and load limits, and fetches the first
 * Notice row; Awake has already set the static manager that other scripts call through. Cloud save
 * and load read the CloudCount JSON kept inside the user record, check and raise its counter, and
 * write the whole user back; ReadGame then writes PlayerPrefs and reloads Start 2. Rankings are
 * built by sorting every RankPlayer row on the client, and reward codes are checked against the
 * Reward table and the player's claimed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bmob;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 云端用户：存档与存读档次数
/// </summary>
[Serializable]
public class MyBmobUser
{
    public string objectId;
    public string username;
    /// <summary>
    /// Holds a CloudCount as JSON text; Start fills in defaults when it is empty, and GetCloudCount
    /// parses it afresh on each call.
    /// </summary>
    public string readCloud;        //CloudCount
    public string player;
    public string equipment;
    public string items;
}

/// <summary>
/// 公告：版本号、签到加成、内测奖励
/// </summary>
[Serializable]
public class Notice
{
    public string objectId;
    public string version;
    public string readCloud;        //签到加成
    public string reward;           //内测奖励 数量,账号#
}

/// <summary>
/// 问题记录
/// </summary>
[Serializable]
public class Question
{
    public string playerid;
    public int code;
    public string content;
}

/// <summary>
/// 云端连接与提示窗口
/// </summary>
public class HelloBmob : MonoBehaviour
{
    public static HelloBmob manager;
    /// <summary>
    /// Stays null until Start has signed in; GetCloudCount and CheckVersion test for that, and
    /// TTest polls it.
    /// </summary>
    public static MyBmobUser mbu;
    public static Notice notice;

    public GameObject go;               //提示窗口
    public bool nolog;                  //不显示滚动提示
    public bool mainUI;
    public bool alreadyNextCDK = true;
    public int maxLineCount = 27;       //战斗记录830高度可显示的行数

    /// <summary>
    /// About 30.74 per line, fixed at 830/27 whatever maxLineCount is set to, so getMaxHeight(27)
    /// gives 830.
    /// </summary>
    private const float lineHeight = 830f / 27;
    private readonly List<string> rollTips = new List<string>();
    private readonly List<string> bigLog = new List<string>();

    void Awake()
    {
        manager = this;
    }

    void Start()
    {
        mbu = JsonUtility.FromJson<MyBmobUser>(BmobCloud.SignIn(SystemInfo.deviceUniqueIdentifier));
        // A first sign-in has no counters yet, so it gets 200 saves and 1 load, written back at
        // once.
        if (string.IsNullOrEmpty(mbu.readCloud))
        {
            CloudCount cc = new CloudCount { maxSave = 200, maxDownLoad = 1 };
            mbu.readCloud = JsonUtility.ToJson(cc);
            BmobCloud.Update("_User", mbu.objectId, JsonUtility.ToJson(mbu));
        }
        // The first Notice row, or null when the table is empty, in which case CheckVersion
        // reports that data could not be fetched.
        notice = BmobCloud.Query("Notice").Select(t => JsonUtility.FromJson<Notice>(t)).FirstOrDefault();
    }

    public bool TEST()
    {
        return Application.isEditor;
    }

    public void ShowTip(string str, bool b = true, int i = 0)
    {
        go.SetActive(true);
        // Moving the window to last sibling draws it above the other panels.
        go.transform.SetAsLastSibling();
        go.transform.Find("Text").GetComponent<Text>().text = str;
        Button ok = go.transform.Find("Return").GetComponent<Button>();
        // Clearing first keeps repeated calls from stacking one more hide handler on the button
        // each time.
        ok.onClick.RemoveAllListeners();
        ok.onClick.AddListener(() => go.SetActive(false));
    }

    public void ShowRollTip(string str)
    {
        if (nolog)
            return;
        AddLine(rollTips, str, maxLineCount, "RollTip");
    }

    public void Log(string str)
    {
        AddLine(bigLog, str, StartBattle.player.log.maxLogCount, "Fight/BigLog/Text");
    }

    /// <summary>
    /// Appends, then drops the oldest lines so at most max remain, and rebuilds the whole label;
    /// with max 27 and a 28th line, RemoveRange(0, 1) drops the first. The path is looked up under
    /// this object's own transform.
    /// </summary>
    void AddLine(List<string> lines, string str, int max, string path)
    {
        lines.Add(str);
        if (lines.Count > max)
            lines.RemoveRange(0, lines.Count - max);
        transform.Find(path).GetComponent<Text>().text = string.Join("\n", lines);
    }

    public void ClearLog()
    {
        rollTips.Clear();
        bigLog.Clear();
        transform.Find("RollTip").GetComponent<Text>().text = string.Empty;
        transform.Find("Fight/BigLog/Text").GetComponent<Text>().text = string.Empty;
    }

    public void QuestionLog(int code, string str)
    {
        // Besides the tip, a Question record with the player's id, code and text is uploaded.
        ShowTip(str + "\n错误代码:" + code, false);
        Question q = new Question { playerid = StartBattle.player.id, code = code, content = str };
        BmobCloud.Add("Question", JsonUtility.ToJson(q));
    }

    public string GetQualityColor(bool b, float quality, string name)
    {
        string[] colors = { "#ffffffff", "#00ff00ff", "#00c0ffff", "#ff00ffff", "#FF6103ff", "#ff0000ff", "#ffff00ff", "#00ffffff", "#ff69b4ff" };
        // Quality is cut to an int and clamped to 1..9, picking colours 0..8: quality 3.7 gives
        // "#00c0ffff", 0 or below gives white, 12 gives "#ff69b4ff".
        return "<color=" + colors[Mathf.Clamp((int)quality, 1, 9) - 1] + ">" + name + "</color>";
    }

    public float getMaxHeight(int count)
    {
        return count * lineHeight;
    }

    /// <summary>
    /// 云存读档次数，没有登录或次数用完时提示并返回null
    /// </summary>
    CloudCount GetCloudCount(bool save)
    {
        if (mbu == null)
        {
            ShowTip("无法获取数据请重新登陆");
            return null;
        }
        CloudCount cc = JsonUtility.FromJson<CloudCount>(mbu.readCloud);
        // With the default single load, the first read raises currentDownLoad to 1, so the next
        // check finds 1 >= 1 and refuses.
        if (save ? cc.currentSave >= cc.maxSave : cc.currentDownLoad >= cc.maxDownLoad)
        {
            ShowTip((save ? "存档" : "读档") + "次数已经用完", false);
            return null;
        }
        return cc;
    }

    void SaveUser(CloudCount cc)
    {
        // The counters go back into the string field and the whole user record is uploaded.
        mbu.readCloud = JsonUtility.ToJson(cc);
        BmobCloud.Update("_User", mbu.objectId, JsonUtility.ToJson(mbu));
    }

    public void SaveGame(string player, string equipment, string items)
    {
        CloudCount cc = GetCloudCount(true);
        if (cc == null)
            return;
        // The counter rises before the upload, so the remaining count shown is already net of this
        // save, for example 200 - 1 = 199.
        cc.currentSave++;
        mbu.player = player;
        mbu.equipment = equipment;
        mbu.items = items;
        SaveUser(cc);
        // The leaderboard row keyed by the player's id is refreshed with each save.
        BmobCloud.Update("RankPlayer", StartBattle.player.id, JsonUtility.ToJson(new RankPlayer(StartBattle.player)));
        ShowTip("存档成功\n剩余存档次数:" + (cc.maxSave - cc.currentSave), false);
    }

    public void ReadGame()
    {
        CloudCount cc = GetCloudCount(false);
        if (cc == null)
            return;
        // An empty cloud save is caught before the counter rises, so it costs no load.
        if (string.IsNullOrEmpty(mbu.player))
        {
            ShowTip("云端还没有存档", false);
            return;
        }
        cc.currentDownLoad++;
        SaveUser(cc);
        PlayerPrefs.SetString("PlayerInformation", mbu.player);
        PlayerPrefs.SetString("equipmentList", mbu.equipment);
        PlayerPrefs.SetString("itemList", mbu.items);
        ShowTip("读档成功，正在重新载入", false);
        // Loading Start 2 destroys and rebuilds every object of the scene.
        SceneManager.LoadSceneAsync("Start 2");
    }

    public void GetRank(RankType type, bool b = false)
    {
        List<RankPlayer> rows = BmobCloud.Query("RankPlayer").Select(t => JsonUtility.FromJson<RankPlayer>(t)).ToList();
        List<Func<RankPlayer, float>> orders = new List<Func<RankPlayer, float>> { t => t.level, t => t.ce, t => t.answerScore, t => t.pvpScore, t => t.endlessScore };
        // For each of the five orders in turn (level, ce, answerScore, pvpScore, endlessScore)
        // rows are sorted descending, the top 200 kept and joined with "PPP"; the five sections
        // are joined with "#######". With 3 rows, each section holds those 3 rows in its own
        // order.
        string str = string.Join("#######", orders.Select(o => string.Join("PPP", rows.OrderByDescending(o).Take(200).Select(t => JsonUtility.ToJson(t)))));
        UIManager.manager.ranklist.ranktype = type;
        UIManager.manager.ranklist.Open(EncryptionCode.EncryptionRank(str));
    }

    public void Copy(string id)
    {
        GUIUtility.systemCopyBuffer = id;
        ShowRollTip("已复制ID:" + id);
    }

    List<Reward> GetRewards()
    {
        // The cut-off uses network time from the main camera's GetNetTime.
        DateTime now = Camera.main.GetComponent<GetNetTime>().GetNetworkTime();
        return BmobCloud.Query("Reward").Select(t => JsonUtility.FromJson<Reward>(t)).Where(t =>
        {
            DateTime end;
            // A reward whose endtime does not parse never expires; any other is kept only while
            // its end lies after now.
            return !DateTime.TryParse(t.endtime, out end) || end > now;
        }).ToList();
    }

    void GiveReward(Reward reward, string tip)
    {
        Item item = UIManager.manager.GetItem(reward.itemid, 1);
        int count = int.Parse(reward.rewardcount);
        UIManager.manager.knapsack.AddItem(item, true, count, 15);
        // Recording the objectid is what makes GetReward refuse a second claim of the same code.
        StartBattle.player.reward.Add(reward.objectid);
        ShowTip(tip + GetQualityColor(false, item.quality, item.nickName) + "*" + count);
    }

    public void GetReward(string cdk)
    {
        alreadyNextCDK = true;
        // The code is matched against live rewards only, so an expired code gets the same message
        // as an unknown one.
        Reward reward = GetRewards().FirstOrDefault(t => t.objectid == cdk);
        if (reward == null)
        {
            ShowTip("激活码不存在或已经过期");
            return;
        }
        if (StartBattle.player.reward.Contains(reward.objectid))
        {
            ShowTip("已经领取过这个礼包了");
            return;
        }
        GiveReward(reward, "兑换成功\n得到");
        UIManager.manager.SaveGame(false, true);
    }

    /// <summary>
    /// 排行奖励：单号以玩家ID开头的奖励
    /// </summary>
    public void GetRankReward()
    {
        // Rank rewards are those whose objectid starts with the player's id and a dash and that
        // are not yet claimed; each ShowTip replaces the last text, so only the final reward stays
        // on screen, and the save runs even when none matched.
        foreach (Reward reward in GetRewards().Where(t => t.objectid.StartsWith(StartBattle.player.id + "-") && !StartBattle.player.reward.Contains(t.objectid)))
            GiveReward(reward, "得到排行奖励\n");
        UIManager.manager.SaveGame(false, true);
    }

    public void CheckVersion(bool tip, bool sign = true)
    {
        if (mbu == null || notice == null)
        {
            ShowTip("无法获取数据请重新登陆");
            return;
        }
        Version now, last;
        // Version compares field by field, so "1.2.10" is newer than "1.2.9"; if either string
        // fails to parse, no update is asked for.
        if (Version.TryParse(Application.version, out now) && Version.TryParse(notice.version, out last) && last > now)
        {
            ShowTip("发现新版本" + notice.version + "\n请更新游戏后再来", false);
            UpDateFile();
            return;
        }
        if (tip)
            ShowRollTip("当前已经是最新版本" + Application.version);
        if (sign)
            Camera.main.GetComponent<GetNetTime>().Sign();
    }

    public void UpDateFile()
    {
        Application.OpenURL("https://download.example/");
    }

    public void AddGroup()
    {
        Application.OpenURL("https://group.example/");
    }
}
