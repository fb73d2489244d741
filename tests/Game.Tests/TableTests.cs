/*
 * Checks that the config tables come through LoadConfig complete and consistent, then plays a new
 * character through the first maps. Rows reads a raw table from Resources and splits it on '#', so
 * counts can be compared against LoadConfig's collections; the tests skip three leading rows for
 * monsters and props and two for maps, and ignore blank rows. Cross-references from maps, drops,
 * sign-in and card rewards are resolved through GetMonster and GetItem.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The data tables as the game loads them, and a new character's first levels on them.</summary>
public class TableTests
{
    private static string[] Rows(string table) => Resources.Load<TextAsset>("Config/" + table).text.Split('#');

    [Fact]
    public void TablesLoadWholeThroughLoadConfig()
    {
        Play.Start();
        LoadConfig config = UIManager.manager.Loadconfig;
        Assert.Equal(Rows("MonsterTable").Skip(3).Count(r => r.Trim().Length > 0), config.monster.Count);
        Assert.Equal(Rows("BaseProp").Skip(3).Count(r => r.Trim().Length > 0), config.library.Count);
        Assert.Equal(Rows("BaseMap").Skip(2).Count(r => r.Trim().Length > 0), config.map.Count);
        // Level keys are strings, so each of 1 to 300 is looked up as its decimal text.
        Assert.All(Enumerable.Range(1, 300), level => Assert.True(config.levelup.ContainsKey(level.ToString())));
        Player player = Play.Player;
        Heart[] hearts = { player.heart1, player.heart2, player.heart3, player.heart4, player.heart5, player.heart6, player.heart7, player.heart8, player.heart9 };
        // Nine hearts with four skills each give 36 skills, so 36 distinct names means no two
        // skills share a name.
        Assert.Equal(36, hearts.SelectMany(h => new[] { h.skill1, h.skill2, h.skill3, h.skill4 }).Select(s => s.nickName).Distinct().Count());
        Assert.Equal("基本剑术", player.heart1.skill1.nickName);
        // Each monster key must come back from GetMonster as a monster with that same id.
        Assert.All(config.monster.Keys, id => Assert.Equal(id, config.GetMonster(id).id));
    }

    [Fact]
    public void DropsMapsSignInAndShopItemsResolveToTheLibrary()
    {
        Play.Start();
        LoadConfig config = UIManager.manager.Loadconfig;
        // Maps with level 999 or above are left out.
        foreach (Map map in config.map.Where(m => m.level < 999))
            foreach (string group in map.monsterID.Split('+'))
                Assert.NotNull(config.GetMonster(group.Split('/')[0]));
        IEnumerable<string> drops = config.monster.Keys.SelectMany(id => config.GetMonster(id).droplist).Where(d => d.Length > 0).Select(d => d.Split('*')[0]);
        // A drop entry is the id before '*'; ids from "70000" to "70007", compared ordinally, may
        // be missing from the library.
        Assert.All(drops, id => Assert.True(config.library.ContainsKey(id) || string.CompareOrdinal(id, "70000") >= 0 && string.CompareOrdinal(id, "70007") <= 0, id));
        string[] signIn = { "6001334", "6001336", "6001362" };
        Assert.All(signIn.Concat(Enumerable.Range(6001394, 10).Select(i => i.ToString())), id => Assert.NotNull(UIManager.manager.GetItem(id, 1)));
        // From the second row of Card, the two leading columns are skipped and the next 31 ids
        // must each resolve.
        Assert.All(Rows("Card")[1].Split(',').Skip(2).Take(31), id => Assert.NotNull(UIManager.manager.GetItem(id, 1)));
        Assert.Contains(config.library.Values, item => item.getInShop > 0 && item.YBprice > 0);
    }

    [Fact]
    public void LibraryItemsComeOutAsCopies()
    {
        Play.Start();
        Item bread = UIManager.manager.GetItem("面包");
        bread.count = 99;
        // GetItem returns a new object on each call, so changing one copy's count leaves later
        // copies at 1.
        Assert.NotSame(bread, UIManager.manager.GetItem("面包"));
        Assert.Equal(1, UIManager.manager.GetItem("面包").count);
    }

    [Fact]
    public void NewCharacterFightsToLevelTenAndJoinsASect()
    {
        Play.NewCharacter();
        Play.Click("DownFunction/Fight");
        // At most 30 rounds, ending early once level 10 is reached.
        for (int round = 0; round < 30 && Play.Player.level < 10; round++)
        {
            Play.Click("UpFunction/FunctionBar_Fight/Button");
            // Picks the last of the 12 map entries whose required level, the number after ':', is
            // at most the player's level; an entry with no text counts as 999. With requirements
            // 1, 5 and 10 at level 6, index 1 is chosen.
            int map = Enumerable.Range(0, 12).Last(i => float.Parse(Play.Text("Fight/NormalLevel/NormalLevelItem" + i + "/Text (1)")?.Split(':')[1] ?? "999") <= Play.Player.level);
            Play.Click("Fight/NormalLevel/NormalLevelItem" + map);
            Play.Click("Fight/Tip/Sure");
            Play.Wait(20);
            Play.Click("Fight/BGClick/Return");
        }
        Assert.True(Play.Player.level >= 10);
        Assert.True(Play.Shown("SelectArt"));
        // The Water choice is the one expected to give Art.TianShan.
        Play.Click("SelectArt/SelectArt/Water");
        Play.Click("SelectArt/SureJoin/Sure");
        Assert.Equal(Art.TianShan, Play.Player.art);
        Assert.Equal("门派:天山", Play.Text("Top/art"));
        // Every item gained along the way must still resolve in the library.
        Assert.True(UIManager.manager.knapsack.itemList.All(item => UIManager.manager.GetItem(item.id, 1) != null));
    }
}
