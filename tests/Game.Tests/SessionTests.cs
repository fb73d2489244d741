/*
 * Drives the game as xUnit facts through the Play and Host helpers: each test starts or loads a
 * scene, clicks and types into UI objects named by slash-separated paths, waits on game time, then
 * checks the player object, saved prefs, shown panels and tips. Most tests begin from
 * Play.NewCharacter. The continue test instead saves, then restarts from the folder named by
 * GAME_DATA_DIR to read that save back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1–11: loading, making and keeping a character, the settings panel, the tabs and the top bar.</summary>
public class SessionTests
{
    [Fact]
    public void LoadingClimbsToFullThenEntersStart2()
    {
        Play.Start();
        Host.Load("Loading");
        List<int> percents = new List<int>();
        // Loops until a UIManager exists and its transform is Host.Root, the point where the
        // loading scene has handed over.
        while (UIManager.manager == null || Host.Root != UIManager.manager.transform)
        {
            Play.Wait(0.02f);
            string percent = Play.Text("Percent");
            if (percent != null) percents.Add(int.Parse(percent.TrimEnd('%')));
            // Only samples that showed a percent count toward the cap, so a loader that keeps
            // showing progress but never finishes fails after 200 samples instead of hanging.
            Assert.True(percents.Count < 200);
        }
        Assert.Equal(100, percents.Last());
        // A list equal to its own sorted copy never goes down: 10, 40, 40, 100 passes, while 10,
        // 50, 30 fails.
        Assert.Equal(percents.OrderBy(p => p), percents);
        Assert.True(Play.Shown("StartGame"));
    }

    [Fact]
    public void LoadingShowsARandomTip()
    {
        Play.Start();
        Host.Load("Loading");
        Play.Wait(0.1f);
        // The tip must keep the fixed prefix and add something after it, which is the randomly
        // chosen part.
        Assert.StartsWith("加载中请稍候...", Play.Text("Tip2"));
        Assert.True(Play.Text("Tip2").Length > "加载中请稍候...".Length);
    }

    [Fact]
    public void NewCharacterGetsCloudIdArtifactAndSword()
    {
        Play.NewCharacter("小明", false);
        Assert.Equal(HelloBmob.mbu.objectId, Play.Player.id);
        Assert.False(Play.Player.sex);
        Assert.Equal("小明", Play.Player.nickName);
        // Slot 10 of equipmentlist holds the artifact, and it must already be in use;
        // SaveIsRefusedWithoutArtifact depends on this slot.
        Assert.True(Play.Player.equipmentlist[10].use);
        Assert.Equal("法宝", Play.Player.equipmentlist[10].type);
        Assert.Contains(UIManager.manager.knapsack.equipmentList, e => e.type == "宝剑");
        Assert.NotEmpty(PlayerPrefs.GetString("PlayerInformation"));
        Assert.Contains("Lv.1 小明", Play.Text("Top/nickname"));
    }

    /// <summary>
    /// The empty name and the eight-character name fall outside the one-to-seven length rule; "a
    /// b!" has the right length but contains a space and '!'.
    /// </summary>
    [Theory]
    [InlineData("", "昵称长度最少一个字符最多七个")]
    [InlineData("一二三四五六七八", "昵称长度最少一个字符最多七个")]
    [InlineData("a b!", "昵称只能是中文，英文字母和数字及下划线")]
    public void BadNicknamesAreRefused(string name, string tip)
    {
        Play.Start();
        Play.Type("StartGame/SureNickname/InputFieldName", name);
        Play.Click("StartGame/Enter");
        Play.Wait(0.5f);
        Assert.Contains(tip, Play.RollTips);
        Assert.True(Play.Shown("StartGame/Enter"));
        // An empty id shows that no character was created.
        Assert.True(string.IsNullOrEmpty(Play.Player.id));
    }

    [Fact]
    public void ContinueBringsBackSaveBagAndOfflineEnergy()
    {
        Play.NewCharacter("回来了");
        // The folder is read before the restart so the second Start loads the same save.
        string folder = System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Play.Player.level = 12;
        Play.Player.energy = 1000;
        Play.Give("面包", 3);
        GetNetTime time = Camera.main.GetComponent<GetNetTime>();
        // Moving dt back one hour before saving is what the reload below reports as one hour
        // offline.
        time.dt = time.dt.AddHours(-1);
        Play.Click("DragUI");
        Play.Click("DragPanel/SaveGame");
        Assert.Contains("保存完毕", Play.RollTips);

        Play.Start(folder);
        Assert.False(UIManager.newgame);
        Assert.Equal("回来了", Play.Player.nickName);
        Assert.Equal(12, Play.Player.level);
        Assert.Equal(3, Play.Count("面包"));
        Assert.Contains(UIManager.manager.knapsack.equipmentList, e => e.type == "宝剑");
        Assert.Contains("离线1小时", Play.RollTips);
        // Energy must end above the 1000 set before saving plus 3500.
        Assert.True(Play.Player.energy > 1000 + 3500);
        Assert.Contains("获得精力", Play.Tip);
    }

    [Fact]
    public void SaveIsRefusedWithoutArtifact()
    {
        Play.NewCharacter();
        Play.Player.level = 5;
        // An empty Equipment in slot 10 leaves the character without an artifact.
        Play.Player.equipmentlist[10] = new Equipment();
        Play.Click("DragUI");
        Play.Click("DragPanel/SaveGame");
        Assert.True(Play.Shown("Panel"));
        // The saved level is still 1 from creation, so the level 5 set above was never written.
        Assert.Equal(1, Play.Saved().level);
    }

    [Fact]
    public void ExitPressedTwiceSavesAndQuits()
    {
        Play.NewCharacter();
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/Exit");
        Assert.False(Host.QuitRequested);
        Assert.Contains("再次点击", Play.Tip);
        // The level is changed between the two presses to show that the second press saves the
        // current state.
        Play.Player.level = 3;
        Play.Click("TopPanel/SettingPanel/Exit");
        Assert.True(Host.QuitRequested);
        Assert.Equal(3, Play.Saved().level);
    }

    [Fact]
    public void ClearAccountNeedsTheWordsThenStartsOver()
    {
        Play.NewCharacter("旧号");
        Play.Click("Top/SettingPanel");
        Play.Click("TopPanel/SettingPanel/ClearAll");
        // With the input empty, the first confirm only gets the reconsider tip.
        Play.Click("TopPanel/BGClick/Sure");
        Assert.Equal("再考虑一下吧", Play.Tip);
        // A partial phrase is refused with a tip quoting the full phrase.
        Play.Type("TopPanel/BGClick/InputField", "清号");
        Play.Click("TopPanel/BGClick/Sure");
        Assert.Contains("我要清号", Play.Tip);
        Play.Type("TopPanel/BGClick/InputField", "我要清号");
        Play.Click("TopPanel/BGClick/Sure");
        Assert.Null(HelloBmob.mbu);
        Assert.Empty(PlayerPrefs.GetString("PlayerInformation"));
        // Clearing and re-creating the account are split in time: right after the confirm the
        // account is null, and after three seconds a new game and account exist.
        Play.Wait(3);
        Assert.True(UIManager.newgame);
        Assert.True(Play.Shown("StartGame"));
        Assert.NotNull(HelloBmob.mbu);
    }

    [Fact]
    public void AccountCodeComesFromTheDevice()
    {
        Play.NewCharacter();
        Play.Click("Top/SettingPanel");
        Play.Wait(0.1f);
        // Substring(3, 21) keeps indices 3 through 23 of the encrypted device identifier.
        Assert.Equal(EncryptionCode.Encrypt(SystemInfo.deviceUniqueIdentifier).Substring(3, 21), Play.Text("TopPanel/SettingPanel/FindAccount/InputField/Text"));
    }

    [Fact]
    public void HelpOpensTheHelpPanel()
    {
        Play.NewCharacter();
        Play.Click("Top/SettingPanel");
        Assert.False(Play.Shown("TopPanel/HelpPanel"));
        Play.Click("TopPanel/SettingPanel/Help");
        Assert.True(Play.Shown("TopPanel/HelpPanel"));
        Assert.Contains("挑战关卡中的每个怪物需要消耗60点精力", Play.Text("TopPanel/HelpPanel/Text"));
    }

    [Fact]
    public void TabsShowTheirPageAndBar()
    {
        Play.NewCharacter();
        foreach (string tab in new[] { "Fight", "Article", "Shop", "Other", "Role" })
        {
            Play.Click("DownFunction/" + tab);
            foreach (string other in new[] { "Fight", "Role", "Article", "Shop", "Other" })
            {
                // Exactly one page and one bar may show, and they must belong to the tab just
                // clicked.
                Assert.Equal(tab == other, Play.Shown(other));
                Assert.Equal(tab == other, Play.Shown("UpFunction/FunctionBar_" + other));
            }
        }
    }

    [Fact]
    public void TopBarDetailsAndEnergyRegeneration()
    {
        Play.NewCharacter("看看");
        Assert.Equal("元宝:50000", Play.Text("Top/magiccoin"));
        Play.Click("Top/DetailInfo");
        Assert.Contains("昵称：看看", Play.Text("Role/State/BGClick/Left"));
        Assert.Contains("ID：" + Play.Player.id, Play.Text("Role/State/BGClick/Right"));
        Play.Player.energy = 100;
        Play.Wait(5);
        // Five seconds starting from 100 must land between 104 and 106, about one point a second
        // with slack for timing.
        Assert.InRange(Play.Player.energy, 104, 106);
    }
}
