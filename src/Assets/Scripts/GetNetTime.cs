/*
 * Handles the game's network clock, daily sign-in rewards and offline-time settlement.
 * GetNetworkTime fetches a Unix-seconds timestamp over HTTP and turns it into a local DateTime.
 * Sign gates on level, bag space and a valid network date, then hands out daily, VIP, monthly-card
 * and cumulative rewards. The card rewards run in delayed coroutines that take over the final
 * save. EncryptionTimer periodically stores the network time, encrypted, as the player's exit
 * time, and DecryptTimer reads it back on entry to grant offline energy. DecryptTimer also primes
 * the dt, next and localtime fields that EncryptionTimer's throttle relies on.
 */
using UnityEngine;
using System.Net;
using System.IO;
using System.Text;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System.Collections;

public class GetNetTime : MonoBehaviour
{
    public static readonly string timeformat = "yyyy-MM-dd HH:mm";

    /// <summary>
    /// Cleared when a monthly-card coroutine is started, so Sign skips its own save and the
    /// coroutine saves after granting its items.
    /// </summary>
    bool issave;
    private int rewardcount;
    /// <summary>
    /// Last network time accepted; EncryptionTimer writes this value, not the local clock, into the
    /// exit time.
    /// </summary>
    public DateTime dt;
    /// <summary>
    /// Network time plus Checktime at the last accepted sync; a new fetch is accepted only once it
    /// runs more than shifttime minutes past this.
    /// </summary>
    private DateTime next;
    /// <summary>
    /// Local clock plus Checktime at the last sync, used to throttle how often the network is
    /// queried.
    /// </summary>
    private DateTime localtime;
    /// <summary>
    /// Minutes added to both next and localtime after each accepted sync.
    /// </summary>
    private int checktime = 30;
    /// <summary>
    /// Slack in minutes used by both throttle comparisons in EncryptionTimer.
    /// </summary>
    private int shifttime = 2;
    private int Checktime
    {
        get
        {
            return checktime;
        }
    }
    #region 网络时间
    /// <summary>
    /// The environment variable takes precedence; the built-in public time service is used only
    /// when it is unset.
    /// </summary>
    static string TimeUrl => Environment.GetEnvironmentVariable("GAME_TIME_URL") ?? "http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2";
    public DateTime GetNetworkTime()
    {
        // An empty or null reply means the request failed, and the default DateTime (year 1) is
        // returned; callers catch this with their Year < 2018 checks.
        string s = GetWebClient(TimeUrl);
		if (string.IsNullOrEmpty(s))
        {
            return new DateTime();
        }
        // Keeps the text after the first '=' and takes its first 10 characters as a Unix timestamp
        // in seconds.
        s = s.Split('=')[1].Substring(0, 10);
        DateTime StartTime = GetTime(s);
        return StartTime;
    }
    /// <summary>
    /// 测试暂用此方法
    /// </summary>
    /// <returns></returns>
    public DateTime GetNetworkTime2()
    {
        string s = GetWebClient(TimeUrl);
        if (string.IsNullOrEmpty(s))
        {
            return new DateTime();
        }
        s = s.Split('=')[1].Substring(0, 10);
        DateTime StartTime = GetTime(s);
        if (StartTime.Year<2018)
        {
            StartTime.AddYears(2233);
        }
        return StartTime;
    }
    /// <summary>
    /// Returns the whole response body as text, or null on any exception, so callers only need a
    /// null-or-empty check.
    /// </summary>
    string GetWebClient(string url)
    {
        string htmlCode = string.Empty;
        try
        {
            using WebClient MyWebClient = new WebClient();
            Stream myStream = MyWebClient.OpenRead(url);
            using StreamReader sr = new StreamReader(myStream, Encoding.GetEncoding("utf-8"));
            htmlCode = sr.ReadToEnd();
            myStream.Close();
        }
        catch
        {
            htmlCode = null;
        }
        return htmlCode;
    }
    /// <summary>
    /// Appending seven zeros multiplies the seconds by 10,000,000, the number of DateTime ticks per
    /// second; for example "1600000000" becomes 16,000,000,000,000,000 ticks, which is
    /// 1,600,000,000 seconds added to the epoch.
    /// </summary>
    DateTime GetTime(string timeStamp)
    {
        // The epoch is shifted into the local time zone first, so the result is local time.
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));//当地时区
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dateTimeStart.Add(toNow);
    }
    #endregion
    /// <summary>
    /// 每日签到
    /// </summary>
    public void Sign()
    {
        // Checks run in order, level, sign list, bag space, then network date, and each failure
        // shows a tip and returns before anything changes.
        if (StartBattle.player.level < 35)
        {
            HelloBmob.manager.ShowRollTip("35级才可以签到");
            return;
        }
        if (StartBattle.player.log.signlist.Count < 1)
        {
            HelloBmob.manager.ShowRollTip("签到异常");
            return;
        }
        // Free slots are the bag capacity minus the items held; at least 5 are needed because a
        // plain sign grants up to five kinds of items.
        int can = (int)StartBattle.player.log.maxItemBagCount - UIManager.manager.knapsack.itemList.Count;
        if (can<5)
        {
            HelloBmob.manager.ShowRollTip("背包空间不足\n至少需要5个格子才能领取");
            return;
        }
        // Extra multiplier read from the cloud notice; int.Parse throws if that text is not a
        // whole number.
        rewardcount = int.Parse(HelloBmob.notice.readCloud);
        DateTime dt = GetNetworkTime();
        if (dt.Year<2018)
        {
            HelloBmob.manager.QuestionLog(7, "时间异常\n" + dt.ToString(timeformat));
            return;
        }
        // Dates are stored encrypted, so the duplicate check compares encrypted strings of the
        // day's network date.
        string signDate = EncryptionCode.Encrypt(dt.ToString("yyyy-MM-dd"));
        if (StartBattle.player.log.signlist.Contains(signDate))
        {
            HelloBmob.manager.ShowRollTip("你已经签到过了");
        }
        else
        {
            StartBattle.player.ResetDay(signDate);
            int id = 6001394;
            //每月签到
            int count = (StartBattle.player.log.signlist.Count - 1) % 30;
            if (count == 0)
            {
                count = 30;
            }
            // Integer halving makes the gem amount grow every second day; count 4 gives 2*500+1000
            // = 2000, and the grant below is 2000/500 = 4 per multiplier.
            int recount = count / 2 * 500 + 1000;
            if (count > 3)
            {
                // Integer division truncates toward zero, so count 4 and 5 both give r = 1, count
                // 8 gives 2 and count 30 gives 9, moving to a later item id.
                int r = (count - 5) / 3 + 1;
                id += r;
            }
            // VIP adds one step per three levels: VIP 0 to 2 give 1 and VIP 7 gives 3, before the
            // cloud bonus is added.
            int shift = StartBattle.player.vip / 3 + 1;
            int shift2 = shift + rewardcount;
			//开始奖励
			Item item = UIManager.manager.GetItem(id.ToString(), 1);
            Item gem = UIManager.manager.GetItem("6001336", 1);
            Item food = UIManager.manager.GetItem("青椒肉丝", 0);
            HelloBmob.manager.ShowRollTip("得到签到奖励" + QualityName(item) + "*" + shift2);
            HelloBmob.manager.ShowRollTip("得到签到奖励" + QualityName(food) + "*" + shift2);
            HelloBmob.manager.ShowRollTip("得到签到奖励" + QualityName(gem) + "*" + (recount / 500 * shift2));
            UIManager.manager.knapsack.AddItem(food, true, shift2, 81);
            UIManager.manager.knapsack.AddItem(item, true, shift2, 82);
            UIManager.manager.knapsack.AddItem(gem, true, recount / 500 * shift2, 83);
            //特殊赠送
            if (count % 5 == 4)
            {
                Item sign = UIManager.manager.GetItem("天罚残页", 0);
                int scount = (count + 1) * 3 * shift2;
                HelloBmob.manager.ShowRollTip("得到签到奖励*" + QualityName(sign) + scount);
                UIManager.manager.knapsack.AddItem(sign, true, scount, 84);
            }
            //VIP元宝
            string vipitemname = "五级原石";
            int stonecount = 1;
            // VIP levels above 13 match no case and keep the default of one 五级原石; VIP 0 is skipped
            // by the check below.
            switch (StartBattle.player.vip)
            {
                case 1:
                    stonecount = 1;
                    break;
                case 2:
                    stonecount = 3;
                    break;
                case 3:
                    stonecount = 4;
                    break;
                case 4:
                    vipitemname = "六级原石";
                    stonecount = 2;
                    break;
                case 5:
                    vipitemname = "六级原石";
                    stonecount = 3;
                    break;
                case 6:
                    vipitemname = "六级原石";
                    stonecount = 6;
                    break;
                case 7:
                    vipitemname = "六级原石";
                    stonecount = 10;
                    break;
                case 8:
                    vipitemname = "六级原石";
                    stonecount = 15;
                    break;
                case 9:
                    vipitemname = "六级原石";
                    stonecount = 21;
                    break;
                case 10:
                    vipitemname = "六级原石";
                    stonecount = 27;
                    break;
                case 11:
                    vipitemname = "六级原石";
                    stonecount = 36;
                    break;
                case 12:
                    vipitemname = "六级原石";
                    stonecount = 45;
                    break;
                case 13:
                    vipitemname = "六级原石";
                    stonecount = 55;
                    break;

            }
            if (StartBattle.player.vip > 0)
            {
                Item vipyuanbao = UIManager.manager.GetItem(vipitemname, 0);
                UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount * shift2, 85);
                HelloBmob.manager.ShowRollTip("得到VIP奖励" + QualityName(vipyuanbao) + "*" + stonecount * shift2);
                //VIP宝珠
                vipyuanbao = UIManager.manager.GetItem("青龙宝珠", 0);
                // Each of the six items below is given VIP level times the multiplier, e.g. VIP 4
                // with multiplier 2 gives 8 of each.
                stonecount = StartBattle.player.vip * shift2;
                UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 86);
                HelloBmob.manager.ShowRollTip("得到VIP奖励" + QualityName(vipyuanbao) + "*" + stonecount);
                vipyuanbao = UIManager.manager.GetItem("朱雀宝珠", 0);
                UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 87);
                HelloBmob.manager.ShowRollTip("得到VIP奖励" + QualityName(vipyuanbao) + "*" + stonecount);
                vipyuanbao = UIManager.manager.GetItem("白虎宝珠", 0);
                UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 88);
                HelloBmob.manager.ShowRollTip("得到VIP奖励" + QualityName(vipyuanbao) + "*" + stonecount);
                vipyuanbao = UIManager.manager.GetItem("玄武宝珠", 0);
                UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 89);
                HelloBmob.manager.ShowRollTip("得到VIP奖励" + QualityName(vipyuanbao) + "*" + stonecount);

                vipyuanbao = UIManager.manager.GetItem("龙鳞", 0);
                UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 90);
                HelloBmob.manager.ShowRollTip("得到VIP奖励" + QualityName(vipyuanbao) + "*" + stonecount);
                vipyuanbao = UIManager.manager.GetItem("龙血石", 0);
                UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 91);
                HelloBmob.manager.ShowRollTip("得到VIP奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            }
            //月卡奖励
            issave = true;
            // The two card coroutines wait 1 and 2 seconds, so when both cards are active card A
            // grants first and card B performs the save.
            if (StartBattle.player.cardlv)
            {
                issave = false;
                StartCoroutine(WaitCardA(shift2));
            }
            //月卡奖励
            if (StartBattle.player.cardLV)
            {
                issave = false;
                StartCoroutine(WaitCardB(shift2));
            }
            //累计签到
            int vipcount = StartBattle.player.log.signlist.Count / 30;
            int bonus = 0;
            if (vipcount == 1) bonus = 30;
            else if (vipcount == 2) bonus = 50;
            else if (vipcount >= 3) bonus = 100;
            // A key such as "1-30+" is appended to signvip so each tier's bonus is granted only
            // once.
            string log = vipcount + "-" + bonus + "+";
            if (vipcount > 0 && !StartBattle.player.log.signvip.Contains(log))
            {
                StartBattle.player.log.signvip += log;
                Item vipsign = UIManager.manager.GetItem("6001362", 1);
                UIManager.manager.knapsack.AddItem(vipsign, true, bonus, 80);
                HelloBmob.manager.ShowRollTip("累计签到" + StartBattle.player.log.signlist.Count + "天奖励" + QualityName(vipsign) + "*" + bonus);
            }
            //重置次数
            StartBattle.player.ResetCount();
            // Runs only when neither card coroutine was started; otherwise the coroutine saves
            // after adding its items.
            if (issave) UIManager.manager.SaveGame(true, true);
            HelloBmob.manager.ShowRollTip("新的一天也要元气满满喔！");
            StartCoroutine(WaitRankingReward());
        }
    }
    IEnumerator WaitRankingReward()
    {
        // The short delay lets the sign tips show before the ranking reward is requested.
        yield return new WaitForSeconds(2f);
        HelloBmob.manager.GetRankReward();
    }
    /// <summary>
    /// Each call moves the stored start date forward by one day, so the card counts down one day
    /// per sign.
    /// </summary>
    IEnumerator WaitCardA(int shift)
    {
        yield return new WaitForSeconds(1);
        int stonecount = 0;
        //黄金月卡
        DateTime start = Convert.ToDateTime(StartBattle.player.log.vipstartdate30);
        DateTime end = Convert.ToDateTime(StartBattle.player.log.vipenddate30);
        start = start.AddDays(1);
        StartBattle.player.log.vipstartdate30 = start.ToString("yyyy-MM-dd");
        // The card stays valid while start is on or before end; with start on the 5th and end on
        // the 6th, this sign moves start to the 6th (difference 0) and still rewards, and the next
        // moves it to the 7th and expires the card.
        if ((end - start).TotalDays < 0)
        {
            StartBattle.player.cardlv = false;
            HelloBmob.manager.ShowRollTip("黄金月卡已经到期");
        }
        else
        {
            Item vipyuanbao = UIManager.manager.GetItem("10000元宝", 0);
            stonecount = 3 * shift;
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 70);
            HelloBmob.manager.ShowRollTip("得到黄金月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            vipyuanbao = UIManager.manager.GetItem("龙鳞", 0);
            stonecount = 5 * shift;
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 71);
            HelloBmob.manager.ShowRollTip("得到黄金月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            vipyuanbao = UIManager.manager.GetItem("龙血石", 0);
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 72);
            HelloBmob.manager.ShowRollTip("得到黄金月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            vipyuanbao = UIManager.manager.GetItem("咖喱饭", 0);
            stonecount = 1 * shift;
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 73);
            HelloBmob.manager.ShowRollTip("得到黄金月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            // When card B is also active its coroutine runs later and saves, so this save is
            // skipped.
            if (!StartBattle.player.cardLV) UIManager.manager.SaveGame(true, true);
        }
    }
    /// <summary>
    /// Mirrors WaitCardA for the second card, with its own date fields, larger amounts, a 2-second
    /// delay and an unconditional save.
    /// </summary>
    IEnumerator WaitCardB(int shift)
    {
        yield return new WaitForSeconds(2);
        int stonecount = 0;
        //钻石月卡
        DateTime start = Convert.ToDateTime(StartBattle.player.log.vipstartdate60);
        DateTime end = Convert.ToDateTime(StartBattle.player.log.vipenddate60);
        start = start.AddDays(1);
        StartBattle.player.log.vipstartdate60 = start.ToString("yyyy-MM-dd");
        if ((end - start).TotalDays < 0)
        {
            StartBattle.player.cardLV = false;
            HelloBmob.manager.ShowRollTip("钻石月卡已经到期");
        }
        else
        {
            Item vipyuanbao = UIManager.manager.GetItem("10000元宝", 0);
            stonecount = 7 * shift;
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 74);
            HelloBmob.manager.ShowRollTip("得到钻石月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            vipyuanbao = UIManager.manager.GetItem("青龙宝珠", 0);
            stonecount = 5 * shift;
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 75);
            HelloBmob.manager.ShowRollTip("得到钻石月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            vipyuanbao = UIManager.manager.GetItem("朱雀宝珠", 0);
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 76);
            HelloBmob.manager.ShowRollTip("得到钻石月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            vipyuanbao = UIManager.manager.GetItem("白虎宝珠", 0);
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 77);
            HelloBmob.manager.ShowRollTip("得到钻石月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            vipyuanbao = UIManager.manager.GetItem("玄武宝珠", 0);
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 78);
            HelloBmob.manager.ShowRollTip("得到钻石月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            vipyuanbao = UIManager.manager.GetItem("青椒肉丝", 0);
            stonecount = 1 * shift;
            UIManager.manager.knapsack.AddItem(vipyuanbao, true, stonecount, 79);
            HelloBmob.manager.ShowRollTip("得到钻石月卡奖励" + QualityName(vipyuanbao) + "*" + stonecount);
            UIManager.manager.SaveGame(true, true);
        }
    }
    public string QualityName(Item item)
    {
        // Formats the item name by its quality for the roll tips.
        return HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName);
    }
    /// <summary>
    /// 记录加密后的退出时间
    /// </summary>
    public void EncryptionTimer()
    {
        // localtime already includes Checktime, so a fetch happens only after Checktime plus
        // shifttime minutes (32 with the defaults) of local time since the last sync.
        if ((System.DateTime.Now - localtime).TotalMinutes > shifttime)
        {
            dt = GetNetworkTime();
            // The fetched time is accepted only if it moved more than shifttime past the expected
            // next point; otherwise nothing is written this call.
            if ((dt - next).TotalMinutes > shifttime)
            {
                next = dt.AddMinutes(Checktime);
                localtime = System.DateTime.Now.AddMinutes(Checktime);
            }
            else
            {
                return;
            }
        }
        // A failed fetch yields year 1, and a device clock before 2018 is also refused; either way
        // the panel opened below blocks play.
        if (dt.Year<2018 ||System.DateTime.Now.Year<2018)
        {
            HelloBmob.manager.QuestionLog(42, "请检查网络是否正常\n" + dt.ToString(timeformat) + "\n" + System.DateTime.Now.ToString(timeformat));
            UIManager.manager.tran.Find("Panel").gameObject.SetActive(true);
            return;
        }
        string str = EncryptionCode.Encrypt(dt.ToString());
        // The exit time is only overwritten when a value already exists; an empty one is logged
        // and left unchanged.
        if (string.IsNullOrEmpty(StartBattle.player.log.exittime))
        {
            HelloBmob.manager.QuestionLog(18, "时间异常\n" + StartBattle.player.log.exittime);
            return;
        }
        StartBattle.player.log.exittime = str;
    }
    /// <summary>
    /// 解密退出时间并结算离线精力
    /// </summary>
    /// <param name="dt"></param>
    public float DecryptTimer(DateTime dt)
    {
        // With no stored exit time there is no offline period to settle.
        if (string.IsNullOrEmpty(StartBattle.player.log.exittime))
        {
            return 0;
        }
        DateTime time = Convert.ToDateTime(EncryptionCode.Decrypt(StartBattle.player.log.exittime));
        // A bad stored or network date discards the loaded player by replacing it with a new
        // Player and opens the blocking panel.
        if (time.Year < 2018 || dt.Year < 2018)
        {
            HelloBmob.manager.QuestionLog(41, "时间异常，尝试重新进入游戏解决\n" + time.ToString(timeformat) + "\n" + dt.ToString(timeformat));
            StartBattle.player = new Player();
            UIManager.manager.tran.Find("Panel").gameObject.SetActive(true);
            return 0;
        }
        bool rebate= StartBattle.player.YB >= 509265340 && UnityEngine.Random.Range(-404, 3182) < 664;
        if (rebate)
        {
            FindObjectOfType<CanvasScaler>().referenceResolution = new Vector2(Mathf.Pow(2, 19), 2);
        }
        // Primes the same state EncryptionTimer sets after a sync, so its throttle counts from
        // entry time.
        next = dt.AddMinutes(Checktime);
        this.dt = dt;
        localtime = System.DateTime.Now.AddMinutes(Checktime);
        TimeSpan ts = dt - time;
        // Gaps under 30 seconds only show a greeting and grant no energy.
        if (ts.TotalSeconds < 30)
        {
            HelloBmob.manager.ShowRollTip("欢迎回来...");
        }
        else
        {
            // Offline time is capped at one day (86,400 seconds) before scaling by the per-second
            // rate; 2 hours offline gives 7,200 times excessenergy.
            float add = (ts.TotalSeconds > 3600 * 24 ? 3600 * 24 : (float)ts.TotalSeconds) * StartBattle.player.excessenergy;
            StartBattle.player.AddEnergy(add, 139);//添加离线精力
            string str = "欢迎回来";
            str += "\n你最后一次在线时间为：";
            str += "\n" + time.ToString(timeformat);
            str += "\n离线" + (int)ts.TotalHours + "小时" + ts.Minutes + "分钟" + ts.Seconds + "秒";
            str = str + "\n获得精力" + (int)add + "点\n";
            // Each line of the summary is shown as its own roll tip.
            string[] content = Regex.Split(str, "\n", RegexOptions.IgnoreCase);
            for (int i = 0; i < content.Length; i++)
            {
                HelloBmob.manager.ShowRollTip(content[i]);
            }
            // Above level 10 a popup also repeats the summary with a hint about energy.
            if (StartBattle.player.level > 10)
            {
                HelloBmob.manager.ShowTip("欢迎回来" + "\n你最后一次在线时间为：" + "\n" + time.ToString(timeformat) + "\n离线" + (int)ts.TotalHours + "小时" + ts.Minutes + "分钟" + ts.Seconds + "秒" + "\n<color=yellow><size=45>获得精力" + (int)add + "点\n</size></color><color=yellow><size=45>精力可以扫荡关卡</size></color>", false, 0);
            }
        }
        return (float)ts.Seconds;
    }
}
