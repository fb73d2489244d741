/*
 * Holds the player's item stacks and unworn equipment, and drives the bag page and the shared
 * ShowObject panel. OpenKnapsack draws twelve grids per page from the current list, and each grid
 * opens ShowItem or ShowEquipment. Those fill the panel through ShowPanel and wire its buttons
 * with Listen. Every change goes through AddItem, AddEquipment or UseEquipment, which end in
 * Refresh so an open page redraws at the same tab and page. The type, page and shown fields are
 * the state that paging and panel reuse depend on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背包：道具与装备
/// </summary>
public class Knapsack : MonoBehaviour
{
    /// <summary>
    /// Stacks keyed by id: AddItem merges into an existing stack rather than adding a second entry
    /// with the same id.
    /// </summary>
    public List<Item> itemList = new List<Item>();
    /// <summary>
    /// Unworn pieces only; UseEquipment moves a piece between this list and the player's slot
    /// array.
    /// </summary>
    public List<Equipment> equipmentList = new List<Equipment>();

    /// <summary>
    /// Read by the Up and Down listeners at click time, so paging stays on whichever tab was last
    /// opened.
    /// </summary>
    private int type = 1;           //1道具 2装备
    private int page = 1;
    /// <summary>
    /// Compared by reference in ShowPanel to tell whether a different object is now being shown.
    /// </summary>
    private object shown;           //面板上正在显示的物品
    /// <summary>
    /// Every toggleable button on ShowObject; ShowPanel hides each one not requested, so a button
    /// missing here is never shown or hidden by it.
    /// </summary>
    private static readonly string[] panelButtons = { "Use", "Wear", "TakeOff", "Sell", "Lock", "Intensify", "Inlay", "Inscription", "Buy" };

    public void Register(Transform tran)
    {
        // Each tab opens at page 1; Up and Down pass page minus or plus one and rely on
        // OpenKnapsack clamping, so clicking past the first or last page just redraws the same
        // page.
        Listen(tran.Find("Article/Items"), () => OpenKnapsack(true, 1, 1));
        Listen(tran.Find("Article/Equipments"), () => OpenKnapsack(true, 2, 1));
        Listen(tran.Find("Article/Up"), () => OpenKnapsack(true, type, page - 1));
        Listen(tran.Find("Article/Down"), () => OpenKnapsack(true, type, page + 1));
        // paths and labels are parallel arrays of twelve entries: label i goes on the button at
        // path i, so both must change together.
        string[] paths = { "Article/Items", "Article/Equipments", "Article/Up", "Article/Down", "ShowObject/Use", "ShowObject/Wear", "ShowObject/TakeOff", "ShowObject/Sell", "ShowObject/Lock", "ShowObject/Intensify", "ShowObject/Inlay", "ShowObject/Inscription" };
        string[] labels = { "道具", "装备", "上一页", "下一页", "使用", "穿戴", "卸下", "出售", "加锁", "强化", "镶嵌", "刻铭" };
        for (int i = 0; i < paths.Length; i++)
        {
            UIManager.manager.UseText(tran.Find(paths[i]), labels[i]);
        }
    }

    /// <summary>
    /// Adds or removes count units of an item and logs the change under the given numeric code, but
    /// only when the bag actually changes. Null items and counts of zero or less are ignored.
    /// </summary>
    public void AddItem(Item item, bool add, int count, int log)
    {
        if (item == null || count <= 0)
        {
            return;
        }
        Player player = StartBattle.player;
        // Matching is by id only, so any item with the same id joins the same stack whatever its
        // other fields hold.
        Item have = itemList.FirstOrDefault(t => t.id == item.id);
        if (add)
        {
            // An existing stack grows even when the bag is full, because capacity only limits new
            // stacks: with maxItemBagCount 50 and 50 stacks, more bread still merges into the
            // bread stack.
            if (have != null)
            {
                have.count += count;
            }
            else
            {
                //背包满了先按设置自动清理宝石
                if (itemList.Count >= player.log.maxItemBagCount)
                {
                    UIManager.manager.tran.Find("Other").GetComponent<Other>().ClearGems(true);
                }
                // Checked again because the gem clearing may not free a slot; if still full,
                // nothing is logged or refreshed.
                if (itemList.Count >= player.log.maxItemBagCount)
                {
                    HelloBmob.manager.ShowTip("道具背包已满\n" + item.nickName + "无法放入背包");
                    return;
                }
                // The stored stack is what DepthClone.Clone returns through ref, with its count
                // set to the amount added rather than the count the passed item carries.
                Item copy = item;
                DepthClone.Clone(ref copy);
                copy.count = count;
                itemList.Add(copy);
            }
        }
        else
        {
            // Removing an item that isn't in the bag does nothing and logs nothing.
            if (have == null)
            {
                return;
            }
            have.count -= count;
            // Taking more than the stack holds still just drops the stack: removing 5 from a stack
            // of 3 removes the entry.
            if (have.count <= 0)
            {
                itemList.Remove(have);
            }
        }
        // The code is stored as text together with the count and the add flag.
        player.GetBuylog().LogADD(log.ToString(), count, add);
        Refresh();
    }

    /// <summary>
    /// Adds a piece unless the bag is still full after auto-clearing; removal drops every entry
    /// with the piece's id.
    /// </summary>
    public void AddEquipment(Equipment equipment, bool add = true)
    {
        if (add)
        {
            if (EquipmentFull())
            {
                return;
            }
            equipmentList.Add(equipment);
        }
        else
        {
            equipmentList.RemoveAll(t => t.id == equipment.id);
        }
        Refresh();
    }

    //装备背包满了先按设置自动清理装备
    private bool EquipmentFull()
    {
        // Same two-step pattern as item stacks: clear by the player's setting once the count
        // reaches maxBagCount, then refuse only if it is still at or above it. True means the
        // caller must not add.
        float max = StartBattle.player.log.maxBagCount;
        if (equipmentList.Count >= max)
        {
            UIManager.manager.tran.Find("Other").GetComponent<Other>().ClearEquipment(true);
        }
        if (equipmentList.Count >= max)
        {
            HelloBmob.manager.ShowTip("装备背包已满");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wears or takes off a piece; its madeType is the index into player.equipmentlist. Wearing
    /// needs no capacity check since the bag loses the piece before it may gain the replaced one;
    /// taking off does, and the TakeOff listener checks it first.
    /// </summary>
    public void UseEquipment(Equipment equipment, bool use)
    {
        Player player = StartBattle.player;
        int slot = (int)equipment.madeType;
        Equipment old = player.equipmentlist[slot];
        // Done in both directions so the piece is never listed twice; on take-off it is added back
        // below.
        equipmentList.RemoveAll(t => t.id == equipment.id);
        if (use)
        {
            equipment.use = true;
            player.equipmentlist[slot] = equipment;
            // Only a replaced piece whose use flag is set goes back to the bag; any other entry in
            // the slot is simply overwritten.
            if (old != null && old.use)
            {
                old.use = false;
                equipmentList.Add(old);
            }
            HelloBmob.manager.ShowRollTip("穿戴 " + equipment.NewName() + equipment.nickName);
        }
        else
        {
            // The slot is reset to a new Equipment only if it holds this very piece by id, so
            // taking off a piece not in its slot leaves the slot alone.
            if (old != null && old.id == equipment.id)
            {
                player.equipmentlist[slot] = new Equipment();
            }
            equipment.use = false;
            equipmentList.Add(equipment);
            HelloBmob.manager.ShowRollTip("卸下 " + equipment.NewName() + equipment.nickName);
        }
        // Closes the panel (open is false), then refreshes the top bar, saves and redraws the
        // list.
        ShowEquipment(false, equipment, null, ItemState.OnBody);
        UIManager.manager.UpdateTopUI(true, true);
        UIManager.manager.SaveGame(false, true);
        Refresh();
    }

    /// <summary>
    /// Shows a piece on the shared panel, or closes it when open is false or the piece is null. The
    /// TakeOff entry is null for madeType above 7, and a null names no panel button, so it never
    /// shows.
    /// </summary>
    public void ShowEquipment(bool open, Equipment equipment, Equipment compare, ItemState state, bool b = false, bool preview = false)
    {
        if (!open || equipment == null)
        {
            UIManager.manager.tran.Find("ShowObject").gameObject.SetActive(false);
            return;
        }
        //预览不显示按钮；特殊装备(时装、坐骑、法宝、暗器)不能卸下
        string[] buttons = preview ? new string[0]
            : state == ItemState.OnBody ? new[] { equipment.madeType <= 7 ? "TakeOff" : null, "Intensify", "Inlay", "Inscription" }
            : state == ItemState.Knapsack ? new[] { "Wear", "Sell", "Lock" } : new string[0];
        // Comparison text appears only when the slot's piece is actually worn, and uses the
        // on-body description so its gems are listed.
        string other = compare != null && compare.use ? "当前穿戴:" + EquipmentName(compare) + "\n" + Describe(compare, true) : string.Empty;
        Transform panel = ShowPanel(equipment, EquipmentName(equipment), Describe(equipment, state == ItemState.OnBody), other, buttons);
        Transform tran = UIManager.manager.tran;
        // Listeners are set on every call, even on buttons ShowPanel just hid; Listen replaces the
        // earlier ones so each button acts on the piece now shown.
        Listen(panel.Find("TakeOff"), () =>
        {
            // Taking off adds to the bag, so it is blocked while the bag is still full after
            // auto-clearing.
            if (!EquipmentFull())
            {
                UseEquipment(equipment, false);
            }
        });
        Listen(panel.Find("Intensify"), () =>
        {
            equipment.Intensify(tran, itemList);
            // Hooks the strengthening window's confirm button so the panel redraws with the new
            // stats once it is pressed.
            RefreshAfter("ShowObject/IntensifyEquipment/Sure", equipment);
        });
        Listen(panel.Find("Inlay"), () => equipment.Inlay(tran, itemList));
        Listen(panel.Find("Inscription"), () =>
        {
            equipment.Inscription(tran, itemList);
            RefreshAfter("ShowObject/InscriptionEquipment/Sure", equipment);
        });
        Listen(panel.Find("Wear"), () => UseEquipment(equipment, true));
        Listen(panel.Find("Sell"), () =>
        {
            equipment.Recovery();
            // Recovery decides whether the piece leaves the bag; the panel closes only if it did,
            // so a refused sale, such as a locked piece, leaves the panel open.
            if (!equipmentList.Contains(equipment))
            {
                ShowEquipment(false, equipment, null, state);
            }
        });
        Listen(panel.Find("Lock"), () =>
        {
            equipment.lockItem = !equipment.lockItem;
            // Redrawn with the same arguments so the Lock label flips, then saved, and the list
            // redrawn to add or drop the lock marker.
            ShowEquipment(true, equipment, compare, state, b, preview);
            UIManager.manager.SaveGame(false, true);
            Refresh();
        });
        // The label names what a click would do: 解锁 when locked, 加锁 otherwise.
        panel.Find("Lock").GetComponentInChildren<Text>().text = equipment.lockItem ? "解锁" : "加锁";
    }

    //强化、刻铭确认之后刷新面板上的装备（装备碎了则面板已关闭）
    private void RefreshAfter(string sure, Equipment equipment)
    {
        // The redraw runs only while the piece's use flag is still set, so a piece that stopped
        // being worn is not shown again.
        UIManager.manager.tran.Find(sure).GetComponent<Button>().onClick.AddListener(() =>
        {
            if (equipment.use)
            {
                ShowEquipment(true, equipment, null, ItemState.OnBody);
            }
        });
    }

    private string EquipmentName(Equipment equipment)
    {
        // The colour's quality level is the count of ★ in qualityName: "★★★☆☆☆☆☆☆" gives 3.
        return HelloBmob.manager.GetQualityColor(false, equipment.qualityName.Count(t => t == '★'), equipment.NewName() + equipment.nickName);
    }

    //装备的品质、等级、类型和不为0的属性
    private string Describe(Equipment e, bool onBody)
    {
        StringBuilder sb = new StringBuilder();
        // Level is cast to int for display, so 40.7 shows as 40.
        sb.Append("品质:" + e.qualityName + "\n等级:" + (int)e.level + "\n类型:" + e.type);
        var atts = new (string, float)[]
        {
            ("基础攻击", e.baseAttack), ("基础防御", e.baseDefence), ("基础生命", e.baseHp), ("基础命中", e.baseHitrate), ("基础闪避", e.baseDodge), ("基础暴击", e.baseCrit),
            ("强化攻击", e.intensifyAttack), ("强化防御", e.intensifyDefence), ("强化生命", e.intensifyHp), ("强化命中", e.intensifyHitrate), ("强化闪避", e.intensifyDodge), ("强化暴击", e.intensifyCrit),
            ("攻击", e.attack), ("防御", e.defence), ("生命", e.maxHp), ("命中", e.hitRate), ("闪避", e.dodge), ("暴击", e.crit), ("暴抗", e.critRisistance), ("暴伤", e.critTime),
            ("金攻", e.goldAttack), ("木攻", e.woodAttack), ("水攻", e.waterAttack), ("火攻", e.fireAttack), ("土攻", e.earthAttack),
            ("金防", e.goldDefence), ("木防", e.woodDefence), ("水防", e.waterDefence), ("火防", e.fireDefence), ("土防", e.earthDefence),
            ("力量", e.strongPoint), ("体力", e.healthPoint), ("耐力", e.staminaPoint), ("身法", e.bodyPoint), ("所有属性", e.allPoint),
            ("强化等级", e.intensifyLevel)
        };
        // Zero attributes are left out; the rest use "0.##", so 12.345 shows as 12.35 and 5 as 5.
        foreach (var att in atts)
        {
            if (att.Item2 != 0)
            {
                sb.Append("\n" + att.Item1 + ":" + att.Item2.ToString("0.##"));
            }
        }
        if (e.inscription == 1)
        {
            sb.Append("\n已刻铭");
        }
        List<List<Item>> holelist = StartBattle.player.holelist;
        // Gems are listed only for a worn piece in the on-body view, only when holelist has an
        // entry at its madeType, and only gems whose use flag is set.
        if (onBody && e.use && holelist != null && e.madeType < holelist.Count)
        {
            foreach (Item gem in holelist[(int)e.madeType].Where(t => t.use))
            {
                sb.Append("\n宝石:" + HelloBmob.manager.GetQualityColor(false, gem.quality, gem.nickName));
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// 打开物品面板，只显示给出的按钮（商店也用）
    /// </summary>
    internal Transform ShowPanel(object target, string name, string info, string compare, params string[] buttons)
    {
        // Fills the shared panel and returns it so callers can wire its buttons. Names in buttons
        // that aren't in panelButtons have no effect.
        Transform panel = UIManager.manager.tran.Find("ShowObject");
        //换了物品就关掉上一件的强化、镶嵌、刻铭窗口
        if (!panel.gameObject.activeSelf || shown != target)
        {
            panel.Find("IntensifyEquipment").gameObject.SetActive(false);
            panel.Find("InlayEquipment").gameObject.SetActive(false);
            panel.Find("InscriptionEquipment").gameObject.SetActive(false);
        }
        // Recorded after the check, so the next call compares against this target.
        shown = target;
        panel.gameObject.SetActive(true);
        panel.Find("Name").GetComponent<Text>().text = name;
        panel.Find("Info").GetComponent<Text>().text = info;
        panel.Find("Compare").GetComponent<Text>().text = compare;
        foreach (string button in panelButtons)
        {
            // Each panel button is shown exactly when requested, so buttons from the previous
            // target never linger.
            panel.Find(button).gameObject.SetActive(buttons.Contains(button));
        }
        return panel;
    }

    /// <summary>
    /// Earlier listeners are cleared before adding, so repeated opens never stack handlers that act
    /// on an older target.
    /// </summary>
    internal static void Listen(Transform button, UnityEngine.Events.UnityAction action)
    {
        Button b = button.GetComponent<Button>();
        b.onClick.RemoveAllListeners();
        b.onClick.AddListener(action);
    }

    /// <summary>
    /// Draws one page of the given tab (1 items, 2 equipment), or hides the bag when open is false.
    /// </summary>
    public void OpenKnapsack(bool open, int type, int page)
    {
        if (!open)
        {
            gameObject.SetActive(false);
            return;
        }
        Player player = StartBattle.player;
        int count = type == 1 ? itemList.Count : equipmentList.Count;
        // Twelve grids per page and at least one page: 25 entries give ceil(2.08) = 3 pages, and 0
        // entries give 1. The requested page is clamped, so page 4 of 3 shows page 3 and page 0
        // shows page 1.
        int maxpage = System.Math.Max(1, Mathf.CeilToInt(count / 12f));
        this.type = type;
        this.page = Mathf.Clamp(page, 1, maxpage);
        Transform tran = UIManager.manager.tran;
        // Shows stacks or pieces against the player's capacity, such as "道具 2/50".
        UIManager.manager.UseText("Article/Count", type == 1 ? "道具 " + count + "/" + (int)player.log.maxItemBagCount : "装备 " + count + "/" + (int)player.log.maxBagCount);
        tran.Find("Article/Up").gameObject.SetActive(this.page > 1);
        tran.Find("Article/Down").gameObject.SetActive(this.page < maxpage);
        for (int i = 0; i < 12; i++)
        {
            Transform grid = tran.Find("Article/Item" + i);
            // Grid i shows entry (page − 1) × 12 + i, so on page 2 grid 0 shows index 12; grids
            // past the end are hidden.
            int index = (this.page - 1) * 12 + i;
            grid.gameObject.SetActive(index < count);
            if (index >= count)
            {
                continue;
            }
            if (type == 1)
            {
                Item item = itemList[index];
                UIManager.manager.UseText(grid, HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "*" + (int)item.count + (item.lockItem ? "[锁]" : string.Empty));
                // Each closure captures its own loop-local item, so each grid opens the entry it
                // shows.
                Listen(grid, () => ShowItem(item));
            }
            else
            {
                Equipment equipment = equipmentList[index];
                UIManager.manager.UseText(grid, EquipmentName(equipment) + " Lv." + (int)equipment.level + (equipment.lockItem ? "[锁]" : string.Empty));
                // Compares against whatever sits in the same slot; ShowEquipment shows the
                // comparison only when that piece is worn.
                Listen(grid, () => ShowEquipment(true, equipment, player.equipmentlist[(int)equipment.madeType], ItemState.Knapsack));
            }
        }
    }

    //背包页正在显示时刷新列表
    private void Refresh()
    {
        // Redraws only while the page is active in the hierarchy, keeping the current tab and
        // page.
        if (gameObject.activeInHierarchy)
        {
            OpenKnapsack(true, type, page);
        }
    }

    /// <summary>
    /// The item panel offers only Use and Lock and shows the stack's current count.
    /// </summary>
    private void ShowItem(Item item)
    {
        Transform panel = ShowPanel(item, HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName), item.introduce + "\n数量:" + (int)item.count, string.Empty, "Use", "Lock");
        panel.Find("Lock").GetComponentInChildren<Text>().text = item.lockItem ? "解锁" : "加锁";
        Listen(panel.Find("Use"), () => UseItem(item));
        Listen(panel.Find("Lock"), () =>
        {
            item.lockItem = !item.lockItem;
            ShowItem(item);
            UIManager.manager.SaveGame(false, true);
            Refresh();
        });
    }

    /// <summary>
    /// 使用道具，每次一个
    /// </summary>
    private void UseItem(Item item)
    {
        // Uses one unit of a stack. The branch is picked by name or type in a fixed order. Failing
        // branches return early without consuming, and successful ones fall through to consume
        // one, tip, save and redraw.
        Player player = StartBattle.player;
        string name = item.nickName;
        string tip = null;
        if (item.lockItem)
        {
            HelloBmob.manager.ShowTip(name + " 已加锁，解锁后可继续操作");
            return;
        }
        //每种食物恢复的精力，与快速进食相同
        Dictionary<string, int> foods = new Dictionary<string, int>
        {
            { "面包", 1800 }, { "汉堡", 3600 }, { "炒面", 7200 }, { "煎饼", 14400 }, { "烧鸡", 28800 }, { "牛排", 57600 },
            { "蛋炒饭", (int)(player.excessenergy * 14400) }, { "咖喱饭", (int)(player.excessenergy * 28800) },
            { "青椒肉丝", (int)(player.excessenergy * 43200) }, { "鱼香肉丝", (int)(player.maxenergy * 0.5f) },
            { "饺子", (int)(player.maxenergy * 0.6f) }, { "粽子", (int)(player.maxenergy * 0.6f) }
        };
        // Names of digits followed by 元宝 are yuanbao tickets: "500元宝" adds 500.
        Match yb = Regex.Match(name, "^([0-9]+)元宝$");
        Heart[] hearts = { player.heart1, player.heart2, player.heart3, player.heart4, player.heart5, player.heart6, player.heart7, player.heart8, player.heart9 };
        // Book names are matched against the nine hearts and the four skills of each, as "心法·" or
        // "技能·" followed by the nickName.
        Heart heart = hearts.FirstOrDefault(t => "心法·" + t.nickName == name);
        Skill skill = hearts.SelectMany(t => new[] { t.skill1, t.skill2, t.skill3, t.skill4 }).FirstOrDefault(t => "技能·" + t.nickName == name);
        // Food needs madeType 26 and a name in foods. That table is rebuilt on each call because
        // several amounts scale with the current excessenergy or maxenergy: with maxenergy 10000,
        // 饺子 gives 6000.
        if (item.madeType == 26 && foods.ContainsKey(name))
        {
            // At full energy this returns before consuming, so the item stays in the stack.
            if (player.FullEnergy())
            {
                return;
            }
            player.AddEnergy(foods[name], 108);
            tip = "食用" + name + "恢复精力" + foods[name] + "点";
        }
        else if (yb.Success)
        {
            player.AddYB(float.Parse(yb.Groups[1].Value), 109);
            tip = "得到元宝" + yb.Groups[1].Value;
        }
        else if (name == "更名卡")
        {
            //打开改名窗口时即消耗
            new Increment().ChangeNickName();
        }
        else if (name == "转性丹")
        {
            // Like the rename card, this is consumed as soon as the change starts, with no success
            // tip.
            new Increment().ChangeSex();
        }
        else if (name == "门派转换令")
        {
            new Increment().ChangeArt(2);
        }
        else if (heart != null)
        {
            // A failed LearnHeart returns without consuming the book.
            if (!player.LearnHeart(heart))
            {
                return;
            }
            tip = "恭喜你学会了 " + heart.nickName;
        }
        else if (skill != null)
        {
            // An already learned skill keeps its book.
            if (skill.use)
            {
                HelloBmob.manager.ShowTip("你已经学会了这个技能");
                return;
            }
            skill.use = true;
            tip = "恭喜你学会了 " + skill.nickName;
        }
        else if (name == "副本重置卡")
        {
            player.ResetCopy();
            tip = "副本次数已经重置";
        }
        else if (item.smalltype >= 100)
        {
            // Any item with smalltype 100 or more is treated as an icon. It is consumed only if
            // ChangeIcon actually set iconpath to that smalltype, so a refused icon stays in the
            // bag.
            new Increment().ChangeIcon(item);
            if (player.iconpath != item.smalltype)
            {
                return;
            }
            tip = "更换头像成功";
        }
        else
        {
            // Items that match no branch are refused and kept.
            HelloBmob.manager.ShowTip(name + "不能直接使用");
            return;
        }
        // Takes one unit from the stack that has this item's id.
        AddItem(item, false, 1, 110);
        HelloBmob.manager.ShowRollTip("使用 " + HelloBmob.manager.GetQualityColor(false, item.quality, name) + "*1");
        if (tip != null)
        {
            HelloBmob.manager.ShowTip(tip);
        }
        UIManager.manager.UpdateTopUI(true, false);
        UIManager.manager.SaveGame(false, true);
        // The stack stays in itemList while any count is left, so the panel redraws with the new
        // count; using the last unit closes the panel.
        if (itemList.Contains(item))
        {
            ShowItem(item);
        }
        else
        {
            ShowEquipment(false, null, null, ItemState.Knapsack);
        }
    }
}
