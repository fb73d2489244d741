/*
 * Covers the Fight tab through the Play helper: normal levels, copies, secret realms (the Fam
 * page), bosses, sweeping, bought food, the fight controls and gathering. Helpers open a page and
 * a map with Pick, or the gathering page with Gather, and tests then press the Fight/Tip buttons.
 * Results are read from the Player, from the StartBattle component on the Fight node (its monster
 * and logvalue), and from the logCopy and logcollection entries. Tests that check a monster
 * variant or a drop first call Random.InitState with a fixed seed, so the same rolls come out on
 * every run. Energy costs carry fractions (1200.12 for a copy, 1500.23 for a boss), so energy is
 * compared with a set number of decimals.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 21–28: normal levels, copies, secret realms, bosses, sweeping, food, fight controls, gathering.</summary>
public class FightTests
{
    /// <summary>
    /// Looks the component up again on each use, so it always returns the current fight's monster
    /// and log values.
    /// </summary>
    private static StartBattle Battle => Host.Root.Find("Fight").GetComponent<StartBattle>();

    /// <summary>
    /// Returns null when no log exists yet for that map id.
    /// </summary>
    private static LogCopy Log(string id) => Play.Player.logCopy.FirstOrDefault(l => l.id == id);

    /// <summary>A new character on the Fight tab.</summary>
    private static Player Fighter()
    {
        Play.NewCharacter();
        Play.Click("DownFunction/Fight");
        return Play.Player;
    }

    /// <summary>Opens the page with its bar button and picks the map.</summary>
    private static void Pick(string button, string page, int item)
    {
        Play.Click("UpFunction/FunctionBar_Fight/" + button);
        // Opens the map's Fight/Tip panel, which holds the Sure, Add and MoppingUp buttons that
        // tests press next.
        Play.Click("Fight/" + page + "/NormalLevelItem" + item);
    }

    /// <summary>At the last level before the bottleneck (no level-up resets the stats) and far too strong.</summary>
    private static void Strong()
    {
        Player p = Play.Player;
        p.level = 59;
        p.attack = 1e6f;
        p.hitRate = 1e6f;
        p.maxHp = 1e7f;
    }

    private static void Cleared(string id, int maptype, float clears, float tries)
    {
        // die true with addcount 3 counts as three clears, which sweeping requires; limitCount is
        // the number of tries allowed.
        Play.Player.logCopy.Add(new LogCopy { id = id, maptype = maptype, addcount = clears, die = true, limitCount = tries });
    }

    [Fact]
    public void NormalFightCostsEnergyPaysExpGoldAndDropsThenGoesOn()
    {
        Player p = Fighter();
        Pick("Button", "NormalLevel", 0);
        Assert.Equal("新手村Lv.1", Play.Text("Fight/Tip/Title"));
        UnityEngine.Random.InitState(6);
        Play.Click("Fight/Tip/Sure");
        Monster rabbit = Battle.monster;
        // A normal fight costs 60 energy, and one fight pays out the monster's exp and gold.
        Assert.Equal(p.maxenergy - 60, p.energy, 2);
        Assert.Equal(rabbit.exp, p.exp, 2);
        Assert.Equal(rabbit.gold, p.gold, 2);
        // Seed 6 makes this first fight drop one soul and one bread.
        Assert.Equal(1, Play.Count("魂魄"));
        Assert.Equal(1, Play.Count("面包"));
        Play.Wait(1.5f);
        Assert.StartsWith("即将挑战 野兔\n[1]你使出", Play.Text("Fight/BGClick/FightLog/Viewport/Content/Text"));
        Play.Wait(10);
        // The fight keeps going on its own, so after 10 more seconds there are at least two kills.
        Assert.True(p.killcount >= 2);
    }

    [Theory]
    [InlineData("Button", "NormalLevel", 0, 59, "精力不足")]
    [InlineData("Button (1)", "Copy", 1, 1200, "挑战需要1200点精力")]
    [InlineData("Button (3)", "BOSS", 0, 1500, "挑战需要1500点精力")]
    public void FightsNeedTheirEnergy(string button, string page, int item, float energy, string tip)
    {
        Player p = Fighter();
        Pick(button, page, item);
        p.energy = energy;
        Play.Click("Fight/Tip/Sure");
        Assert.Contains(tip, Play.RollTips + Play.Tip);
        Assert.Equal(energy, p.energy);
        Assert.Equal(0, p.killcount + p.killbosscount);
    }

    [Fact]
    public void NormalLevelPagesFollowThePlayersLevel()
    {
        Player p = Fighter();
        Play.Click("UpFunction/FunctionBar_Fight/Button");
        // At a new character's level the first page has no Down button, and item 11 is shown but
        // cannot be pressed.
        Assert.False(Play.Shown("Fight/NormalLevel/Down"));
        Assert.Equal("古墓外围", Play.Text("Fight/NormalLevel/NormalLevelItem10/Text"));
        Assert.False(Host.Root.Find("Fight/NormalLevel/NormalLevelItem11").GetComponent<Button>().interactable);
        p.level = 50;
        Play.Click("UpFunction/FunctionBar_Fight/Button");
        Play.Click("Fight/NormalLevel/Down");
        Play.Click("Fight/NormalLevel/Down");
        Assert.Equal("昆仑山道", Play.Text("Fight/NormalLevel/NormalLevelItem0/Text"));
        Assert.Equal("万兽林", Play.Text("Fight/NormalLevel/NormalLevelItem3/Text"));
        // The last page holds four maps, so item 4 is empty and Down is hidden.
        Assert.Null(Play.Text("Fight/NormalLevel/NormalLevelItem4/Text"));
        Assert.False(Play.Shown("Fight/NormalLevel/Down"));
        Play.Click("Fight/NormalLevel/Up");
        Assert.Equal("断魂崖", Play.Text("Fight/NormalLevel/NormalLevelItem0/Text"));
        Play.Click("Fight/NormalLevel/Down");
        Play.Click("DownFunction/Other");
        Play.Click("UpFunction/FunctionBar_Other/Set");
        // Turning on the Other/Set filter changes the pages: the page shown on reopening is empty,
        // and Up leads to a page that starts with 天池.
        Play.Toggle("Other/Set/Filter/Toggle", true);
        Play.Click("DownFunction/Fight");
        Play.Click("UpFunction/FunctionBar_Fight/Button");
        Assert.Null(Play.Text("Fight/NormalLevel/NormalLevelItem0/Text"));
        Play.Click("Fight/NormalLevel/Up");
        Assert.Equal("天池", Play.Text("Fight/NormalLevel/NormalLevelItem0/Text"));
    }

    [Fact]
    public void LevelUpGivesItsRewards()
    {
        Player p = Fighter();
        p.level = 14;
        // With this much exp, one win at level 14 reaches 15, and the level-15 reward is one
        // bread, one burger and one 炒面.
        p.exp = 1e6f;
        p.attack = 1e6f;
        p.hitRate = 1e6f;
        Pick("Button", "NormalLevel", 0);
        UnityEngine.Random.InitState(1);
        Play.Click("Fight/Tip/Sure");
        Assert.Equal(15, p.level);
        Assert.Contains("恭喜你升到15级！", Play.Tip);
        Assert.Equal(1, Play.Count("面包"));
        Assert.Equal(1, Play.Count("汉堡"));
        Assert.Equal(1, Play.Count("炒面"));
    }

    [Fact]
    public void EliteMonsterIsAnnouncedAndWorthMore()
    {
        Fighter();
        Pick("Button", "NormalLevel", 0);
        UnityEngine.Random.InitState(661);
        Play.Click("Fight/Tip/Sure");
        Assert.Equal("野兔【精英】", Battle.monster.nickName);
        Assert.Contains("即将挑战领主:野兔【精英】", Play.RollTips);
        // Seed 661 rolls an elite rabbit: base exp 10 × 1.5 × 1.5 × 1.5 × 7.5 = 253.125, and gold
        // 6 × 1.5 × 1.5 = 13.5. It is also announced in the roll tips.
        Assert.Equal(10 * 1.5f * 1.5f * 1.5f * 7.5f, Battle.monster.exp, 2);
        Assert.Equal(6 * 1.5f * 1.5f, Battle.monster.gold, 2);
    }

    [Fact]
    public void NormalStrengthMonsterGetsItsTagAndOnePointTwo()
    {
        Fighter();
        Pick("Button", "NormalLevel", 0);
        UnityEngine.Random.InitState(146);
        Play.Click("Fight/Tip/Sure");
        Assert.Equal("野兔[攻]", Battle.monster.nickName);
        // Seed 146 rolls the [攻] variant: attack from config monster 5001000 times 1.2, and exp 10
        // × 1.2 = 12.
        Assert.Equal(UIManager.manager.Loadconfig.GetMonster("5001000").attack * 1.2f, Battle.monster.attack, 2);
        Assert.Equal(10 * 1.2f, Battle.monster.exp, 2);
    }

    [Fact]
    public void ElementPenetrationLowersItsOwnElementsDefence()
    {
        Player p = Fighter();
        long[] damage = new long[2];
        // Both runs use the same map, wood attack and seed, and differ only in which element's
        // defence penetration is set; Return ends the fight before the next run.
        for (int i = 0; i < 2; i++)
        {
            Pick("Button", "NormalLevel", 6);
            p.woodAttack = 2;
            p.hitRate = 1e6f;
            p.RegoldDefence = i == 0 ? 30 : 0;
            p.RewoodDefence = i == 1 ? 30 : 0;
            UnityEngine.Random.InitState(7);
            Play.Click("Fight/Tip/Sure");
            damage[i] = (long)Battle.logvalue[0];
            Play.Click("Fight/BGClick/Return");
        }
        // Gold penetration gives a first hit of at most 1 against wood damage, while wood
        // penetration gives more than 20.
        Assert.True(damage[0] <= 1);
        Assert.True(damage[1] > 20);
    }

    [Fact]
    public void CopyClearCountsItsTryAfterAllWaves()
    {
        Player p = Fighter();
        Strong();
        Pick("Button (1)", "Copy", 1);
        Assert.Contains("消耗：1200点精力", Play.Text("Fight/Tip/Content"));
        Play.Click("Fight/Tip/Sure");
        // Copy 5030002 costs 1200.12 energy, and the check uses one decimal.
        Assert.Equal(p.maxenergy - 1200.12f, p.energy, 1);
        Play.Wait(1.5f);
        Assert.Contains("剩余4波", Play.Text("Fight/BGClick/FightLog/Viewport/Content/Text"));
        // The copy has more waves, and the clear tip only appears after all of them are beaten.
        Play.Wait(15);
        Assert.Equal("恭喜你通关了 黑风寨地牢", Play.Tip);
        LogCopy log = Log("5030002");
        Assert.True(log.die);
        Assert.Equal(1, log.addcount);
        Assert.Equal(1, log.alreadyCount);
        Play.Click("UpFunction/FunctionBar_Fight/Button (1)");
        // Three tries a day minus the one just used leaves 2.
        Assert.Equal("剩余次数:2", Play.Text("Fight/Copy/NormalLevelItem1/Text (1)"));
    }

    [Fact]
    public void CopyTriesRunOutAndAreBoughtWithYB()
    {
        Player p = Fighter();
        Pick("Button (1)", "Copy", 1);
        Play.Click("Fight/Tip/Add");
        // Buying is refused while tries are left, and the buy dialog stays hidden.
        Assert.Equal("次数还有很多呢(・-・*)", Play.Tip);
        Assert.False(Play.Shown("Fight/CopyDialog"));
        // alreadyCount 3 uses up the daily tries, so Sure is refused and no energy is spent.
        p.logCopy.Add(new LogCopy { id = "5030002", maptype = 2, alreadyCount = 3 });
        Play.Click("Fight/Tip/Sure");
        Assert.Equal("次数不足", Play.Tip);
        Assert.Equal(p.maxenergy, p.energy);
        Pick("Button (1)", "Copy", 1);
        Play.Click("Fight/Tip/Add");
        Assert.Equal("第1次购买需要花费1280元宝", Play.Text("Fight/CopyDialog/Image/Text"));
        Play.Click("Fight/CopyDialog/Sure");
        Assert.Equal(50000 - 1280, p.YB);
        Assert.Contains("消耗1280元宝，副本次数+1", Play.RollTips);
        // Each purchase costs 1.6 times the one before: 1280 then 1280 × 1.6 = 2048. With 2000 YB
        // the second buy is refused.
        Assert.Equal("第2次购买需要花费2048元宝", Play.Text("Fight/CopyDialog/Image/Text"));
        p.YB = 2000;
        Play.Click("Fight/CopyDialog/Sure");
        Assert.EndsWith("元宝不足", Play.RollTips);
        // The three daily tries plus one bought gives 4, so 4 − 3 used leaves 1.
        Assert.Equal(4, Log("5030002").limitCount);
        Play.Click("UpFunction/FunctionBar_Fight/Button (1)");
        Assert.Equal("剩余次数:1", Play.Text("Fight/Copy/NormalLevelItem1/Text (1)"));
    }

    [Fact]
    public void SecretRealmIsFreeOnceADay()
    {
        Player p = Fighter();
        Strong();
        p.energy = 10;
        Pick("Button (2)", "Fam", 0);
        Assert.Contains("消耗：0点精力", Play.Text("Fight/Tip/Content"));
        Play.Click("Fight/Tip/Sure");
        // The secret realm costs no energy, so 10 energy is enough.
        Assert.True(p.energy >= 10);
        Play.Wait(10);
        Assert.Equal("恭喜你通关了 桃花林秘境", Play.Tip);
        Assert.Equal(1, Log("5040001").alreadyCount);
        Pick("Button (2)", "Fam", 0);
        // It allows one clear a day, so the remaining count reaches 0 and the next try is refused.
        Assert.Equal("剩余次数:0", Play.Text("Fight/Fam/NormalLevelItem0/Text (1)"));
        Play.Click("Fight/Tip/Sure");
        Assert.Equal("次数不足", Play.Tip);
    }

    [Fact]
    public void BossFightCostsEnergyAndCoolsDownByNetworkTime()
    {
        Player p = Fighter();
        Strong();
        Pick("Button (3)", "BOSS", 0);
        Assert.Contains("消耗：1500点精力", Play.Text("Fight/Tip/Content"));
        Play.Click("Fight/Tip/Sure");
        Assert.Equal(p.maxenergy - 1500.23f, p.energy, 1);
        Assert.Equal(1, p.killbosscount);
        Assert.True(Play.Count("100元宝") >= 1);
        LogCopy log = Log("5050001");
        // birthtime and dietime are stored encrypted; after a kill they are five minutes apart.
        TimeSpan cooldown = Convert.ToDateTime(EncryptionCode.Decrypt(log.birthtime)) - Convert.ToDateTime(EncryptionCode.Decrypt(log.dietime));
        Assert.Equal(5, cooldown.TotalMinutes);
        Play.Click("UpFunction/FunctionBar_Fight/Button (3)");
        Button boss = Host.Root.Find("Fight/BOSS/NormalLevelItem0").GetComponent<Button>();
        Assert.False(boss.interactable);
        // While the cooldown runs, the boss button is disabled and shows a countdown.
        Assert.StartsWith("-00:0", Play.Text("Fight/BOSS/NormalLevelItem0/Text (1)"));
        // Moves birthtime to one minute before dietime; the button becomes usable again once the
        // page is refreshed.
        log.birthtime = EncryptionCode.Encrypt(Convert.ToDateTime(EncryptionCode.Decrypt(log.dietime)).AddMinutes(-1).ToString());
        Play.Click("UpFunction/FunctionBar_Fight/Button (3)");
        Assert.True(boss.interactable);
    }

    [Fact]
    public void SweepingAClearedCopyPaysWithoutFighting()
    {
        Player p = Fighter();
        Strong();
        Cleared("5030003", 2, 3, 3);
        Pick("Button (1)", "Copy", 2);
        Play.Click("Fight/Tip/MoppingUp");
        // The sweep count is filled in with the three tries that are left.
        Assert.Equal("3", Play.Text("Fight/ClearUp/InputField/Text"));
        Play.Click("Fight/ClearUp/Sure");
        Assert.StartsWith("扫荡结束。获得奖励:", Play.Tip);
        Assert.True(p.gold > 0);
        // Comparing with zero decimals lets 3 × 1200 match whatever fractional cost each try has.
        Assert.Equal(p.maxenergy - 3 * 1200, p.energy, 0);
        Assert.Equal(3, Log("5030003").alreadyCount);
        Assert.False(Play.Shown("Fight/BGClick"));
        Play.Click("Fight/Tip/MoppingUp");
        Assert.EndsWith("挑战次数不足", Play.RollTips);
        // Dropping the clears to 2 brings up the three-clear rule, even though the tries are also
        // used up.
        Log("5030003").addcount = 2;
        Play.Click("Fight/Tip/MoppingUp");
        Assert.EndsWith("需要通关三次才可以进行扫荡", Play.RollTips);
    }

    [Fact]
    public void SweepingANormalMapNeedsStrengthAndMoreThanTenFights()
    {
        Player p = Fighter();
        Pick("Button", "NormalLevel", 9);
        // Map 9 offers no sweep button, while map 10 does.
        Assert.False(Play.Shown("Fight/Tip/MoppingUp"));
        Pick("Button", "NormalLevel", 10);
        Play.Click("Fight/Tip/MoppingUp");
        Assert.EndsWith("你的战力不足以扫荡当前地图", Play.RollTips);
        Assert.False(Play.Shown("Fight/ClearUp"));
        Strong();
        Play.Click("Fight/Tip/MoppingUp");
        // The estimate shows 29 per fight, while 100 fights take 2976 energy, which is 29.76 each.
        Assert.Equal("预计每场战斗消耗29点精力", Play.Text("Fight/ClearUp/Text"));
        Play.Type("Fight/ClearUp/InputField", "10");
        Play.Click("Fight/ClearUp/Sure");
        // A count of 10 is refused, because it must be more than 10.
        Assert.EndsWith("只能输入数字且必须大于10或者副本次数和精力不足", Play.RollTips);
        Assert.Equal(0, p.gold);
        Play.Type("Fight/ClearUp/InputField", "100");
        Play.Click("Fight/ClearUp/Sure");
        Assert.Equal(100 * Battle.monster.gold, p.gold, 0);
        Assert.Equal(p.maxenergy - 2976, p.energy, 0);
        Play.Wait(0.5f);
        // The sweep's kills are counted after half a second, and no fight panel opens.
        Assert.Equal(100, p.killcount);
        Assert.False(Play.Shown("Fight/BGClick"));
    }

    [Fact]
    public void OneKeySweepsCopiesRealmsAndBosses()
    {
        Player p = Fighter();
        Strong();
        Cleared("5030001", 2, 3, 3);
        Cleared("5040001", 3, 3, 1);
        Cleared("5050001", 4, 3, 1);
        Play.Click("UpFunction/FunctionBar_Fight/Button (1)");
        Play.Click("Fight/Copy/OneKey");
        // One key spends all three copy tries (3 × 1200 energy) and then the single realm try.
        Assert.Equal(3, Log("5030001").alreadyCount);
        Assert.Equal(p.maxenergy - 3600, p.energy, 0);
        Assert.StartsWith("扫荡结束。获得奖励:", Play.Tip);
        Play.Click("UpFunction/FunctionBar_Fight/Button (2)");
        Play.Click("Fight/Fam/OneKey");
        Assert.Equal(1, Log("5040001").alreadyCount);
        float bosses = p.killbosscount;
        Play.Click("UpFunction/FunctionBar_Fight/Button (3)");
        Play.Click("Fight/BOSS/OneKey");
        // The boss log's clears go from 3 to 4 and one boss kill is added, with a further 1500.23
        // energy spent.
        Assert.Equal(4, Log("5050001").addcount);
        Assert.Equal(bosses + 1, p.killbosscount);
        Assert.Equal(p.maxenergy - 3600 - 1500.23f, p.energy, 0);
        Assert.EndsWith("扫荡完毕", Play.RollTips);
    }

    [Fact]
    public void BuyingFoodCostsYBAndDearerEachTime()
    {
        Player p = Fighter();
        Pick("Button", "NormalLevel", 0);
        Assert.Equal("购买食物", Play.Text("Fight/Tip/Add/Text"));
        Play.Click("Fight/Tip/Add");
        // The Add button on a normal map buys food; the price rises 1.6 times each buy, 800 then
        // 1280, from 50000 YB.
        Assert.StartsWith("第1次购买需要花费800元宝", Play.Text("Fight/CopyDialog/Image/Text"));
        Play.Click("Fight/CopyDialog/Sure");
        Assert.Equal(49200, p.YB);
        Assert.Equal(1, Play.Count("咖喱饭"));
        Assert.StartsWith("第2次购买需要花费1280元宝", Play.Text("Fight/CopyDialog/Image/Text"));
        p.YB = 1000;
        Play.Click("Fight/CopyDialog/Sure");
        Assert.EndsWith("元宝不足", Play.RollTips);
        // The refused buy leaves the food and YB as they were.
        Assert.Equal(1, Play.Count("咖喱饭"));
        Assert.Equal(1000, p.YB);
    }

    [Fact]
    public void HangUpFightsOnUntilReturn()
    {
        Player p = Fighter();
        Pick("Button", "NormalLevel", 0);
        UnityEngine.Random.InitState(1);
        Play.Click("Fight/Tip/Sure");
        Play.Click("Fight/BGClick/HangUp");
        // Hanging up switches to the Role tab and hides the fight panel while kills keep adding
        // up.
        Assert.True(Play.Shown("Role"));
        Assert.False(Play.Shown("Fight/BGClick"));
        Play.Wait(20);
        Assert.True(p.killcount >= 2);
        Play.Click("DownFunction/Fight");
        Play.Click("Fight/BGClick/Return");
        // Returning stops the loop and shows the big log; the kill count then stays fixed.
        Assert.True(Play.Shown("Fight/BigLog"));
        Assert.False(Play.Shown("Fight/BGClick"));
        float kills = p.killcount;
        Play.Wait(10);
        Assert.Equal(kills, p.killcount);
    }

    [Fact]
    public void SpeedAndDropQueryInTheFight()
    {
        Fighter();
        Pick("Button", "NormalLevel", 0);
        Play.Click("Fight/Tip/Sure");
        // Fights start at 1.5× speed; option 1 is 1×.
        Assert.Equal("1.5倍速", Play.Text("Fight/BGClick/CutSpeed/Label"));
        Play.Choose("Fight/BGClick/CutSpeed", 1);
        Assert.EndsWith("战斗速度调整为1倍速", Play.RollTips);
        Assert.Equal("1倍速", Play.Text("Fight/BGClick/CutSpeed/Label"));
        Play.Click("Fight/BGClick/Query");
        Assert.StartsWith("野兔:\n掉落：食物", Play.Text("DragPanel2/QueryDrop/Text"));
    }

    [Fact]
    public void HangUp2PressedTwiceQuits()
    {
        Fighter();
        Pick("Button", "NormalLevel", 0);
        Play.Click("Fight/Tip/Sure");
        Play.Click("Fight/BGClick/HangUp2");
        Assert.False(Host.QuitRequested);
        Assert.Contains("再次点击", Play.Tip);
        Play.Click("Fight/BGClick/HangUp2");
        // Quitting needs a second press, as with the drag panel's exit.
        Assert.True(Host.QuitRequested);
    }

    /// <summary>Starts gathering at the item for the hours, as the player does.</summary>
    private static void Gather(int item, string hours)
    {
        Play.Click("UpFunction/FunctionBar_Fight/Button (4)");
        Play.Wait(0.1f);
        Play.Click("Fight/Collection/CopyItem" + item);
        Play.Type("Fight/ClearUp/InputField", hours);
        Play.Click("Fight/ClearUp/Sure");
    }

    /// <summary>Moves the running gathering back by the hours, as if they had passed.</summary>
    private static void Passed(double hours)
    {
        LogCopy log = Play.Player.logcollection[0];
        // Both times are shifted by the same amount, so the length of the job stays the same and
        // only its end moves into the past; it needs an entry in logcollection.
        log.dietime = Convert.ToDateTime(log.dietime).AddHours(-hours).ToString();
        log.birthtime = Convert.ToDateTime(log.birthtime).AddHours(-hours).ToString();
    }

    [Fact]
    public void GatheringPaysOutAfterItsTime()
    {
        Fighter();
        Gather(0, "2");
        Assert.EndsWith("开始工作！", Play.RollTips);
        Assert.False(Play.Shown("Fight/Collection"));
        Play.Click("UpFunction/FunctionBar_Fight/Button (4)");
        Assert.StartsWith("云罗山脉(Loding...)", Play.Text("Fight/Collection/CopyItem0/Text"));
        Assert.True(Play.Shown("Fight/Collection/CopyItem0/Cancel"));
        Passed(3);
        // Switching to another page and back refreshes the item, which then shows the claim
        // button.
        Play.Click("UpFunction/FunctionBar_Fight/Button");
        Play.Click("UpFunction/FunctionBar_Fight/Button (4)");
        Assert.True(Play.Shown("Fight/Collection/CopyItem0/Button"));
        Play.Click("DragUI");
        Play.Click("DragPanel/SaveGame");
        // Saving and starting again from the data folder shows that a finished job is kept across
        // a restart.
        Play.Start(Host.DataFolder);
        Play.Click("DownFunction/Fight");
        Play.Click("UpFunction/FunctionBar_Fight/Button (4)");
        Play.Click("Fight/Collection/CopyItem0/Button");
        // Two hours give 1440 items, or 720 per hour, and claiming removes the entry.
        Assert.EndsWith("本次挖矿2.00小时，获得物品1440件", Play.RollTips);
        Assert.True(Play.Count("碎石头") > 1000);
        Assert.Empty(Play.Player.logcollection);
    }

    [Theory]
    [InlineData("0.4")]
    [InlineData("24.5")]
    public void GatheringHoursOutOfRangeAreRefused(string hours)
    {
        Player p = Fighter();
        Gather(1, hours);
        Assert.Equal("只能输入数字且必须大于等于0.5小于等于24", Play.Tip);
        Assert.Empty(p.logcollection);
    }

    [Fact]
    public void OneGatheringAtATimeAndCancelEarlyGivesNothing()
    {
        Player p = Fighter();
        Gather(1, "24");
        Gather(2, "1");
        // A second job is refused while one is running.
        Assert.EndsWith("你以为你会影分身嘛！", Play.RollTips);
        Assert.Single(p.logcollection);
        Play.Click("UpFunction/FunctionBar_Fight/Button (4)");
        Play.Click("Fight/Collection/CopyItem1/Cancel");
        // Cancelling before the end pays nothing and removes the job, and the item shows its plain
        // name again.
        Assert.EndsWith("什么都没有挖到", Play.RollTips);
        Assert.Equal("玄灵峡谷", Play.Text("Fight/Collection/CopyItem1/Text"));
        Assert.Empty(p.logcollection);
    }

    [Fact]
    public void GatheringTurnsNineTurquoiseIntoVoidStone()
    {
        Player p = Fighter();
        Play.Give("绿松石", 9);
        // Sets up the hidden weapon at 10 before gathering, which the conversion asserted below
        // needs.
        p.BaseHiddenWeapon(10);
        Gather(2, "0.5");
        Passed(1);
        Play.Click("UpFunction/FunctionBar_Fight/Button (4)");
        UnityEngine.Random.InitState(7);
        Play.Click("Fight/Collection/CopyItem2/Button");
        // Seed 7 makes the claim turn all nine 绿松石 into one 空冥石.
        Assert.Contains("成功将9个绿松石升级为1个空冥石", Play.RollTips);
        Assert.Equal(0, Play.Count("绿松石"));
        Assert.Equal(1, Play.Count("空冥石"));
    }
}
