// What Unity's scene files held: which GameObjects exist, which of the game's components sit on them, which
// inspector fields point where, which panels start hidden, the children that the scripts count or take by
// index, the labels the scripts read, and the close buttons wired in the inspector. Everything else is
// created when a script first finds it.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Main calls this before the first Host.Load, so the names here are the ones loads ask for,
    /// such as "Start 2", which HelloBmob.ReadGame loads to apply a cloud save.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Loading", BuildLoading);
        Host.RegisterScene("Start 2", BuildStart2);
    }

    static void BuildLoading()
    {
        GameObject canvas = UIRoot();
        Loading loading = canvas.AddComponent<Loading>();
        // Slider, Percent and Tip are found under the canvas and handed to Loading's public
        // fields, as the inspector references would be.
        loading.slider = canvas.transform.Find("Slider").GetComponent<Slider>();
        loading.percent = canvas.transform.Find("Percent").GetComponent<Text>();
        loading.toolTip = canvas.transform.Find("Tip").GetComponent<Text>();
        loading.toolTip.text = "加载中请稍候...";
        // The result is discarded; the lookup is made only for the Tip2 label it leaves under the
        // canvas.
        canvas.transform.Find("Tip2").GetComponent<Text>();
    }

    /// <summary>
    /// Each scene's UI hangs off one object named Canvas, and the scripts' paths, such as
    /// HelloBmob's "RollTip", are relative to it.
    /// </summary>
    static GameObject UIRoot()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        return canvas;
    }

    static void BuildStart2()
    {
        GameObject camera = new GameObject("Main Camera");
        // Camera.main finds the camera by this tag, and HelloBmob reaches GetNetTime through
        // Camera.main for reward expiry and signing in, so the tag and the component must stay on
        // this object.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<GetNetTime>();

        GameObject canvas = UIRoot();
        Transform ui = canvas.transform;
        // children that the scripts take by index: GetChild(i + 2) for 12 buttons after two others
        foreach (string shop in new[] { "Other/Event/ShopMan", "DragPanel2/ShopMan" })
        {
            Close(ui, shop);
            // Discarded lookup made for the count it leaves: index 13 is the last of the 12
            // buttons the scripts take as GetChild(i + 2), i from 0 to 11.
            ui.Find(shop).GetChild(13);
        }
        ui.Find("DragPanel2/ChangeStone").GetChild(5);
        // In the same way ChangeStone is given children 0 to 5 and Question children 0 to 19.
        ui.Find("Role/Question").GetChild(19);
        ui.Find("Role/Question/State");
        for (int i = 0; i < 9; i++) ui.Find("Role/TheHeart/HeartItem (" + i + ")");
        for (int i = 0; i < 3; i++) ui.Find("Fight/Collection/CopyItem" + i + "/Button").gameObject.SetActive(false);
        ui.Find("Fight/Collection/CopyItem0/Text").GetComponent<Text>().text = "云罗山脉";
        ui.Find("Fight/Collection/CopyItem1/Text").GetComponent<Text>().text = "玄灵峡谷";
        ui.Find("Fight/Collection/CopyItem2/Text").GetComponent<Text>().text = "月牙湖";
        ui.Find("Panel/Text").GetComponent<Text>().text = "数据异常，请到 其他-修复 修复后再试";
        ui.Find("TopPanel/HelpPanel/Text").GetComponent<Text>().text = "精力每秒恢复，离线期间也可以恢复精力，在背包中使用食物可以恢复精力\n挑战关卡中的每个怪物需要消耗60点精力，副本需要消耗1200点精力，BOSS需要消耗1500点精力，秘境每天只有一次的挑战机会且不消耗精力\n心法使用经验和金币提升，心法书和技能书在背包中使用\n打造装备需要棉布，强化需要强化石，宝石可以镶嵌和合成\n商城使用元宝购买物品\n35级才可以签到，每天一次\n云存档可以把角色保存到云端，清号之后读档即可找回";
        foreach (string panel in new[] { "TopPanel/SettingPanel", "TopPanel/HelpPanel", "TopPanel/RankingPanel", "TopPanel/BGClick", "DragPanel", "DragPanel2/ChangeStone", "DragPanel2/QueryDrop", "ShowObject", "Fight/CopyDialog", "Fight/ClearUp", "Role/State/BGClick", "Role/Blessing/VIPViewPanel", "Role/ShowHeart", "Role/ShowSkill", "Other/Make/SelectEquipment", "Other/Make/SelectGems", "Panel" })
            Close(ui, panel);
        // This runs before any game component is added, so components put on these objects
        // afterwards, such as Ranking on TopPanel/RankingPanel, land on inactive objects and, as
        // Engine.Added shows, get no Awake or OnEnable until the panel is shown.
        foreach (string hidden in new[] { "Tip", "TopPanel/SettingPanel", "Panel", "Occlusion", "BlackBG", "StartGame", "SelectArt", "ShowObject", "DragPanel", "DragPanel2/ShopMan", "DragPanel2/ChangeStone", "DragPanel2/QueryDrop", "TopPanel/BGClick", "TopPanel/HelpPanel", "TopPanel/RankingPanel", "Fight/Tip", "Fight/ClearUp", "Fight/CopyDialog", "Fight/BGClick", "Fight/NormalLevel", "Fight/Copy", "Fight/Fam", "Fight/BOSS", "Fight/Collection", "Other/Make", "Other/About", "Other/Set", "Other/Event", "Other/Fix", "Other/Make/SelectEquipment", "Other/Make/SelectGems", "Other/Make/SelectGems/Compose", "ShowObject/IntensifyEquipment", "ShowObject/IntensifyEquipment/AddPanel", "ShowObject/InlayEquipment", "ShowObject/InlayEquipment/SelectGem", "ShowObject/InscriptionEquipment", "Role/State/BGClick", "Role/Blessing/VIPViewPanel", "Role/TheHeart", "Role/Skill", "Role/Skill/SkillList", "Role/Blessing", "Role/Icon", "Role/Achievement", "Role/ShowHeart", "Role/ShowSkill", "Role/Question" })
            ui.Find(hidden).gameObject.SetActive(false);

        // HelloBmob must sit on the canvas, because it finds RollTip and Fight/BigLog/Text under
        // its own transform; go is the Tip window that ShowTip activates.
        HelloBmob bmob = canvas.AddComponent<HelloBmob>();
        bmob.go = ui.Find("Tip").gameObject;
        canvas.AddComponent<LoadConfig>();
        canvas.AddComponent<TTest>();
        // HelloBmob and Shop reach the knapsack, shop and ranking list only through these
        // UIManager fields.
        UIManager manager = canvas.AddComponent<UIManager>();
        manager.knapsack = ui.Find("Article").gameObject.AddComponent<Knapsack>();
        manager.shop = ui.Find("Shop").gameObject.AddComponent<Shop>();
        manager.ranklist = ui.Find("TopPanel/RankingPanel").gameObject.AddComponent<Ranking>();
        ui.Find("Fight").gameObject.AddComponent<StartBattle>();
        ui.Find("Fight/Collection").gameObject.AddComponent<CollectionR>();
        ui.Find("Other").gameObject.AddComponent<Other>();
        // Other/Fix is already hidden and Fixed is also disabled, so Start runs only once the
        // panel is shown and the component enabled.
        ui.Find("Other/Fix").gameObject.AddComponent<Fixed>().enabled = false;
        ui.Find("TopPanel/SettingPanel").gameObject.AddComponent<Setting>();
        ui.Find("DragUI").gameObject.AddComponent<DragUI>();
        FindAccount account = ui.Find("TopPanel/SettingPanel/FindAccount").gameObject.AddComponent<FindAccount>();
        account.input = ui.Find("TopPanel/SettingPanel/FindAccount/InputField").GetComponent<InputField>();
    }

    /// <summary>The panel's close button, wired in the inspector.</summary>
    static void Close(Transform ui, string panel)
    {
        GameObject target = ui.Find(panel).gameObject;
        // The listener captures this call's target, so each Close button hides only the panel it
        // was wired for.
        target.transform.Find("Close").GetComponent<Button>().onClick.AddListener(() => target.SetActive(false));
    }
}
