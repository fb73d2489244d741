/*
 * Makes a UI element a draggable floating button whose plain click opens a quick-action panel, and
 * implements those actions: stone attribute conversion, a monster drop lookup, and automatic
 * energy recovery from food. Awake registers pointer handlers, and the click flag set on pointer
 * down and cleared by any drag decides whether pointer up counts as a click. On a click,
 * OnPointerUp caches the DragPanel transform in tran, rebinds each panel button, and shows the
 * panel. The button helpers read tran, so they only work after that assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class DragUI:MonoBehaviour{
	/// <summary>
	/// True from pointer down until a drag event arrives, so a press that moves the button does not
	/// open the panel.
	/// </summary>
	bool click;
	Transform tran;
	void Awake(){
		EventTrigger eventTrigger = gameObject.AddComponent<EventTrigger>();
		//添加鼠标按下是要触发的事件  响应OnPointerDown方法
		EventTrigger.Entry ent = new EventTrigger.Entry();
		ent.eventID = EventTriggerType.PointerDown;
		ent.callback.AddListener(OnPointerDown);
		eventTrigger.triggers.Add(ent);

		//添加鼠标松开时要触发的事件  响应OnPointerUp方法
		EventTrigger.Entry ent1 = new EventTrigger.Entry();
		ent1.eventID = EventTriggerType.PointerUp;
		ent1.callback.AddListener(OnPointerUp);
		eventTrigger.triggers.Add(ent1);

		//添加鼠标拖动时要触发的事件  响应OnDrag方法
		EventTrigger.Entry ent2 = new EventTrigger.Entry();
		ent2.eventID = EventTriggerType.Drag;
		ent2.callback.AddListener(OnDrag);
		eventTrigger.triggers.Add(ent2);
	}
	//重置拖拽UI的坐标
 	public void OnPointerDown(BaseEventData data)
	{
		click=true;
		transform.GetComponent<Image>().color=Color.gray;
		// Centering the pivot makes the next line place the middle of the element under the
		// cursor.
		GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
		transform.position = Input.mousePosition;
		transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}

	public void OnPointerUp(BaseEventData data)
	{
		if(click){
			// Must be assigned before the helper calls below, which all look up their buttons
			// under tran.
			tran=UIManager.manager.tran.Find("DragPanel");
			// Every helper clears the button's listeners before adding one, so repeated clicks do
			// not stack handlers.
			ClearLog();
			SaveGame();
			ChangeStone();
			ExitGame();
			QuickEat();
			UIManager.manager.tran.Find("DragPanel").gameObject.SetActive(true);
		}
		transform.GetComponent<Image>().color=Color.white;
		transform.localScale = Vector3.one;
		transform.position = Input.mousePosition;
	}

	//跟随鼠标移动
	public void OnDrag(BaseEventData data)
	{
		click=false;
		transform.position = Input.mousePosition;
	}
	void ClearLog(){
		Button clear=tran.Find("ClearLog").GetComponent<Button>();
		clear.onClick.RemoveAllListeners();
		clear.onClick.AddListener(()=>{
			HelloBmob.manager.ClearLog();
		});
	}
	void SaveGame(){
		Button clear=tran.Find("SaveGame").GetComponent<Button>();
		clear.onClick.RemoveAllListeners();
		clear.onClick.AddListener(()=>{
			UIManager.manager.SaveGame();
			HelloBmob.manager.ShowRollTip("保存完毕");
		});
	}
	void ExitGame(){
		Button clear=tran.Find("ExitGame").GetComponent<Button>();
		clear.onClick.RemoveAllListeners();
		clear.onClick.AddListener(()=>{
			UIManager.manager.tran.Find("TopPanel/SettingPanel").GetComponent<Setting>().Exit(false);
			HelloBmob.manager.ShowRollTip("正在退出");
		});
	}
	void ChangeStone(){
		Button clear=tran.Find("ChangeStone").GetComponent<Button>();
		clear.onClick.RemoveAllListeners();
		clear.onClick.AddListener(()=>{
			Transform shopman=UIManager.manager.tran.Find("DragPanel2/ShopMan");
			// Collects bag items with bigtype 3 and smalltype at most 2; only the first 12 get a
			// slot.
			List<Item> items=UIManager.manager.knapsack.itemList.FindAll(tt=>{return tt.smalltype<=2&&tt.bigtype==3;});
			for(int i=0;i<12;i++){
				// The first two children of ShopMan are not slots, so slot i is child i+2; every
				// slot is hidden first and shown again only if it has an item.
				Transform button=shopman.GetChild(i+2);
				button.gameObject.SetActive(false);
				if(i<items.Count){
					// Copied into a local so each lambda keeps its own name rather than sharing a
					// loop variable.
					string nick=items[i].nickName;
					button.GetComponentInChildren<Text>().text=nick;
					Button but=button.GetComponent<Button>();
					but.onClick.RemoveAllListeners();
					but.onClick.AddListener(()=>{
						shopman.gameObject.SetActive(false);
						ChangeStone(nick);
					});
					button.gameObject.SetActive(true);
				}
			}
			shopman.gameObject.SetActive(true);
		});
	}
	/// <summary>
	/// Does nothing unless the named bag item exists with a positive count; otherwise binds
	/// children 1 to 5 of the ChangeStone panel to attribute indexes 1 to 5.
	/// </summary>
	void ChangeStone(string stone){
		Item item=UIManager.manager.GetBagItem(stone);
		if(item!=null&&item.count>0){
			Transform tras=UIManager.manager.tran.Find("DragPanel2/ChangeStone");
			tras.gameObject.SetActive(true);
			Button gold=tras.GetChild(1).GetComponent<Button>();
			gold.GetComponentInChildren<Text>().text="转换为金属性";
			gold.onClick.RemoveAllListeners();
			gold.onClick.AddListener(()=>{
				ChangeAttribute(item,1);
			});
			Button wood=tras.GetChild(2).GetComponent<Button>();
			wood.GetComponentInChildren<Text>().text="转换为木属性";
			wood.onClick.RemoveAllListeners();
			wood.onClick.AddListener(()=>{
				ChangeAttribute(item,2);
			});
			Button water=tras.GetChild(3).GetComponent<Button>();
			water.GetComponentInChildren<Text>().text="转换为水属性";
			water.onClick.RemoveAllListeners();
			water.onClick.AddListener(()=>{
				ChangeAttribute(item,3);
			});
			Button fire=tras.GetChild(4).GetComponent<Button>();
			fire.GetComponentInChildren<Text>().text="转换为火属性";
			fire.onClick.RemoveAllListeners();
			fire.onClick.AddListener(()=>{
				ChangeAttribute(item,4);
			});
			Button earth=tras.GetChild(5).GetComponent<Button>();
			earth.GetComponentInChildren<Text>().text="转换为土属性";
			earth.onClick.RemoveAllListeners();
			earth.onClick.AddListener(()=>{
				ChangeAttribute(item,5);
			});
		}
	}
	/// <returns>消耗后得到的物品</returns>
	public static Item ChangeAttribute(Item item,int index,bool use=false){
		if(item!=null&&item.count>0){
			Item converter=UIManager.manager.GetBagItem("属性转换符");
			if(use==false){
				if(converter==null||converter.count<1){
					HelloBmob.manager.ShowRollTip("需要消耗属性转换符一张");
					return null;
				}
			}
			string insert="";
			switch (index)
			{
				case 1:
					// Items whose name contains 晶石 use codes 18 to 22, all others 08 to 12, one
					// per attribute index 1 to 5.
					insert=item.nickName.Contains("晶石")?"18":"08";
					break;
				case 2:
					insert=item.nickName.Contains("晶石")?"19":"09";
					break;
				case 3:
					insert=item.nickName.Contains("晶石")?"20":"10";
					break;
				case 4:
					insert=item.nickName.Contains("晶石")?"21":"11";
					break;
				case 5:
					insert=item.nickName.Contains("晶石")?"22":"12";
					break;
			}
			// Replaces the two characters at positions 2 and 3 of the id with the code; for
			// example, id "AB07CD" with index 3 and no 晶石 in the name becomes "AB10CD".
			string id=item.id.Remove(2,2).Insert(2,insert);
			Item get=UIManager.manager.GetItem(id,1);
			if(use){
				get.use=true;
				return get;
			}
			UIManager.manager.knapsack.AddItem(item,false,1,92);
			UIManager.manager.knapsack.AddItem(converter,false,1,93);
			UIManager.manager.knapsack.AddItem(get,true,1,94);
			HelloBmob.manager.ShowRollTip("转换成功");
		}
		else{
			HelloBmob.manager.ShowTip("数量不足");
		}
		return null;
	}
	/// <summary>
	/// Resolves the monster from m, then from nickname, then from the first config entry containing
	/// the input text, and writes its drops and stats into QueryDrop/Text.
	/// </summary>
	public void QueryMonster(Monster m,string nickname,InputField input){
		UIManager.manager.tran.Find("DragPanel2/QueryDrop").gameObject.SetActive(true);
		if(m==null){
			if(string.IsNullOrEmpty(nickname)){
				nickname=UIManager.manager.Loadconfig.monster.Values.FirstOrDefault(t=>{return t.Contains(input.text);});
			}
			if(!string.IsNullOrEmpty(nickname)){
				// Config values are comma separated, and the second field is the key passed to
				// GetMonster.
				m=UIManager.manager.Loadconfig.GetMonster(nickname.Split(',')[1]);
			}
		}
		if(m==null){
			HelloBmob.manager.ShowTip("没有这个怪物");
			return;
		}
		string text = string.Empty;
		Item itm=null;
		string count=string.Empty;
		for (int i = 0; i < m.droplist.Count; i++)
		{
			// Each drop entry has the form "itemId*rate"; entries whose id matches no library item
			// are skipped.
			itm=UIManager.manager.Loadconfig.library.Values.FirstOrDefault(t=>{return t.id==m.droplist[i].Split('*')[0];});
			if(itm==null)
			continue;
			count=m.droplist[i].Split('*')[1];
			// Only the last entry omits the separator, so a skipped or merged last entry can leave
			// a trailing "、\n", which the check after the loop removes.
			bool add=i==m.droplist.Count-1?false:true;
			switch (itm.nickName)
			{
				case "技能·不败佛指":
				case "技能·摧心魔咒":
				case "技能·飞雪龙闪":
				case "技能·圣火圣隐":
				case "技能·醉仙神剑":
				case "技能·断浪龙印":
					AddStr("65门派技能",ref text,add,count);
				break;
				case "技能·金光乍现":
				case "技能·春木之歌":
				case "技能·鬼雾水刃":
				case "技能·火蛇之舞":
				case "技能·土流大河":
				case "技能·上苍之怒":
					AddStr("85门派技能",ref text,add,count);
				break;
				case "青龙宝珠":
				case "朱雀宝珠":
				case "白虎宝珠":
				case "玄武宝珠":
					AddStr("四象宝珠",ref text,add,count);
				break;
				case "面包":
				case "汉堡":
				case "炒面":
				case "煎饼":
				case "烧鸡":
				case "牛排":
				case "蛋炒饭":
				case "咖喱饭":
				case "青椒肉丝":
				case "鱼香肉丝":
					AddStr("食物",ref text,add,count);
				break;
				case "一级生命宝石":
					AddStr("一级宝石",ref text,add,count);
				break;
				default:
					AddStr(itm.nickName,ref text,add,count);
				break;
			}
		}
		if(text.EndsWith("、\n"))
		text=text.Substring(0,text.Length-2);
		text+="\n攻击:"+(int)m.attack+
		"\n防御:"+(int)m.defence+
		"\n生命:"+UIManager.manager.ConvertNum(m.maxHp)+
		"\n金攻/防:"+(int)m.goldAttack+"/"+(int)m.goldDefence+
		"\n木攻/防:"+(int)m.woodAttack+"/"+(int)m.woodDefence+
		"\n水攻/防:"+(int)m.waterAttack+"/"+(int)m.waterDefence+
		"\n火攻/防:"+(int)m.fireAttack+"/"+(int)m.fireDefence+
		"\n土攻/防:"+(int)m.earthAttack+"/"+(int)m.earthDefence;
		UIManager.manager.tran.Find("DragPanel2/QueryDrop/Text").GetComponent<Text>().text=m.nickName+":\n掉落："+text;
	}
	void AddStr(string addstr,ref string target,bool add,string p){
		// This is a substring test, so a label contained in text already written is also skipped.
		if(!target.Contains(addstr)){
			target+=addstr;
			// Rates are in millionths, so "5000" gives 0.005, shown as 0.50% by the "P" format.
			float rate=float.Parse(p)/1000000;
			target+=rate.ToString("P");
			if(add){
				target+="、\n";
			}
		}
	}
	void QuickEat(){
		Button clear=tran.Find("QuickEat").GetComponent<Button>();
		clear.onClick.RemoveAllListeners();
		clear.onClick.AddListener(()=>{
			QuickEatPlan(true);
		});
	}
	/// <summary>
	/// Plans which foods to eat to refill energy, shows the plan, and applies it at once when sure
	/// is false, or only after the tip's Return button is pressed when sure is true.
	/// </summary>
	public void QuickEatPlan(bool sure){
		Player player=StartBattle.player;
			float dis_energy=player.maxenergy-player.energy;//需要恢复的精力
			float max_energy=player.maxenergy;
			float energy=player.energy;
			Dictionary<Item, int> dic = new Dictionary<Item, int>();//key为材料，value为数量
			float sum = 0f;//最大可恢复的精力
			int finish = 1500;
			// No plan is made when fewer than 1500 points are missing; the same margin ends the
			// planning loop.
			if (dis_energy < finish){
				HelloBmob.manager.ShowRollTip("精力马上就回复满了再等等吧");
				return;
			}
			// Food is taken as bag items with madeType 26; names not in the switch restore 0.
			List<Item> itemlist=UIManager.manager.knapsack.itemList.FindAll(t=>{return t.madeType==26;}).OrderBy(t=>t.quality).ToList();
			List<int> intlist=new List<int>();
			Dictionary<int,string> lastname=new Dictionary<int, string>();
			for (int i = 0; i < itemlist.Count; i++)
			{
				Item item=itemlist[i];
				int add=0;
				switch (item.nickName)
				{
					case "面包":
						add=1800;
						break;
					case "汉堡":
						add=3600;
						break;
					case "炒面":
						add=7200;
						break;
					case "煎饼":
						add=14400;
						break;
					case "烧鸡":
						add=28800;
						break;
					case "牛排":
						add=57600;
						break;
					case "蛋炒饭":
						add=(int)(player.excessenergy*14400);
						break;
					case "咖喱饭":
						add=(int)(player.excessenergy*28800);
						break;
					case "青椒肉丝":
						add=(int)(player.excessenergy*43200);
						break;
					case "鱼香肉丝":
						add=(int)(player.maxenergy*0.5f);
						break;
					case "饺子":
					case "粽子":
						add=(int)(player.maxenergy*0.6f);
						break;
				}
				intlist.Add(add);
				// Keeps the first name seen for each restore amount, so foods with equal amounts
				// are looked up by one name.
				lastname.TryAdd(add,item.nickName);
			}
			intlist.Sort();
			int index = intlist.Count - 1;
			// Greedy pass from the largest amount down. A value larger than the remaining gap is
			// skipped. If a bag item is still left after earlier picks, one is planned and i++
			// retries the same value. Otherwise the value is removed and the loop moves to the
			// next smaller one. Example: 10000 max, 2000 current, a 炒面 (7200) and bread (1800)
			// gives one 炒面, then 800 remains below 1500 and the loop stops.
			for (int i = index; i >= 0; i--)
			{
				int current=intlist[i];
				if(current>max_energy-energy){
					continue;
				}
				Item item=UIManager.manager.GetBagItem(lastname[current]);
				Item it=dic.Keys.FirstOrDefault(t=>{return t.id==item.id;});
				// Subtracts the units already planned for this item so the plan never uses more
				// than the bag holds.
				int count=it==null?(int)item.count:(int)item.count-dic[it];
				if (item != null&&!item.lockItem&&count>0)
				{
					if (it==null)
						dic.Add(item, 1);//在字典中添加新食品
					else
						dic[it]+=1;//已存在，则数量加一
					energy += current;
					sum += current;
					if (max_energy - energy < finish)
						break;
					i++;
				}
				else{
					intlist.RemoveAt(i);
				}
			}
			List<Item> keys=dic.Keys.ToList();
			List<int> values=dic.Values.ToList();
			string log="消耗\n";
			for (int i = 0; i < keys.Count; i++)
			{
				var stone=keys[i];
				log+=HelloBmob.manager.GetQualityColor(false,stone.quality,stone.nickName)+"*"+values[i]+"\n";
			}
			log+="可恢复"+sum+"点精力";
			HelloBmob.manager.ShowTip(log);
			if(sure){
				// The listener is added to a button owned by HelloBmob, so the energy gain and
				// item removal wait for that click.
				Button ok=HelloBmob.manager.go.transform.Find("Return").GetComponent<Button>();
				ok.onClick.AddListener(()=>{
					QuickEatSure(player,sum,keys,values);
				});
			}
			else{
				QuickEatSure(player,sum,keys,values);
			}
	}
	void QuickEatSure(Player player,float sum,List<Item> keys,List<int> values){
		// Applies the planned sum directly, passes each planned item and its count to
		// knapsack.AddItem, and then saves.
		player.energy += sum;
		for (int i = 0; i < keys.Count; i++)
		{
			UIManager.manager.knapsack.AddItem(keys[i], false, values[i], 95);
		}
		UIManager.manager.SaveGame();
		UIManager.manager.UpdateTopUI(true,true);
		HelloBmob.manager.ShowTip("自动恢复精力完成");
	}
	void CreateChangeCDK(){
	}
}
