/*
 * End-to-end tests of the Role page and the features reached from it. Each test builds a fresh
 * character through Play.NewCharacter or Member, edits Play.Player directly to set up the case,
 * then drives the UI by paths and checks shown texts, tips, the Player object and the copy saved
 * in PlayerPrefs. Cloud data is faked by writing JSON rows with Play.CloudRow before the screen
 * that reads them is opened. Tests share static state such as Play.Player and process environment
 * variables, and run one at a time because of the assembly-wide CollectionBehavior setting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 12–20: ranking, worn equipment, hearts, skills, blessing, questions, CDK, copy id and sect.</summary>
public class RoleTests
{
    /// <summary>
    /// Assumes the Role state page is already open, as after clicking Top/DetailInfo, since the CDK
    /// button lives there. Play.Click asserts each click succeeds.
    /// </summary>
    private static void Redeem(string code)
    {
        Play.Click("Role/State/BGClick/CDK");
        Play.Type("TopPanel/BGClick/InputField", code);
        Play.Click("TopPanel/BGClick/Sure");
    }

    /// <summary>
    /// Host.Root.Find returns null for a missing path, so a wrong path fails with a
    /// NullReferenceException, not a false result.
    /// </summary>
    private static bool Interactable(string path) => Host.Root.Find(path).GetComponent<Button>().interactable;

    /// <summary>The skill at the index of the skill list: four for each heart.</summary>
    private static (Heart heart, Skill skill) ListSkill(int index)
    {
        // The skill list holds nine hearts of four skills each, so valid indexes are 0 to 35. For
        // example, 24 gives heart7 (24 / 4 = 6) and its skill1 (24 % 4 = 0), and 4 gives
        // heart2.skill1. Larger indexes throw IndexOutOfRangeException.
        Player p = Play.Player;
        Heart heart = new[] { p.heart1, p.heart2, p.heart3, p.heart4, p.heart5, p.heart6, p.heart7, p.heart8, p.heart9 }[index / 4];
        return (heart, new[] { heart.skill1, heart.skill2, heart.skill3, heart.skill4 }[index % 4]);
    }

    /// <summary>A character of 星宿 at the level, with its first heart, on the Role page.</summary>
    private static void Member(int level = 20)
    {
        // Only heart1 is marked as learned. Tests that need another heart or skill set its use
        // flag themselves after this returns.
        Play.NewCharacter();
        Play.Player.level = level;
        Play.Player.art = Art.XingXiu;
        Play.Player.InitArt();
        Play.Player.heart1.use = true;
    }

    [Fact]
    public void RankingListsTwoCharactersInLevelOrderAndPages()
    {
        // Level 12 lets the ranking open, because level 9 is refused in
        // RankingIsRefusedBelowLevelTen.
        Member(12);
        Play.Player.reward.AddRange(new[] { "A", "B" });
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/Cloud");
        // The cloud save is what puts this character's own row into the RankPlayer table beside
        // the row written below. The success tip is checked before the other row is added.
        Play.Click("TopPanel/SettingPanel/Cloud");
        Assert.Contains("存档成功", Play.Tip);
        Play.CloudRow("RankPlayer", "other1", "{\"id\":\"other1\",\"nickname\":\"大侠\",\"artstr\":\"少林\",\"level\":30,\"ce\":5,\"iconpath\":100}");
        Play.Click("Top/RankingPanel");
        Play.Wait(0.1f);
        // The default list orders by level, so other1 at level 30 comes before this character at
        // 12, and no third item is shown.
        Assert.Equal("大侠", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem1/Name"));
        Assert.Equal("30", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem1/Grade"));
        Assert.Equal("小明", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem2/Name"));
        Assert.Equal("星宿", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem2/Art"));
        Assert.Equal("12", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem2/Grade"));
        Assert.False(Play.Shown("TopPanel/RankingPanel/Ranklist/RankItem3"));
        // Clicking a row copies that player's id to the system clipboard and reports it in a roll
        // tip.
        Play.Click("TopPanel/RankingPanel/Ranklist/RankItem2");
        Assert.Equal(Play.Player.id, GUIUtility.systemCopyBuffer);
        Assert.Contains("已复制ID:" + Play.Player.id, Play.RollTips);
        // With only two rows there is no second page, so after Down the first item is hidden.
        // First returns to page one.
        Play.Click("TopPanel/RankingPanel/Down");
        Assert.False(Play.Shown("TopPanel/RankingPanel/Ranklist/RankItem1"));
        Play.Click("TopPanel/RankingPanel/First");
        Assert.Equal("大侠", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem1/Name"));
        Play.Click("TopPanel/RankingPanel/Down");
        Play.Click("TopPanel/RankingPanel/Down");
        // Reopening the panel after paging past the end shows the first page again, so the page
        // position does not carry over.
        Play.Click("Top/RankingPanel");
        Play.Wait(0.1f);
        Assert.Equal("大侠", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem1/Name"));
    }

    [Fact]
    public void RankingIsRefusedBelowLevelTen()
    {
        // Level 9 is refused with a tip, and the panel stays hidden.
        Member(9);
        Play.Click("Top/RankingPanel");
        Assert.Equal("35级开放排行榜", Play.Tip);
        Assert.False(Play.Shown("TopPanel/RankingPanel"));
    }

    [Theory]
    [InlineData("Rank2", "ce")]
    [InlineData("Rank3", "answerScore")]
    [InlineData("Rank4", "pvpScore")]
    [InlineData("Rank5", "endlessScore")]
    public void EachRankingOrdersByItsScore(string rank, string score)
    {
        Member(12);
        // The two rows are built so that level order and score order disagree. high has level 90
        // but score 1, and low has level 11 but score 7. The level list puts high first, and the
        // score tab must put low first and show its score, 7, in the Grade column.
        Play.CloudRow("RankPlayer", "high", "{\"id\":\"high\",\"nickname\":\"高手\",\"level\":90,\"" + score + "\":1}");
        Play.CloudRow("RankPlayer", "low", "{\"id\":\"low\",\"nickname\":\"新人\",\"level\":11,\"" + score + "\":7}");
        Play.Click("Top/RankingPanel");
        Play.Wait(0.1f);
        Assert.Equal("高手", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem1/Name"));
        Play.Click("TopPanel/RankingPanel/" + rank);
        Assert.Equal("新人", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem1/Name"));
        Assert.Equal("7", Play.Text("TopPanel/RankingPanel/Ranklist/RankItem1/Grade"));
    }

    [Fact]
    public void WornPieceShowsAndEmptySlotTips()
    {
        Play.NewCharacter();
        // A new character has nothing in slot 0 but does have a piece in slot 10. Clicking the
        // empty slot gives a tip instead of opening ShowObject.
        Assert.Equal("空", Play.Text("Role/State/EquipmentItem0/Name"));
        Play.Click("Role/State/EquipmentItem0");
        Assert.Equal("当前部位还没有装备", Play.Tip);
        Assert.False(Play.Shown("ShowObject"));
        Play.Click("Role/State/EquipmentItem10");
        Assert.True(Play.Shown("ShowObject"));
        Assert.Contains(Play.Player.equipmentlist[10].nickName, Play.Text("ShowObject/Name"));
        Assert.Contains("类型:法宝", Play.Text("ShowObject/Info"));
    }

    [Fact]
    public void HeartUpgradeTakesLevelUpCostAndRaisesLevel()
    {
        Member();
        Play.Player.exp = 100;
        Play.Player.gold = 100;
        // Button (1) of the Role function bar opens the hearts tab. Heart 2 is not learned in
        // Member, so its item refuses the click. Host.Click is called directly because Play.Click
        // would assert that the click succeeds.
        Play.Click("UpFunction/FunctionBar_Role/Button (1)");
        Assert.Equal("refused: Role/TheHeart/HeartItem (1) is not interactable", Host.Click("Role/TheHeart/HeartItem (1)"));
        Play.Click("Role/TheHeart/HeartItem (0)");
        // The expected cost is read from the levelup entry "2" of the loaded config, not written
        // as a number, so the test follows config changes. The costs are the book789 and
        // book789gold columns.
        LevelUp cost = UIManager.manager.Loadconfig.levelup["2"];
        Assert.Contains("需要经验:" + cost.book789, Play.Text("Role/ShowHeart/Information"));
        Play.Click("Role/ShowHeart/Learn");
        Assert.Equal(1, Play.Player.heart1.currentLevel);
        Assert.Equal(100 - cost.book789, Play.Player.exp);
        Assert.Equal(100 - cost.book789gold, Play.Player.gold);
        Assert.Contains("太玄经已经提升至1级", Play.RollTips);
        Assert.Contains("当前等级:1", Play.Text("Role/ShowHeart/Information"));
        // Play.Saved decrypts the PlayerPrefs copy, so this checks that the upgrade was also
        // persisted.
        Assert.Equal(1, Play.Saved().heart1.currentLevel);
    }

    [Theory]
    [InlineData(1, 7, 32)]   // 易筋经: 心法1
    [InlineData(2, 8, 40)]   // 七星卷: 心法2
    [InlineData(8, 14, 64)]  // 不灭金身: 心法9
    public void EachHeartPaysFromItsLevelUpColumn(int item, int exp, int gold)
    {
        Member();
        // item * 4 is the first skill of heart number item, counting from 0, so ListSkill gives
        // that heart. Item 1 is heart2 and item 8 is heart9. The exp and gold columns are the
        // expected costs of that heart's first level.
        Heart heart = ListSkill(item * 4).heart;
        heart.use = true;
        Play.Player.exp = 100;
        Play.Player.gold = 100;
        Play.Click("UpFunction/FunctionBar_Role/Button (1)");
        Play.Click("Role/TheHeart/HeartItem (" + item + ")");
        Play.Click("Role/ShowHeart/Learn");
        Assert.Equal(1, heart.currentLevel);
        Assert.Equal(100 - exp, Play.Player.exp);
        Assert.Equal(100 - gold, Play.Player.gold);
    }

    [Theory]
    [InlineData(5, 100, 0, "经验不足")]
    [InlineData(100, 10, 0, "金币不足")]
    [InlineData(100, 100, 255, "已经是最高等级！")]
    public void HeartUpgradeIsRefused(float exp, float gold, int level, string tip)
    {
        // Each case misses exactly one condition: too little exp (5), too little gold (10), or a
        // heart already at level 255. The asserts below check that the tip is shown and that
        // nothing changed.
        Member();
        Play.Player.exp = exp;
        Play.Player.gold = gold;
        Play.Player.heart1.currentLevel = level;
        Play.Click("UpFunction/FunctionBar_Role/Button (1)");
        Play.Click("Role/TheHeart/HeartItem (0)");
        Play.Click("Role/ShowHeart/Learn");
        Assert.Equal(tip, Play.Tip);
        Assert.Equal(level, Play.Player.heart1.currentLevel);
        Assert.Equal(exp, Play.Player.exp);
        Assert.Equal(gold, Play.Player.gold);
    }

    [Fact]
    public void ChosenSkillTakesTheSlot()
    {
        Member();
        Play.Player.heart1.skill3.use = true;
        // Button (2) opens the skills tab, and Skill4 is the fourth slot, index 3 of Player.skill.
        // List entry 3 is heart1.skill4, which is not usable, so it is disabled. Entry 2 is
        // heart1.skill3, enabled just above.
        Play.Click("UpFunction/FunctionBar_Role/Button (2)");
        Play.Click("Role/Skill/Skill4");
        Assert.False(Interactable("Role/Skill/SkillList/3"));
        Play.Click("Role/Skill/SkillList/2");
        Assert.Equal("元素之力", Play.Text("Role/ShowSkill/Name"));
        Play.Click("Role/ShowSkill/Selection");
        Assert.Equal("元素之力", Play.Player.skill[3].nickName);
        Assert.StartsWith("元素之力", Play.Text("Role/Skill/Skill4/Text"));
        Assert.Contains("更换技能成功", Play.RollTips);
        Assert.False(Play.Shown("Role/Skill/SkillList"));
        Assert.Equal("元素之力", Play.Saved().skill[3].nickName);
    }

    [Theory]
    [InlineData(8, -1, "无法使用其他门派的技能")]      // 不败佛指 of 少林
    [InlineData(1, 1, "技能列表已经有这个技能了")]     // 乾坤一掷 twice
    [InlineData(24, 12, "技能列表已经有这个技能了")]   // 真·天罚 beside 天罚
    [InlineData(32, -1, null)]                         // 不死之身 is passive
    public void SkillRulesRefuseTheSelection(int index, int worn, string tip)
    {
        Member();
        // Both the chosen skill and the worn skill, when present, get their heart and skill marked
        // as learned, so the refusal comes only from the rule under test. A worn index of -1 means
        // no skill is pre-placed.
        foreach (int i in new[] { index, worn }.Where(i => i >= 0))
        {
            ListSkill(i).heart.use = true;
            ListSkill(i).skill.use = true;
        }
        // The worn skill goes into slot 0, and the selection targets slot 1 through Skill2, so a
        // duplicate is found across slots.
        if (worn >= 0) Play.Player.skill[0] = ListSkill(worn).skill;
        Play.Click("UpFunction/FunctionBar_Role/Button (2)");
        Play.Click("Role/Skill/Skill2");
        Play.Click("Role/Skill/SkillList/" + index);
        Assert.Equal(ListSkill(index).skill.nickName, Play.Text("Role/ShowSkill/Name"));
        Assert.False(Interactable("Role/ShowSkill/Selection"));
        // For a case with a tip, that tip must be the latest roll tip. For the null case, no roll
        // tip about skills may appear at all.
        if (tip != null) Assert.EndsWith(tip, Play.RollTips);
        else Assert.DoesNotContain("技能", Play.RollTips);
        // Slot 1 keeps the character's starting skill after every refusal.
        Assert.Equal("基本剑术", Play.Player.skill[1].nickName);
    }

    [Fact]
    public void SkillOfAnUnlearnedHeartIsRefused()
    {
        Member();
        // The skill is usable, but its heart, heart2, is not learned. Unlike the rules above,
        // Selection stays clickable here and refuses with a tip.
        Play.Player.heart2.skill1.use = true;
        Play.Click("UpFunction/FunctionBar_Role/Button (2)");
        Play.Click("Role/Skill/Skill2");
        Play.Click("Role/Skill/SkillList/4");
        Play.Click("Role/ShowSkill/Selection");
        Assert.Equal("只有学习了易筋经才可使用该技能", Play.Tip);
        Assert.Equal("基本剑术", Play.Player.skill[1].nickName);
    }

    [Fact]
    public void BlessingShowsStateAndTheVipGifts()
    {
        Member();
        // vipscore 3500 with vip 2 shows in the state as score/threshold. Only the gold month card
        // has start and end dates, so the diamond card shows as none.
        Play.Player.vipscore = 3500;
        Play.Player.vip = 2;
        Play.Player.cardlv = true;
        Play.Player.log.vipstartdate30 = "2026-01-01";
        Play.Player.log.vipenddate30 = "2026-01-31";
        Play.Click("UpFunction/FunctionBar_Role/Button (3)");
        string state = Play.Text("Role/Blessing/State");
        Assert.Contains("黄金月卡:30天", state);
        Assert.Contains("钻石月卡:无", state);
        Assert.Contains("VIP:2(3500/5000)", state);
        Assert.Contains("存档/读档:200/1", state);
        Play.Click("Role/Blessing/VIPView");
        Assert.StartsWith("<size=45><color=yellow>首充礼包</color></size>", Play.Text("Role/Blessing/VIPViewPanel/Text"));
        Assert.Equal("VIP1专享礼包", Play.Text("Role/Blessing/VIPViewPanel/VIPViewUp/Text"));
        // VIPViewUp moves from the first-recharge page to the VIP1 page. Its button label names
        // the next page.
        Play.Click("Role/Blessing/VIPViewPanel/VIPViewUp");
        Assert.Contains("VIP1专享礼包", Play.Text("Role/Blessing/VIPViewPanel/Text"));
        Assert.Contains("每日可领取:", Play.Text("Role/Blessing/VIPViewPanel/Text"));
        Play.Click("Role/Blessing/VIPViewPanel/VIPClose");
        Assert.False(Play.Shown("Role/Blessing/VIPViewPanel"));
    }

    [Fact]
    public void VipViewerStopsAtItsEndsAndShowsTheCardGifts()
    {
        Member();
        Play.Click("UpFunction/FunctionBar_Role/Button (3)");
        Play.Click("Role/Blessing/VIPView");
        // Down on the first page stays on the first-recharge text. Gold and Gem switch to the card
        // gift pages, and Up and Down move between the gem and gold pages.
        Play.Click("Role/Blessing/VIPViewPanel/VIPViewDown");
        Assert.Contains("首充礼包", Play.Text("Role/Blessing/VIPViewPanel/Text"));
        Play.Click("Role/Blessing/VIPViewPanel/Gold");
        Assert.Contains("黄金礼包每日可领取", Play.Text("Role/Blessing/VIPViewPanel/Text"));
        Play.Click("Role/Blessing/VIPViewPanel/Gem");
        Play.Click("Role/Blessing/VIPViewPanel/VIPViewUp");
        Assert.Contains("钻石礼包每日可领取", Play.Text("Role/Blessing/VIPViewPanel/Text"));
        Play.Click("Role/Blessing/VIPViewPanel/VIPViewDown");
        Assert.Contains("黄金礼包每日可领取", Play.Text("Role/Blessing/VIPViewPanel/Text"));
    }

    [Theory]
    [InlineData(4, "强化可以大幅提升装备的基础属性")]
    [InlineData(9, "挑战副本需要消耗1200点精力")]
    [InlineData(15, null)]
    public void QuestionsShowTheirHelp(int question, string help)
    {
        Play.NewCharacter();
        Play.Click("UpFunction/FunctionBar_Role/Button (4)");
        Play.Click("Role/Question/" + question);
        // Question 15 has no help text, and Play.Text returns null when the State text is not
        // shown.
        if (help == null) Assert.Null(Play.Text("Role/Question/State"));
        else Assert.StartsWith(help, Play.Text("Role/Question/State"));
    }

    [Fact]
    public void CdkRowGivesItsItemOnceAndIsRefusedTheSecondTime()
    {
        Play.NewCharacter();
        // The row's rewardcount of 5 is checked below against the bag count of the reward item.
        // Its endtime lies far ahead, so the code is valid.
        Play.CloudRow("Reward", "WELCOME", "{\"objectid\":\"WELCOME\",\"itemid\":\"6001334\",\"rewardcount\":\"5\",\"rewardid\":\"1\",\"endtime\":\"2099-01-01\"}");
        Play.Click("Top/DetailInfo");
        Redeem("WELCOME");
        Assert.StartsWith("兑换成功", Play.Tip);
        Assert.Equal(5, Play.Count("100元宝"));
        // The redeemed code is stored in Player.reward, and that list is what makes the second
        // redemption refused while the bag count stays at 5.
        Assert.Contains("WELCOME", Play.Saved().reward);
        Redeem("WELCOME");
        Assert.Equal("已经领取过这个礼包了", Play.Tip);
        Assert.Equal(5, Play.Count("100元宝"));
    }

    [Fact]
    public void DailyCodeGivesItsGiftOnceADay()
    {
        Play.NewCharacter();
        Play.Click("Top/DetailInfo");
        // The code needs no cloud row. The gift can be taken once, and a second try the same day
        // only adds a roll tip.
        Redeem("20185182018");
        Assert.Contains("得到每日福利", Play.Tip);
        Assert.Equal(1, Play.Count("鱼香肉丝"));
        Assert.Equal(2, Play.Count("10000元宝"));
        Redeem("20185182018");
        Assert.EndsWith("明天再来吧", Play.RollTips);
        Assert.Equal(1, Play.Count("鱼香肉丝"));
    }

    [Theory]
    [InlineData("", "在群里回复“礼包”即可得到CDK...")]
    [InlineData("1234", "在群里回复“CDK”即可得到CDK...")]
    [InlineData("NOSUCH", "激活码不存在或已经过期")]
    [InlineData("OLDGIFT", "激活码不存在或已经过期")]
    public void BadCodesAreRefused(string code, string tip)
    {
        Play.NewCharacter();
        Play.CloudRow("Reward", "OLDGIFT", "{\"objectid\":\"OLDGIFT\",\"itemid\":\"6001334\",\"rewardcount\":\"5\",\"endtime\":\"2020-01-01\"}");
        Play.Click("Top/DetailInfo");
        Redeem(code);
        Assert.Equal(tip, Play.Tip);
        // No refused code may add to Player.reward or to the bag.
        Assert.Empty(Play.Player.reward);
        Assert.Equal(0, Play.Count("100元宝"));
    }

    [Fact]
    public void CopyIdCopiesTheCloudIdOnlyOnATestDevice()
    {
        Play.NewCharacter();
        Play.Click("Top/DetailInfo");
        Assert.True(Play.Shown("Role/State/BGClick/CDK"));
        // Without GAME_EDITOR set, the copy-id button is hidden and clicks on it are refused.
        Assert.False(HelloBmob.manager.TEST());
        Assert.False(Play.Shown("Role/State/BGClick/CopyID"));
        Assert.Equal("refused: Role/State/BGClick/CopyID is not shown", Host.Click("Role/State/BGClick/CopyID"));
        // The variable is read when a new character starts, so NewCharacter is called again. The
        // finally block clears it because tests share one process environment.
        Environment.SetEnvironmentVariable("GAME_EDITOR", "1");
        try
        {
            Play.NewCharacter();
            Play.Click("Top/DetailInfo");
            Assert.True(Play.Shown("Role/State/BGClick/CopyID"));
            Play.Click("Role/State/BGClick/CopyID");
            Assert.Equal(HelloBmob.mbu.objectId, GUIUtility.systemCopyBuffer);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_EDITOR", null);
        }
    }

    [Fact]
    public void LevelTenJoinsTheChosenSect()
    {
        Play.NewCharacter();
        // Adding 99 exp at level 9 must bring the character to exactly level 10, which opens the
        // sect choice. It shows one sect's introduction first, and clicking another element
        // changes it.
        Play.Player.level = 9;
        Play.Player.AddExp(99);
        Assert.Equal(10, Play.Player.level);
        Assert.Contains("「少林」", Play.Text("SelectArt/SureJoin/Tip&Introduce"));
        Play.Click("SelectArt/SelectArt/Wood");
        Assert.Contains("「星宿」", Play.Text("SelectArt/SureJoin/Tip&Introduce"));
        Play.Click("SelectArt/SureJoin/Sure");
        Assert.Equal("恭喜你加入 星宿", Play.Tip);
        Assert.False(Play.Shown("SelectArt"));
        Assert.Equal(Art.XingXiu, Play.Player.art);
        // Joining learns the sect's first heart and its second skill, updates the top label, and
        // saves the sect.
        Assert.True(Play.Player.heart1.use && Play.Player.heart1.skill2.use);
        Assert.Equal("门派:星宿", Play.Text("Top/art"));
        Assert.Equal(Art.XingXiu, Play.Saved().art);
    }

    [Theory]
    [InlineData(8, Art.NONE, false)]
    [InlineData(19, Art.ShaoLin, false)]
    [InlineData(19, Art.NONE, true)]
    public void SectChoiceComesAtLevelTenOrTwentyWithoutASect(int level, Art art, bool shown)
    {
        Play.NewCharacter();
        Play.Player.level = level;
        Play.Player.art = art;
        // The amount comes from the next level's levelup entry and is asserted to raise the level
        // by exactly one. Only the move to 20 without a sect shows the choice, while 9 and 20 with
        // a sect do not.
        Play.Player.AddExp(UIManager.manager.Loadconfig.levelup[(level + 1).ToString()].level);
        Assert.Equal(level + 1, Play.Player.level);
        Assert.Equal(shown, Play.Shown("SelectArt"));
    }

    [Fact]
    public void ChangingSectTurnsInlaidElementGems()
    {
        Member(10);
        Item gem = UIManager.manager.GetItem("一级水攻石");
        gem.use = true;
        gem.count = 1;
        // An element gem is set into hole 0 of equipment slot 2 before the sect changes.
        Play.Player.holelist[2][0] = gem;
        Play.Give("门派转换令", 1);
        Play.Click("DownFunction/Article");
        // The bag shows the first 12 items, and the test takes the first slot whose text names the
        // item. First throws if the item is not among them.
        int slot = Enumerable.Range(0, 12).First(i => Play.Text("Article/Item" + i + "/Text")?.Contains("门派转换令") == true);
        Play.Click("Article/Item" + slot);
        Play.Click("ShowObject/Use");
        Play.Click("SelectArt/SelectArt/Fire");
        Play.Click("SelectArt/SureJoin/Sure");
        Assert.Equal("更换门派成功，当前门派为:明教", Play.Tip);
        Assert.Contains("属性宝石已经自动转换为门派主属性", Play.RollTips);
        // After the change the same hole holds the gem of the new sect's element at the same
        // grade, still marked as usable.
        Assert.Equal("一级火攻石", Play.Player.holelist[2][0].nickName);
        Assert.True(Play.Player.holelist[2][0].use);
        Assert.Equal(Art.MingJiao, Play.Player.art);
    }
}
