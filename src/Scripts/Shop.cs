/*
 * Lists the config library's items that are on sale and have a YB price, 12 to a page, on the shop
 * grid; Up and Down reopen it from the stored page, and the page is clamped. Clicking a slot shows
 * the item in the knapsack's panel, where Buy adds one to the bag and charges YB only if the bag
 * count of that item rose, then saves the game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 元宝商城
/// </summary>
public class Shop : MonoBehaviour
{
    private int type = 2;
    private int page = 1;
    private bool b;
    private int i = -1;

    public void Register(Transform tran)
    {
        Knapsack.Listen(tran.Find("Shop/Up"), () => OpenShop(type, page - 1, b, i));
        Knapsack.Listen(tran.Find("Shop/Down"), () => OpenShop(type, page + 1, b, i));
        UIManager.manager.UseText(tran.Find("Shop/Up"), "上一页");
        UIManager.manager.UseText(tran.Find("Shop/Down"), "下一页");
        UIManager.manager.UseText(tran.Find("ShowObject/Buy"), "购买");
    }

    public void OpenShop(int type, int page, bool b, int i)
    {
        Transform tran = UIManager.manager.tran;
        List<Item> goods = UIManager.manager.Loadconfig.library.Values.Where(t => t.getInShop > 0 && t.YBprice > 0).ToList();
        // 25 goods give ceil(25/12f) = 3 pages; no goods still give 1, so the clamp below keeps
        // page 1.
        int maxpage = System.Math.Max(1, Mathf.CeilToInt(goods.Count / 12f));
        this.type = type;
        // Clamping makes Up on page 1 or Down on the last page land on that same page.
        this.page = Mathf.Clamp(page, 1, maxpage);
        this.b = b;
        this.i = i;
        tran.Find("Shop/Up").gameObject.SetActive(this.page > 1);
        tran.Find("Shop/Down").gameObject.SetActive(this.page < maxpage);
        UpdateYB();
        for (int j = 0; j < 12; j++)
        {
            Transform grid = tran.Find("Shop/Item" + j);
            // Page 2, slot 0 gives index 12, the thirteenth good.
            int index = (this.page - 1) * 12 + j;
            grid.gameObject.SetActive(index < goods.Count);
            if (index >= goods.Count)
            {
                continue;
            }
            Item item = goods[index];
            UIManager.manager.UseText(grid, HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName) + "  " + (int)item.YBprice + "元宝");
            // item is a new local on each pass, so each slot's listener keeps its own good.
            Knapsack.Listen(grid, () => ShowGoods(item));
        }
    }

    private void UpdateYB()
    {
        UIManager.manager.UseText("Shop/YB", "元宝:" + (long)StartBattle.player.YB);
    }

    private void ShowGoods(Item item)
    {
        Knapsack knapsack = UIManager.manager.knapsack;
        string name = HelloBmob.manager.GetQualityColor(false, item.quality, item.nickName);
        Transform panel = knapsack.ShowPanel(item, name, item.introduce + "\n价格:" + (int)item.YBprice + "元宝", string.Empty, "Buy");
        Knapsack.Listen(panel.Find("Buy"), () =>
        {
            Player player = StartBattle.player;
            if (player.YB < item.YBprice)
            {
                HelloBmob.manager.ShowTip("元宝不足");
                return;
            }
            //背包放不下时不扣元宝
            Item have = UIManager.manager.GetBagItem(item.nickName);
            // The bag count is found by nickName, before and after adding, to see whether the add
            // took.
            float count = have == null ? 0 : have.count;
            knapsack.AddItem(item, true, 1, 112);
            have = UIManager.manager.GetBagItem(item.nickName);
            if (have == null || have.count <= count)
            {
                return;
            }
            player.AddYB(-item.YBprice, 111);
            HelloBmob.manager.ShowRollTip("购买" + name + "*1，消耗元宝" + (int)item.YBprice);
            UpdateYB();
            // The game is saved after each purchase.
            UIManager.manager.SaveGame(false, true);
        });
    }
}
