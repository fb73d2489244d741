/*
 * Drives the game through the Play helper to check cloud save and read, the floating drag panel,
 * daily sign-in, beta rewards from the cloud notice and the Compress text writer. Cloud state
 * lives in HelloBmob.mbu: its player field holds the saved character, and readCloud is a JSON
 * string of save and read counters that Counts parses. Cloud rows such as the notice must be
 * seeded into a data folder before the character is created, because the beta reward test finds
 * its items in the bag straight after creation. Sign-in results are read back from the bag, the
 * player's log and the roll tips.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 7 and 40–43: cloud save and read, the floating button, sign-in, beta rewards, the rank text tool.</summary>
public class CloudAndDailyTests
{
    /// <summary>
    /// Twenty-one characters taken from index 3 of the encrypted device identifier; beta reward
    /// lists pair a count with this code, so only entries carrying it reach this device.
    /// </summary>
    private static string Code => EncryptionCode.Encrypt(SystemInfo.deviceUniqueIdentifier).Substring(3, 21);

    /// <summary>A new character in a data folder whose cloud already holds the given notice row.</summary>
    private static void NewCharacterWithNotice(string version = "1.1.16", string readCloud = "0", string reward = "")
    {
        string folder = Play.NewFolder();
        // The notice JSON is built by plain concatenation with no escaping, so the arguments must
        // not contain quotes or backslashes.
        Play.CloudRow("Notice", "notice", "{\"objectId\":\"notice\",\"version\":\"" + version + "\",\"readCloud\":\"" + readCloud + "\",\"reward\":\"" + reward + "\"}", folder);
        Play.NewCharacter(folder: folder);
    }

    /// <summary>
    /// The first press only raises a "click again" tip and does nothing else; Tip/Return closes
    /// that tip, and the second press carries out the action.
    /// </summary>
    private static void PressTwice(string button)
    {
        Play.Click(button);
        Play.Click("Tip/Return");
        Play.Click(button);
    }

    /// <summary>
    /// Parses the counter JSON on each read, so a test that overwrites readCloud sees its own
    /// values; the fields used are maxSave, currentSave, maxDownLoad and currentDownLoad.
    /// </summary>
    private static CloudCount Counts => JsonUtility.FromJson<CloudCount>(HelloBmob.mbu.readCloud);

    // Job 7
    [Fact]
    public void CloudSaveThenReadBringBackTheCharacterAfterClearAccount()
    {
        Play.NewCharacter("云端侠");
        // Saving needs these two entries in the reward list: the next test makes the same two
        // presses without them and nothing is stored.
        Play.Player.reward.AddRange(new[] { "GIFT1", "GIFT2" });
        Play.Player.level = 20;
        Play.Give("面包", 3);
        Play.Click("Top/SettingPanel");
        PressTwice("TopPanel/SettingPanel/Cloud");
        // The counter starts with 200 saves, so one save leaves 199.
        Assert.Equal("存档成功\n剩余存档次数:199", Play.Tip);

        Play.Click("TopPanel/SettingPanel/ClearAll");
        // Clearing needs the confirmation phrase typed exactly; after the three-second wait the
        // start screen asks for a new nickname, and level 1 shows the old character is gone.
        Play.Type("TopPanel/BGClick/InputField", "我要清号");
        Play.Click("TopPanel/BGClick/Sure");
        Play.Wait(3);
        Play.Type("StartGame/SureNickname/InputFieldName", "新号");
        Play.Click("StartGame/Enter");
        Play.Wait(0.5f);
        Assert.Equal(1, Play.Player.level);

        Play.Click("Top/SettingPanel");
        // Reading replaces the live character with the stored one, so nickname, level and bag all
        // return.
        PressTwice("TopPanel/SettingPanel/ReadCloud");
        Play.Wait(1);
        Assert.Equal("云端侠", Play.Player.nickName);
        Assert.Equal(20, Play.Player.level);
        Assert.Equal(3, Play.Count("面包"));

        Play.Click("Top/SettingPanel");
        // Only one read is allowed; the second is refused and the restored character stays as it
        // is.
        PressTwice("TopPanel/SettingPanel/ReadCloud");
        Assert.Equal("读档次数已经用完", Play.Tip);
        Assert.Equal("云端侠", Play.Player.nickName);
    }

    [Fact]
    public void CloudSaveNeedsTwoPressesTwoRewardsAndSavesLeft()
    {
        Play.NewCharacter();
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/Cloud");
        Assert.Contains("再次点击", Play.Tip);
        Assert.Null(HelloBmob.mbu.player);

        Play.Click("Tip/Return");
        // Without the two reward entries the second press stores nothing and the save counter
        // stays at 0.
        Play.Click("TopPanel/SettingPanel/Cloud");
        Assert.Null(HelloBmob.mbu.player);
        Assert.Equal(0, Counts.currentSave);

        Play.Player.reward.AddRange(new[] { "GIFT1", "GIFT2" });
        // Marks every save as used (currentSave equal to maxSave), so even with the rewards in
        // place the save is refused.
        HelloBmob.mbu.readCloud = JsonUtility.ToJson(new CloudCount { maxSave = 200, currentSave = 200, maxDownLoad = 1 });
        PressTwice("TopPanel/SettingPanel/Cloud");
        Assert.Equal("存档次数已经用完", Play.Tip);
        Assert.Null(HelloBmob.mbu.player);
    }

    [Fact]
    public void CloudReadWarnsFirstThenFindsNoSave()
    {
        Play.NewCharacter();
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/ReadCloud");
        Assert.Contains("读档功能，每人只有一次机会", Play.Tip);
        Assert.True(Play.Shown("Occlusion"));
        // The occlusion cover stays up for about five seconds after the warning; 5.1 s of game
        // time gets past it.
        Play.Wait(5.1f);
        Assert.False(Play.Shown("Occlusion"));

        Play.Click("TopPanel/SettingPanel/ReadCloud");
        // With no player stored the read stops here, and the read counter is not spent.
        Assert.Equal("云端还没有存档", Play.Tip);
        Assert.Equal(0, Counts.currentDownLoad);
    }

    // Job 40
    [Fact]
    public void QuickEatSpendsFoodForEnergyAfterTheTipsReturn()
    {
        Play.NewCharacter();
        Play.Give("面包", 5);
        Play.Give("汉堡", 10);
        // A gap of 20000 energy: the plan uses five burgers and one bread for 19800 and leaves
        // about 200 short, which the range check after the confirm allows for.
        Play.Player.energy = Play.Player.maxenergy - 20000;
        Play.Click("DragUI");
        Assert.True(Play.Shown("DragPanel"));
        Play.Click("DragPanel/QuickEat");
        Assert.Contains("汉堡</color>*5", Play.Tip);
        Assert.Contains("面包</color>*1", Play.Tip);
        Assert.EndsWith("可恢复19800点精力", Play.Tip);
        // The first press only shows the plan; nothing is eaten until Tip/Return confirms it.
        Assert.Equal(10, Play.Count("汉堡"));

        Play.Click("Tip/Return");
        Assert.Equal("自动恢复精力完成", Play.Tip);
        Assert.Equal(5, Play.Count("汉堡"));
        Assert.Equal(4, Play.Count("面包"));
        Assert.InRange(Play.Player.maxenergy - Play.Player.energy, 199, 201);

        Play.Give("饺子", 2);
        // With a 60000 gap the plan takes one 饺子 and two more burgers.
        Play.Player.energy = Play.Player.maxenergy - 60000;
        Play.Click("DragPanel/QuickEat");
        Play.Click("Tip/Return");
        Assert.Equal(1, Play.Count("饺子"));
        Assert.Equal(3, Play.Count("汉堡"));
    }

    [Fact]
    public void QuickEatSkipsLockedFoodAndWaitsWhenNearlyFull()
    {
        Play.NewCharacter();
        Play.Give("面包", 5);
        Play.Give("炒面", 5);
        UIManager.manager.GetBagItem("炒面").lockItem = true;
        Play.Player.energy = Play.Player.maxenergy - 1000;
        Play.Click("DragUI");
        Play.Click("DragPanel/QuickEat");
        // With only 1000 missing there is no plan tip, just a roll tip asking the player to wait.
        Assert.Null(Play.Tip);
        Assert.EndsWith("精力马上就回复满了再等等吧", Play.RollTips);

        Play.Player.energy = Play.Player.maxenergy - 8000;
        Play.Click("DragPanel/QuickEat");
        Play.Click("Tip/Return");
        // The locked 炒面 are left alone, so the 8000 gap is filled from bread alone and four loaves
        // are eaten.
        Assert.Equal(5, Play.Count("炒面"));
        Assert.Equal(1, Play.Count("面包"));
    }

    [Fact]
    public void QuickEatWithFoodsOfEqualEnergyEatsTheCheaperOne()
    {
        Play.NewCharacter();
        // Checks the new character's excessenergy first, since the food choice asserted below is
        // expected to rely on it.
        Assert.Equal(1, Play.Player.excessenergy);
        Play.Give("蛋炒饭", 2);
        Play.Give("煎饼", 2);
        Play.Player.energy = Play.Player.maxenergy - 30000;
        Play.Click("DragUI");
        Play.Click("DragPanel/QuickEat");
        // Both foods restore the same energy, and only the 煎饼 are eaten.
        Assert.Contains("煎饼</color>*2", Play.Tip);
        Play.Click("Tip/Return");
        Assert.Equal(0, Play.Count("煎饼"));
        Assert.Equal(2, Play.Count("蛋炒饭"));
    }

    [Fact]
    public void ChangeStoneTurnsAGemsElementForAChangeCharm()
    {
        Play.NewCharacter();
        Play.Give("二级水攻石", 2);
        Play.Give("一级生命宝石", 1);
        Play.Give("属性转换符", 1);
        Play.Click("DragUI");
        Play.Click("DragPanel/ChangeStone");
        Assert.Equal("二级水攻石", Play.Text("DragPanel2/ShopMan/2/Text"));
        // Slot 2 lists the water gem, and the list has no third entry.
        Assert.False(Play.Shown("DragPanel2/ShopMan/3"));
        Play.Click("DragPanel2/ShopMan/2");
        // Converting one gem to the metal element uses up the single change charm and leaves the
        // other water gem in place.
        Play.Click("DragPanel2/ChangeStone/1");
        Assert.Equal(1, Play.Count("二级水攻石"));
        Assert.Equal(1, Play.Count("二级金攻石"));
        Assert.Equal(0, Play.Count("属性转换符"));

        Play.Click("DragPanel2/ChangeStone/4");
        // With no charm left the conversion is refused and both gem counts stay the same.
        Assert.EndsWith("需要消耗属性转换符一张", Play.RollTips);
        Assert.Equal(1, Play.Count("二级水攻石"));
        Assert.Equal(0, Play.Count("二级火攻石"));
    }

    [Fact]
    public void DragPanelClearsTheLogAndExitsOnTheSecondPress()
    {
        Play.NewCharacter();
        Play.Click("DragUI");
        // Opening the panel writes to the roll log, so ClearLog has something to empty.
        Assert.NotEmpty(Play.RollTips);
        Play.Click("DragPanel/ClearLog");
        Assert.Empty(Play.RollTips);
        Play.Player.level = 4;
        Play.Click("DragPanel/ExitGame");
        Assert.Contains("再次点击", Play.Tip);
        Assert.False(Host.QuitRequested);
        Play.Click("DragPanel/ExitGame");
        Assert.True(Host.QuitRequested);
        // Quitting saves first, so the level set just before shows up in the saved data.
        Assert.Equal(4, Play.Saved().level);
    }

    // Job 41
    [Fact]
    public void SignGivesItsRewardsOnceADay()
    {
        Play.NewCharacter();
        Play.Player.level = 35;
        // Sets cdk false and maxbuyfood to 3 so the asserts below can see sign-in set one and
        // reset the other.
        Play.Player.cdk = false;
        Play.Player.log.maxbuyfood = 3;
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/Sign");
        Assert.Equal(1, Play.Count("200元宝"));
        Assert.Equal(1, Play.Count("青椒肉丝"));
        Assert.Equal(2, Play.Count("500元宝"));
        // A new character already has one entry in signlist, so one sign-in brings it to two.
        Assert.Equal(2, Play.Player.log.signlist.Count);
        Assert.True(Play.Player.cdk);
        Assert.Equal(0, Play.Player.log.maxbuyfood);
        Assert.Contains("新的一天也要元气满满喔！", Play.RollTips);

        Play.Click("TopPanel/SettingPanel/Sign");
        // A second sign-in on the same day is refused and neither rewards nor entries are added.
        Assert.EndsWith("你已经签到过了", Play.RollTips);
        Assert.Equal(1, Play.Count("200元宝"));
        Assert.Equal(2, Play.Player.log.signlist.Count);
    }

    [Theory]
    [InlineData(4, "300元宝", 4, 15, 0)]
    [InlineData(29, "3000元宝", 16, 90, 30)]
    public void SignRewardsFollowTheDayCount(int signed, string ticket, int gems, int pages, int bonus)
    {
        Play.NewCharacter();
        Play.Player.level = 35;
        while (Play.Player.log.signlist.Count < signed) Play.Player.log.signlist.Add(EncryptionCode.Encrypt(new DateTime(2020, 1, 1).AddDays(Play.Player.log.signlist.Count).ToString("yyyy-MM-dd")));
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/Sign");
        // After 4 earlier entries the day's ticket is 300元宝 with four 500元宝 and 15 pages; after 29
        // it is 3000元宝, 16, 90 and a bonus of 30 1000元宝.
        Assert.Equal(1, Play.Count(ticket));
        Assert.Equal(gems, Play.Count("500元宝"));
        Assert.Equal(pages, Play.Count("天罚残页"));
        Assert.Equal(bonus, Play.Count("1000元宝"));
    }

    [Fact]
    public void SignAddsVipMonthCardsBonusAndRankingReward()
    {
        // readCloud "1" in the notice row is a precondition for the ranking reward asserted at the
        // end.
        NewCharacterWithNotice(readCloud: "1");
        Play.Player.level = 35;
        Play.Player.vip = 4;
        Play.Player.cardlv = true;
        Play.Player.log.vipstartdate30 = "2026-01-01";
        Play.Player.log.vipenddate30 = "2099-01-01";
        Play.Player.cardLV = true;
        // The diamond card starts and ends on the same day, so sign-in treats it as expired,
        // clears cardLV and says so.
        Play.Player.log.vipstartdate60 = Play.Player.log.vipenddate60 = "2026-01-01";
        string rank = Play.Player.id + "-rank1";
        // A ranking reward row whose object id is built from this player's id; item 6001111 with
        // count 7 arrives as seven 天罚残页, and the object id is recorded in player.reward.
        Play.CloudRow("Reward", rank, "{\"objectid\":\"" + rank + "\",\"itemid\":\"6001111\",\"rewardcount\":\"7\",\"rewardid\":\"1\",\"endtime\":\"2099-01-01\"}");
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/Sign");
        Assert.Equal(3, Play.Count("200元宝"));
        Assert.Equal(6, Play.Count("六级原石"));
        Assert.Equal(12, Play.Count("青龙宝珠"));
        // Part of the rewards arrives later, so 2.1 s of game time passes before they are counted.
        Play.Wait(2.1f);
        Assert.Equal(9, Play.Count("10000元宝"));
        Assert.Equal(12 + 15, Play.Count("龙鳞"));
        // Signing in with an active month card moves its start date forward by one day.
        Assert.Equal("2026-01-02", Play.Player.log.vipstartdate30);
        Assert.False(Play.Player.cardLV);
        Assert.Contains("钻石月卡已经到期", Play.RollTips);
        Assert.Equal(7, Play.Count("天罚残页"));
        Assert.Contains(rank, Play.Player.reward);
    }

    [Fact]
    public void SignIsRefusedBelowLevel35WithAFullBagOrWithoutNetworkTime()
    {
        Play.NewCharacter();
        Play.Player.level = 34;
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/Sign");
        Assert.EndsWith("35级才可以签到", Play.RollTips);

        Play.Player.level = 35;
        // Leaves four free bag slots when five are needed.
        Play.Player.log.maxItemBagCount = UIManager.manager.knapsack.itemList.Count + 4;
        Play.Click("TopPanel/SettingPanel/Sign");
        Assert.EndsWith("背包空间不足\n至少需要5个格子才能领取", Play.RollTips);

        Play.Player.log.maxItemBagCount = 50;
        string url = Environment.GetEnvironmentVariable("GAME_TIME_URL");
        // Points the network time lookup at an unreachable local address; the finally block
        // restores the old value even if the click throws, so later tests still get network time.
        Environment.SetEnvironmentVariable("GAME_TIME_URL", "http://127.0.0.1:1/");
        try
        {
            Play.Click("TopPanel/SettingPanel/Sign");
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_TIME_URL", url);
        }
        Assert.Contains("时间异常", Play.Tip);
        Assert.EndsWith("错误代码:7", Play.Tip);
        // The refusal adds no sign entry and pays no reward.
        Assert.Single(Play.Player.log.signlist);
        Assert.Equal(0, Play.Count("200元宝"));
    }

    [Fact]
    public void ANewerVersionAsksForAnUpdateInsteadOfSigning()
    {
        NewCharacterWithNotice(version: "9.9.9");
        Play.Player.level = 35;
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/Sign");
        // A notice version newer than the game blocks sign-in and asks for an update.
        Assert.Equal("发现新版本9.9.9\n请更新游戏后再来", Play.Tip);
        Assert.Single(Play.Player.log.signlist);
        Assert.Equal(0, Play.Count("200元宝"));
    }

    // Job 42
    [Fact]
    public void ABetaRewardInTheNoticeReachesTheBag()
    {
        // An entry is "count,code#"; 149 beside this device's code gives the fourth tier: 230
        // scales, 230 void stones and 160 玄武宝珠.
        NewCharacterWithNotice(reward: "149," + Code + "#");
        Assert.Equal(230, Play.Count("龙鳞"));
        Assert.Equal(230, Play.Count("空冥石"));
        Assert.Equal(160, Play.Count("玄武宝珠"));
        Assert.Contains("得到内测第四档奖励", Play.RollTips);
    }

    [Theory]
    [InlineData("150,someoneelse1234567890#", 0, 0)]
    [InlineData("150,someoneelse1234567890#60,{0}#", 100, 0)]
    [InlineData("148,{0}", 230, 60)]
    public void BetaRewardsGoByTheCountBesideThisDevicesCode(string list, int scales, int pearls)
    {
        NewCharacterWithNotice(reward: string.Format(list, Code));
        Assert.Equal(scales, Play.Count("龙鳞"));
        Assert.Equal(pearls, Play.Count("青龙宝珠"));
    }

    // Job 43
    [Fact]
    public void RankTextRoundTripsThroughTheWrittenFiles()
    {
        string before = Directory.GetCurrentDirectory();
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"))).FullName;
        // Crea and Write run with a fresh temporary folder as the current directory, and the
        // finally block puts the old one back.
        Directory.SetCurrentDirectory(folder);
        try
        {
            Compress.Crea();
            Compress.Write(7, "a\nb");
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
        }
        string text = Resources.Load<TextAsset>("爱的就是你").text;
        // Path.Combine returns its second argument when that is rooted, so on Windows this reads
        // the fixed Documents path; where that path is not rooted it becomes a file name inside
        // the temp folder.
        string Read(string name) => File.ReadAllText(Path.Combine(folder, @"C:\Users\Administrator\Documents\" + name));
        // AAA1 and AAA3 both hold the resource text followed by one line break.
        Assert.Equal(text + Environment.NewLine, Read("AAA1.txt"));
        Assert.Equal(text + Environment.NewLine, Read("AAA3.txt"));
        Assert.DoesNotContain("nickname", Read("AAA2.txt"));
        Assert.Contains("\"a\":\"逍遥少侠\",\"b\":\"h\"", Read("AAA2.txt"));
        // Carriage returns are removed so the check passes with either line-ending style.
        Assert.Equal("a\nb\n", Read(@"NewFILE\AAA7.txt").Replace("\r", string.Empty));
    }
}
