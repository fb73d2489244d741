/*
 * Runs the bag, equipment work, shop and Other page through the same clicks a player would make.
 * Play.Click presses a button at a scene path and Play.Give puts items in the bag. Assertions read
 * Play.Text, Play.Tip, Play.RollTips, item counts and Player fields. Each test begins with
 * Play.NewCharacter: a fresh character with a starter sword in the bag, 50000 yuanbao and room for
 * 50 stacks and 100 pieces. Some setups write Player or log fields directly to skip ahead, and
 * Random.InitState pins the rolls whose outcome depends on chance.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 29–39: the bag, equipment work, the shop and the Other page.</summary>
public class BagAndOtherTests
{
    /// <summary>
    /// Path prefixes for the gem composing window, the strengthening window and the Event tab.
    /// </summary>
    private const string Compose = "Other/Make/SelectGems/Compose/", Strengthen = "ShowObject/IntensifyEquipment/", Event = "Other/Event/";

    private static Knapsack Bag => UIManager.manager.knapsack;

    private static Player Me => Play.Player;

    /// <summary>
    /// Opens the bag, which starts on the item tab, and clicks the grid at the stack's index; this
    /// reaches only stacks on the first page, index below 12.
    /// </summary>
    private static void Pick(string name)
    {
        Play.Click("DownFunction/Article");
        Play.Click("Article/Item" + Bag.itemList.FindIndex(t => t.nickName == name));
    }

    private static void Use(string name)
    {
        Pick(name);
        Play.Click("ShowObject/Use");
    }

    /// <summary>
    /// Builds a piece for the given slot and level; stars is passed on to CreatEquipment, so
    /// Wear(2, 40, 3) yields three stars. The piece is added and worn directly rather than through
    /// the UI, so it must fit in the bag first.
    /// </summary>
    private static Equipment Wear(int madeType, int level, int stars = -1)
    {
        Equipment e = new Equipment();
        e.CreatEquipment(madeType, level, "", -1, false, stars, 1f);
        Bag.AddEquipment(e);
        Bag.UseEquipment(e, true);
        return e;
    }

    /// <summary>
    /// Opens the role page, clicks the worn piece at slot, then the panel button named by action;
    /// slot numbers match the indexes of Player.equipmentlist.
    /// </summary>
    private static void Work(int slot, string action)
    {
        Play.Click("DownFunction/Role");
        Play.Click("Role/State/EquipmentItem" + slot);
        Play.Click("ShowObject/" + action);
    }

    private static void Other(string tab)
    {
        Play.Click("DownFunction/Other");
        Play.Click("UpFunction/FunctionBar_Other/" + tab);
    }

    [Fact]
    public void BagListsWhatWasGiven()
    {
        // "道具 2/50" counts stacks, not units: three bread and two stones make two stacks, and the
        // equipment tab holds only the starter sword.
        Play.NewCharacter();
        Play.Give("面包", 3);
        Play.Give("强化石", 2);
        Play.Click("DownFunction/Article");
        Assert.Equal("道具 2/50", Play.Text("Article/Count"));
        Assert.Contains("面包</color>*3", Play.Text("Article/Item0/Text"));
        Play.Click("Article/Equipments");
        Assert.Equal("装备 1/100", Play.Text("Article/Count"));
        Assert.Contains("新手宝剑", Play.Text("Article/Item0/Text"));
        Play.Click("Article/Item0");
        Assert.Contains("类型:宝剑", Play.Text("ShowObject/Info"));
    }

    [Fact]
    public void WearingASwordRaisesAttackAndTakingItOffLowersIt()
    {
        Play.NewCharacter();
        // With hpAbsorb 0.5 on the sword, maxHp becomes 1.5 × (eHp + baseHp) once worn. Taking it
        // off restores attack and puts the sword back as the only bag piece.
        float attack = Me.attack;
        Bag.equipmentList[0].hpAbsorb = 0.5f;
        Play.Click("DownFunction/Article");
        Play.Click("Article/Equipments");
        Play.Click("Article/Item0");
        Play.Click("ShowObject/Wear");
        Assert.True(Me.attack > attack);
        Assert.Equal((Me.eHp + Me.baseHp) * 1.5f, Me.maxHp, 1);
        Work(2, "TakeOff");
        Assert.Equal(attack, Me.attack);
        Assert.Single(Bag.equipmentList);
    }

    [Fact]
    public void SellingGivesGoldButNotWhileLocked()
    {
        Play.NewCharacter();
        // The new sword lands at grid 1, behind the starter sword at grid 0.
        Equipment sword = new Equipment();
        sword.CreatEquipment(2, 40);
        Bag.AddEquipment(sword);
        Play.Click("DownFunction/Article");
        Play.Click("Article/Equipments");
        Play.Click("Article/Item1");
        Play.Click("ShowObject/Lock");
        Assert.Contains("[锁]", Play.Text("Article/Item1/Text"));
        // A locked piece isn't sold: the roll tip names the lock and gold stays 0.
        Play.Click("ShowObject/Sell");
        Assert.Contains("已加锁", Play.RollTips);
        Assert.Equal(0, Me.gold);
        Play.Click("ShowObject/Lock");
        Play.Click("ShowObject/Sell");
        // Sale price is quality × level 40 × 100, so a quality of 2 would give 8000 gold.
        Assert.Equal(sword.quality * 40 * 100, Me.gold, 0.01);
        Assert.DoesNotContain(sword, Bag.equipmentList);
    }

    [Fact]
    public void FoodAddsEnergyUnlessFullTicketsAddYuanbaoLockedItemsWait()
    {
        Play.NewCharacter();
        Play.Give("面包", 2);
        Play.Give("饺子", 2);
        Play.Give("500元宝", 1);
        // Energy 100 plus bread's 1800 gives 1900.
        Me.energy = 100;
        Pick("面包");
        Play.Click("ShowObject/Lock");
        Play.Click("ShowObject/Use");
        Assert.Contains("已加锁", Play.Tip);
        Play.Click("ShowObject/Lock");
        Play.Click("ShowObject/Use");
        Assert.Equal(1900, Me.energy, 0.01);
        Assert.Equal("食用面包恢复精力1800点", Play.Tip);
        // At full energy the bread is refused and the stack stays at 1.
        Me.energy = Me.maxenergy;
        Play.Click("ShowObject/Use");
        Assert.Equal("已经吃饱啦", Play.Tip);
        Assert.Equal(1, Play.Count("面包"));
        Me.energy = 100;
        Use("饺子");
        // 饺子 adds maxenergy × 0.6, truncated, and one of the two remains.
        Assert.Equal(100 + (int)(Me.maxenergy * 0.6f), Me.energy, 0.01);
        Assert.Equal(1, Play.Count("饺子"));
        // 50000 starting yuanbao plus the ticket's 500 gives 50500, and the ticket is consumed.
        Use("500元宝");
        Assert.Equal(50500, Me.YB);
        Assert.Equal(0, Play.Count("500元宝"));
    }

    [Fact]
    public void RenameCardSexPillAndSectTokenChangeTheCharacter()
    {
        Play.NewCharacter("旧名");
        Play.Give("更名卡", 1);
        Play.Give("转性丹", 1);
        Play.Give("门派转换令", 1);
        Use("更名卡");
        // An eight-character name is refused and the old one stays; a two-character name is
        // accepted.
        Play.Type("TopPanel/BGClick/InputField", "一二三四五六七八");
        Play.Click("TopPanel/BGClick/Sure");
        Assert.Equal("旧名", Me.nickName);
        Play.Type("TopPanel/BGClick/InputField", "新名");
        Play.Click("TopPanel/BGClick/Sure");
        Assert.Equal("新名", Me.nickName);
        Use("转性丹");
        Assert.False(Me.sex);
        Use("门派转换令");
        // Choosing Water and confirming moves the character to Art.TianShan. All three items were
        // consumed, so the item list ends empty.
        Play.Click("SelectArt/SelectArt/Water");
        Play.Click("SelectArt/SureJoin/Sure");
        Assert.Equal(Art.TianShan, Me.art);
        Assert.Empty(Bag.itemList);
    }

    [Fact]
    public void BooksAndIconsHaveTheirRules()
    {
        // This character, made with true as the second argument, later refuses 头像·侠女 as an
        // other-sex icon and accepts 头像·剑客.
        Play.NewCharacter("小明", true);
        Play.Give("头像·侠女", 1);
        Play.Give("头像·剑客", 1);
        Play.Give("心法·七星卷", 1);
        Play.Give("技能·破坏", 2);
        // The heart book needs level 60 and is kept on failure; clicking Use again after raising
        // the level learns it, since the panel still shows the same stack.
        Use("心法·七星卷");
        Assert.Equal("需要60级才能学习", Play.Tip);
        Me.level = 60;
        Play.Click("ShowObject/Use");
        Assert.Equal("恭喜你学会了 七星卷", Play.Tip);
        Use("技能·破坏");
        Assert.Equal("恭喜你学会了 破坏", Play.Tip);
        // A second copy of a known skill is refused and kept, so one of the two remains.
        Play.Click("ShowObject/Use");
        Assert.Equal("你已经学会了这个技能", Play.Tip);
        Assert.Equal(1, Play.Count("技能·破坏"));
        Use("头像·侠女");
        Assert.EndsWith("无法使用异性头像。。。", Play.RollTips);
        Use("头像·剑客");
        // The accepted icon sets iconpath 102 and is consumed, while the refused one stays, giving
        // counts (1, 0).
        Assert.Equal(102, Me.iconpath);
        Assert.Equal((1, 0), (Play.Count("头像·侠女"), Play.Count("头像·剑客")));
    }

    [Fact]
    public void StrengtheningNeedsStoneAndGold()
    {
        Play.NewCharacter();
        Equipment sword = Wear(2, 40);
        // The checks run in order: missing stone, then missing gold, then success with 3000 gold.
        // Going from 0 to 1 on this level 40 piece costs 2425 and consumes the stone.
        Work(2, "Intensify");
        Play.Click(Strengthen + "Sure");
        Assert.EndsWith("缺少材料 强化石", Play.RollTips);
        Play.Give("强化石", 1);
        Work(2, "Intensify");
        Play.Click(Strengthen + "Sure");
        Assert.EndsWith("强化费用不足", Play.RollTips);
        Me.gold = 3000;
        float attack = Me.attack;
        Play.Click(Strengthen + "Sure");
        Assert.Equal(1, sword.intensifyLevel);
        Assert.Equal(3000 - 2425, Me.gold, 0.01);
        Assert.Equal(0, Play.Count("强化石"));
        Assert.True(Me.attack > attack);
    }

    [Fact]
    public void AScrollIsSpentWithItsLastUse()
    {
        Play.NewCharacter();
        Equipment sword = Wear(2, 40);
        Play.Give("卷轴·强化10", 1);
        Play.Give("强化石", 2);
        Me.gold = 1e6f;
        Work(2, "Intensify");
        // The scroll is picked for the special slot, lifts the level straight to 10 and is spent
        // on that use.
        Play.Click(Strengthen + "AddSpecial");
        Play.Click(Strengthen + "AddPanel/UsePropItem0");
        Play.Click(Strengthen + "Sure");
        Assert.Equal(10, sword.intensifyLevel);
        Assert.Equal(0, Play.Count("卷轴·强化10"));
        // With the roll pinned by seed 2, the next attempt leaves the level at 10, and the
        // scroll's success line appears exactly once.
        UnityEngine.Random.InitState(2);
        Play.Click(Strengthen + "Sure");
        Assert.Equal(10, sword.intensifyLevel);
        Assert.Single(Play.RollTips.Split('\n'), l => l == "使用 卷轴·强化10 成功");
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ProtectionCharmKeepsAPieceThatWouldBreak(bool charm)
    {
        Play.NewCharacter();
        Equipment sword = Wear(2, 40);
        // At level 12 with seed 0 the attempt breaks the piece. With the charm the sword stays in
        // slot 2 and 防爆符 生效 is printed; without it the slot no longer holds the sword.
        sword.intensifyLevel = 12;
        Play.Give("强化石", 1);
        if (charm) Play.Give("防爆符", 1);
        Me.gold = 1e6f;
        Work(2, "Intensify");
        if (charm)
        {
            Play.Click(Strengthen + "AddSpecial");
            Play.Click(Strengthen + "AddPanel/UsePropItem0");
        }
        UnityEngine.Random.InitState(0);
        Play.Click(Strengthen + "Sure");
        Assert.Equal(charm, Me.equipmentlist[2] == sword);
        Assert.Equal(charm, Play.RollTips.Contains("防爆符 生效"));
    }

    [Fact]
    public void AnInlaidGemRaisesAttackAndRemovingGivesItBack()
    {
        Play.NewCharacter();
        Wear(2, 40);
        Play.Give("一级攻击宝石", 1);
        Play.Give("一级生命宝石", 1);
        float attack = Me.attack;
        Work(2, "Inlay");
        // Two gems were given but only GemItem0 is listed, and inlaying it raises attack by 30 to
        // 31. Removing it returns attack to its old value and the gem to the bag.
        Play.Click("ShowObject/InlayEquipment/Sure");
        Assert.Null(Play.Text("ShowObject/InlayEquipment/SelectGem/GemItem1/Text"));
        Play.Click("ShowObject/InlayEquipment/SelectGem/GemItem0");
        Assert.InRange(Me.attack, attack + 30, attack + 31);
        Assert.Equal(0, Play.Count("一级攻击宝石"));
        Play.Click("ShowObject/InlayEquipment/Remove");
        Assert.Equal(attack, Me.attack, 2);
        Assert.Equal(1, Play.Count("一级攻击宝石"));
    }

    [Fact]
    public void InscriptionNeedsTheCharmAndIsDoneOnce()
    {
        Play.NewCharacter();
        Equipment sword = Wear(2, 40);
        Work(2, "Inscription");
        Play.Click("ShowObject/InscriptionEquipment/Sure");
        Assert.EndsWith("缺少材料 刻铭符", Play.RollTips);
        Play.Give("刻铭符", 1);
        // Inscription multiplies intensifyAttack by 1.1 and consumes the charm; a second attempt
        // is refused.
        float attack = sword.intensifyAttack;
        Work(2, "Inscription");
        Play.Click("ShowObject/InscriptionEquipment/Sure");
        Assert.Equal(1, sword.inscription);
        Assert.Equal(attack * 1.1f, sword.intensifyAttack, 2);
        Assert.Equal(0, Play.Count("刻铭符"));
        Play.Click("ShowObject/Inscription");
        Assert.EndsWith("已经刻铭过了", Play.RollTips);
    }

    [Theory]
    [InlineData(2, "Intensify", "35级以上的装备才能强化")]
    [InlineData(2, "Inlay", "30级以上的装备才能镶嵌宝石")]
    [InlineData(2, "Inscription", "40级以上的装备才能刻铭")]
    [InlineData(10, "Intensify", "特殊装备不能强化")]
    public void LowOrSpecialGearCannotBeWorkedOn(int slot, string action, string tip)
    {
        // A level 20 sword in slot 2 is below each level gate, and slot 10 holds special gear that
        // can't be strengthened. The action window stays shut, and TakeOff shows for slot 2 but
        // not slot 10, matching the madeType 7 limit in ShowEquipment.
        Play.NewCharacter();
        Wear(2, 20);
        Work(slot, action);
        Assert.EndsWith(tip, Play.RollTips);
        Assert.False(Play.Shown("ShowObject/" + action + "Equipment"));
        Assert.Equal(slot == 2, Play.Shown("ShowObject/TakeOff"));
    }

    [Fact]
    public void BuyingInTheShopTakesYuanbaoAndFillsTheBag()
    {
        // The shop's second page starts with 棉布2级 at 300 yuanbao; buying twice takes 600 of 50000,
        // leaving 49400, and stacks two units.
        Play.NewCharacter();
        Play.Click("DownFunction/Shop");
        Assert.Contains("面包</color>  100元宝", Play.Text("Shop/Item0/Text"));
        Play.Click("Shop/Down");
        Assert.Contains("棉布2级</color>  300元宝", Play.Text("Shop/Item0/Text"));
        Play.Click("Shop/Item0");
        Play.Click("ShowObject/Buy");
        Play.Click("ShowObject/Buy");
        Assert.Equal(49400, Me.YB);
        Assert.Equal("元宝:49400", Play.Text("Shop/YB"));
        Assert.Equal(2, Play.Count("棉布2级"));
    }

    [Fact]
    public void ShopRefusesWithoutYuanbaoOrRoom()
    {
        // With 50 yuanbao the 100-yuanbao bread is refused. With 500 yuanbao but a one-stack bag
        // already holding a stone, the purchase is refused before any yuanbao is taken.
        Play.NewCharacter();
        Me.YB = 50;
        Play.Click("DownFunction/Shop");
        Play.Click("Shop/Item0");
        Play.Click("ShowObject/Buy");
        Assert.Equal("元宝不足", Play.Tip);
        Me.YB = 500;
        Play.Give("强化石", 1);
        Me.log.maxItemBagCount = 1;
        Play.Click("ShowObject/Buy");
        Assert.Contains("道具背包已满", Play.Tip);
        Assert.Equal(500, Me.YB);
        Assert.Equal(0, Play.Count("面包"));
    }

    [Fact]
    public void MakePreviewsThenGivesPiecesAndTakesTheCloth()
    {
        Play.NewCharacter();
        // At level 30, with two cloths and a make count of 3, the preview shows nine stars and no
        // Wear button. Making stops after two pieces when the cloth runs out, so the bag ends with
        // the starter plus two level 20 swords made by the character.
        Me.level = 30;
        Play.Give("棉布2级", 2);
        Other("Set");
        Play.Type("Other/Set/MakeEquipment/InputField", "3");
        Other("Make");
        Play.Choose("Other/Make/Level", 1);
        Play.Choose("Other/Make/Type", 2);
        Play.Choose("Other/Make/Material", 1);
        Play.Click("Other/Make/View");
        Assert.Contains("品质:★★★★★★★★★", Play.Text("ShowObject/Info"));
        Assert.False(Play.Shown("ShowObject/Wear"));
        Play.Click("Other/Make/Make");
        Assert.Equal(3, Bag.equipmentList.Count);
        Assert.All(Bag.equipmentList.Skip(1), e => Assert.Equal(("剑", 20f, "小明"), (e.type, e.level, e.madein)));
        Assert.Equal(0, Play.Count("棉布2级"));
        Assert.Equal("缺少 棉布2级", Play.Tip);
    }

    [Fact]
    public void RemakeNeedsLevel55Gear50AndStone()
    {
        // Remake is gated first by character level 55, then by piece level 50, which refuses the
        // level 40 piece in slot 0, then by a remake stone.
        Play.NewCharacter();
        Wear(0, 40);
        Wear(2, 50);
        Other("Make");
        Play.Click("Other/Make/ReMake");
        Assert.EndsWith("55级以上开启重铸", Play.RollTips);
        Me.level = 55;
        Play.Click("Other/Make/ReMake");
        Play.Click("Other/Make/SelectEquipment/GemItem0");
        Assert.EndsWith("50级以上的装备才可以重铸", Play.RollTips);
        Play.Click("Other/Make/SelectEquipment/GemItem2");
        Assert.Equal("缺少 重铸石", Play.Tip);
    }

    [Fact]
    public void RemakeReplacesTheWornPieceUntilTheFilterIsMet()
    {
        // With 50 stones, a limit of 50 tries and filters 21 and 0 ticked, remaking replaces the
        // worn piece with a new object of the same type, level and quality until the filter is
        // met. The tries reported equal the stones spent.
        Play.NewCharacter();
        Me.level = 55;
        Equipment sword = Wear(2, 50, 3);
        Play.Give("重铸石", 50);
        Other("Set");
        Play.Type("Other/Set/ReMakeEquipment/InputField", "50");
        Play.Toggle("Other/Set/ReMakeEquipment/RemakeToggle (21)", true);
        Play.Toggle("Other/Set/ReMakeEquipment/RemakeToggle (0)", true);
        Other("Make");
        Play.Click("Other/Make/ReMake");
        Play.Click("Other/Make/SelectEquipment/GemItem2");
        Equipment made = Me.equipmentlist[2];
        Assert.NotSame(sword, made);
        Assert.Equal(("剑", 50f, sword.qualityName), (made.type, made.level, made.qualityName));
        Assert.True(made.goldAttack > 0);
        Assert.Equal("恭喜你！\n过滤条件达成！", Play.Tip);
        Assert.Contains("重铸成功！共" + (50 - Play.Count("重铸石")) + "次", Play.RollTips);
    }

    [Fact]
    public void FiveGemsWithTheCharmAlwaysComposeTheNextLevel()
    {
        // The success rate climbs from 35% to 75% with Five and to 100% with the charm. Finishing
        // uses five of the six gems and the charm, and a second attempt with one gem left fails.
        Play.NewCharacter();
        Play.Give("一级攻击宝石", 6);
        Play.Give("宝石合成符", 1);
        Other("Make");
        Play.Click("Other/Make/GemCompose");
        Play.Click("Other/Make/SelectGems/GemItem0");
        Assert.Equal("当前成功率35%", Play.Text(Compose + "Percent/Text"));
        Play.Click(Compose + "Five");
        Assert.Equal("当前成功率75%", Play.Text(Compose + "Percent/Text"));
        Play.Click(Compose + "Pick");
        Assert.Equal("当前成功率100%", Play.Text(Compose + "Percent/Text"));
        Play.Click(Compose + "Finish");
        Assert.Equal(1, Play.Count("二级攻击宝石"));
        Assert.Equal(1, Play.Count("一级攻击宝石"));
        Assert.Equal(0, Play.Count("宝石合成符"));
        Play.Click(Compose + "Finish");
        Assert.EndsWith("宝石数量不足", Play.RollTips);
    }

    [Fact]
    public void ComposeNeedsThreeOfAGem()
    {
        // Two gems are too few to list anything; three 九级 gems still don't open the selection, and
        // they are kept.
        Play.NewCharacter();
        Play.Give("一级攻击宝石", 2);
        Other("Make");
        Play.Click("Other/Make/GemCompose");
        Assert.EndsWith("没有符合条件的宝石", Play.RollTips);
        Assert.False(Play.Shown("Other/Make/SelectGems"));
        Assert.Equal(2, Play.Count("一级攻击宝石"));
        Play.Give("九级攻击宝石", 3);
        Play.Click("Other/Make/GemCompose");
        Assert.False(Play.Shown("Other/Make/SelectGems"));
        Assert.Equal(3, Play.Count("九级攻击宝石"));
    }

    [Fact]
    public void ClearingSellsEquipmentAndGemsUpToTheChosenLevel()
    {
        // Pieces of 1, 2 and 3 stars are added and the 1-star one is locked. Clearing at dropdown
        // index 1 sells only the 2-star piece, for quality × 40 × 100 gold, and keeps the starter,
        // the locked piece and the 3-star piece.
        Play.NewCharacter();
        Play.Give("一级攻击宝石", 5);
        Play.Give("二级生命宝石", 1);
        Play.Give("三级攻击宝石", 1);
        Equipment[] pieces = Enumerable.Range(1, 3).Select(stars =>
        {
            Equipment e = new Equipment();
            e.CreatEquipment(2, 40, "", -1, false, stars, 1f);
            Bag.AddEquipment(e);
            return e;
        }).ToArray();
        pieces[0].lockItem = true;
        Other("Make");
        Play.Choose("Other/Make/ClearEquipment/Dropdown", 1);
        Play.Click("Other/Make/ClearEquipment");
        Assert.Equal(new[] { "新手宝剑", pieces[0].nickName, pieces[2].nickName }, Bag.equipmentList.Select(e => e.nickName));
        Assert.Equal(pieces[1].quality * 40 * 100, Me.gold, 0.01);
        Assert.Contains("清理2阶装备共1件", Play.RollTips);
        // Clearing gems at index 1 removes the first- and second-level stacks and keeps the third.
        // The score adds 0.8 of 9 per first-level gem and of 45 for the second-level one,
        // truncated per stack.
        Play.Choose("Other/Make/ClearGemstone/Dropdown", 1);
        Play.Click("Other/Make/ClearGemstone");
        Assert.Equal(new[] { "三级攻击宝石" }, Bag.itemList.Select(t => t.nickName));
        Assert.Equal((int)(9 * 0.8f * 5) + (int)(45 * 0.8f), Me.log.gemstoneScore);
    }

    [Fact]
    public void AFullBagClearsByTheSetting()
    {
        // With both auto-clear settings at index 0 and a one-stack bag, the gem stack is cleared
        // to make room for bread. Bread isn't a gem, so 汉堡 is then refused.
        Play.NewCharacter();
        Other("Make");
        Play.Choose("Other/Make/ClearGemstone/Dropdown", 0);
        Play.Choose("Other/Make/ClearEquipment/Dropdown", 0);
        Play.Give("一级攻击宝石", 1);
        Me.log.maxItemBagCount = 1;
        Play.Give("面包", 1);
        Assert.Equal(new[] { "面包" }, Bag.itemList.Select(t => t.nickName));
        Play.Give("汉堡", 1);
        Assert.Contains("道具背包已满", Play.Tip);
        // With room for one piece and the starter set to one star, adding a three-star piece
        // clears the starter, and wearing the new piece leaves the bag empty.
        Me.log.maxBagCount = 1;
        Bag.equipmentList[0].qualityName = "★☆☆☆☆☆☆☆☆";
        Wear(2, 40, 3);
        Assert.Equal(3, Me.equipmentlist[2].qualityName.Count(c => c == '★'));
        Assert.Empty(Bag.equipmentList);
    }

    [Fact]
    public void SettingsAreKeptOnThePlayer()
    {
        Play.NewCharacter();
        Other("Set");
        // The log count keeps 80, caps 500 at 120 and turns unreadable text into 30.
        Play.Type("Other/Set/LogCount/InputField", "80");
        Assert.Equal(80, Me.log.maxLogCount);
        Play.Type("Other/Set/LogCount/InputField", "500");
        Assert.Equal(120, Me.log.maxLogCount);
        Play.Type("Other/Set/LogCount/InputField", "abc");
        Assert.Equal(30, Me.log.maxLogCount);
        Play.Toggle("Other/Set/Filter/Toggle", true);
        Play.Toggle("Other/Set/AutoUseYB/Toggle", true);
        // Both toggles are stored on the player's log, and turning on auto-use prints a notice.
        Assert.True(Me.log.mapfilter && Me.log.autoyb);
        Assert.EndsWith("得到的元宝票会自动使用", Play.RollTips);
    }

    [Fact]
    public void SelectAllTicksEveryRemakeFilter()
    {
        Play.NewCharacter();
        Other("Set");
        // Toggle 22 ticks or clears toggles 0 to 20 together.
        Play.Toggle("Other/Set/ReMakeEquipment/RemakeToggle (22)", true);
        Toggle[] toggles = Enumerable.Range(0, 21).Select(i => Host.Root.Find("Other/Set/ReMakeEquipment/RemakeToggle (" + i + ")").GetComponent<Toggle>()).ToArray();
        Assert.All(toggles, t => Assert.True(t.isOn));
        Play.Toggle("Other/Set/ReMakeEquipment/RemakeToggle (22)", false);
        Assert.All(toggles, t => Assert.False(t.isOn));
    }

    [Theory]
    [InlineData("绿松石", 50, "HiddenWeapon", 11, "飞蝗石", "空冥石")]
    [InlineData("龙鳞", 100, "Armor", 8, "粗布衣", "龙鳞")]
    [InlineData("龙血石", 100, "Mounts", 9, "小毛驴", "龙血石")]
    public void NewCharacterEventExchangesAndUpgradesSpecialGear(string material, int count, string button, int slot, string name, string upgrade)
    {
        // One short of the material hides the exchange button. With the full count, the named
        // piece goes into the given slot and the material is used up; fifteen upgrade materials
        // then raise it to level 20.
        Play.NewCharacter();
        Play.Give(material, count - 1);
        Other("Event");
        Assert.False(Play.Shown(Event + button));
        Play.Give(material, 1);
        Other("Event");
        Play.Click(Event + button);
        Assert.Equal(name, Me.equipmentlist[slot].nickName);
        Assert.Equal(0, Play.Count(material));
        Assert.False(Play.Shown(Event + button + "LV"));
        Play.Give(upgrade, 15);
        Other("Event");
        Play.Click(Event + button + "LV");
        Assert.Equal(20, Me.equipmentlist[slot].level);
        Assert.Equal(0, Play.Count(upgrade));
    }

    [Fact]
    public void MagicBoxGivesAPieceOnce()
    {
        // Level 25 and magicevent "MAGIC" make the box appear; it gives one piece marked 魔法宝箱 and
        // is hidden afterwards.
        Play.NewCharacter();
        Me.level = 25;
        Me.magicevent = "MAGIC";
        Other("Event");
        Play.Click(Event + "MagicBox");
        Assert.Equal(2, Bag.equipmentList.Count);
        Assert.Equal("魔法宝箱", Bag.equipmentList[1].madein);
        Other("Event");
        Assert.False(Play.Shown(Event + "MagicBox"));
    }

    [Fact]
    public void TransferNeedsItsMaterialsThenRebirths()
    {
        // At level 59 without materials, a tip lists what the breakthrough needs. With the kills,
        // boss kills and three materials, it moves the character to Rebirth.One, learns heart2 and
        // consumes every item.
        Play.NewCharacter();
        Me.level = 59;
        Other("Event");
        Play.Click(Event + "Transfer");
        Assert.StartsWith("突破至筑基需要获得", Play.Tip);
        Me.killcount = 20000;
        Me.killbosscount = 30;
        Play.Give("小魔石", 50);
        Play.Give("强化石", 1);
        Play.Give("碎石头", 360);
        Other("Event");
        Play.Click(Event + "Transfer");
        Assert.Equal(Rebirth.One, Me.rb);
        Assert.True(Me.heart2.use);
        Assert.Empty(Bag.itemList);
    }

    [Fact]
    public void SkillBooksAndStonesAreRecycled()
    {
        // Recycling the two 破坏 books yields ten 100元宝 tickets, and 天罚 is refused and kept. The
        // stone man takes 10000 of the 10005 stones for 10000 × level 25 × 2.33 gold.
        Play.NewCharacter();
        Me.level = 25;
        Play.Give("技能·破坏", 2);
        Play.Give("技能·天罚", 1);
        Play.Give("碎石头", 10005);
        Other("Event");
        Play.Click(Event + "RecoverySkill");
        Assert.Equal(10, Play.Count("100元宝"));
        Play.Click(Event + "StoneMan");
        Assert.Equal(10000 * 25 * 2.33f, Me.gold, 1);
        Assert.Equal(5, Play.Count("碎石头"));
        Other("Event");
        Play.Click(Event + "RecoverySkill");
        Assert.EndsWith("该技能书不能回收", Play.RollTips);
        Assert.Equal(1, Play.Count("技能·天罚"));
    }

    [Fact]
    public void EventShopsSellForStonesPagesAndScore()
    {
        Play.NewCharacter();
        // One 宝石合成符 costs 5 stones, leaving 49, so the Ten mode's 50 is refused. The book seller
        // turns the character away until level 101 is set, then trades 150 pages for 心法·七星卷. Two
        // clicks on the gem seller's third entry leave one 生命宝石 and a score of 1200.
        Play.Give("小魔石", 54);
        Other("Event");
        Play.Click(Event + "MagicShopMan");
        Play.Click(Event + "ShopMan/2");
        Assert.Equal(1, Play.Count("宝石合成符"));
        Assert.Equal("小魔石:49", Play.Text(Event + "ShopMan/Hundred/MatCount"));
        Play.Click(Event + "ShopMan/Ten");
        Play.Click(Event + "ShopMan/2");
        Assert.EndsWith("兑换【宝石合成符*10】需要小魔石*50/49", Play.RollTips);
        Play.Give("天罚残页", 150);
        Me.log.gemstoneScore = 30000;
        Other("Event");
        Play.Click(Event + "SuperBookMan");
        Assert.EndsWith("100级以上再来找我吧", Play.RollTips);
        Me.level = 101;
        Play.Click(Event + "SuperBookMan");
        Play.Click(Event + "ShopMan/2");
        Assert.Equal((1, 0), (Play.Count("心法·七星卷"), Play.Count("天罚残页")));
        Play.Click(Event + "GemStoneMan");
        Play.Click(Event + "ShopMan/3");
        Play.Click(Event + "ShopMan/3");
        Assert.Equal((1, 1200), (Play.Count("生命宝石"), Me.log.gemstoneScore));
    }

    [Fact]
    public void ArtifactUpgradeTakesTheFourPearls()
    {
        // At level 90, ten of each pearl raise the artifact to Rebirth.One, set slot 10 to one
        // star and use up all pearls.
        Play.NewCharacter();
        Me.level = 90;
        foreach (string pearl in new[] { "青龙宝珠", "朱雀宝珠", "白虎宝珠", "玄武宝珠" }) Play.Give(pearl, 10);
        Other("Event");
        Play.Click(Event + "MagicWeaponLV");
        Assert.Equal(Rebirth.One, Me.artifact);
        Assert.Equal("★☆☆☆☆☆☆☆☆", Me.equipmentlist[10].qualityName);
        Assert.Empty(Bag.itemList);
    }

    [Fact]
    public void EventSaysNothingIsHereWhenNothingIs()
    {
        Play.NewCharacter();
        // With vip 5 and slots 8, 9 and 11 already holding level 990 nine-star pieces, the event
        // page has nothing to offer and says so.
        Me.vip = 5;
        foreach (int slot in new[] { 8, 9, 11 }) Me.equipmentlist[slot] = new Equipment { use = true, level = 990, qualityName = "★★★★★★★★★" };
        Other("Event");
        Assert.EndsWith("这里似乎什么都没有", Play.RollTips);
    }

    [Fact]
    public void AboutOpensAddressesAndChecksTheVersion()
    {
        Play.NewCharacter();
        // OpenURL requests go to Host.Output, so it is swapped for a StringWriter and restored
        // before asserting. ContackGM, AddGroup and UpdateFile each open an address, while Update
        // opens one only when the notice names a newer version.
        StringWriter output = new StringWriter();
        Host.Output = output;
        Other("About");
        foreach (string button in new[] { "ContackGM", "AddGroup", "UpdateFile", "Update" }) Play.Click("Other/About/" + button);
        // A notice version of 99.0.0 makes the check report a new version.
        HelloBmob.notice.version = "99.0.0";
        Play.Click("Other/About/Update");
        Host.Output = Console.Out;
        Assert.EndsWith("当前已经是最新版本" + Application.version, Play.RollTips);
        Assert.Equal("发现新版本99.0.0\n请更新游戏后再来", Play.Tip);
        Assert.Matches("^OpenURL tencent://Message/.*\nOpenURL https://group.example/\n(OpenURL https://download.example/\n){2}$", output.ToString().Replace("\r", ""));
    }

    [Fact]
    public void FixGivesBackAMissingArtifact()
    {
        // After slot 10 is emptied and the game saved, opening the Fix tab restores an artifact
        // both on the player and in the saved game. Repeating it shows the tab can repair again.
        Play.NewCharacter();
        Me.equipmentlist[10] = new Equipment();
        Play.Click("DragUI");
        Play.Click("DragPanel/SaveGame");
        Assert.True(Play.Shown("Panel"));
        Other("Fix");
        Assert.Equal("修复完成", Play.Tip);
        Assert.Equal("法宝", Me.equipmentlist[10].type);
        Assert.True(Play.Saved().equipmentlist[10].use);
        Me.equipmentlist[10] = new Equipment();
        Other("Fix");
        Assert.True(Me.equipmentlist[10].use);
    }
}
