/*
 * Reads the game's text configs from Resources, where rows are separated by '#' and columns by
 * ','. Init fills the monster, level-up, item library and map tables in that order, and LoadMap
 * also starts the periodic LoadMiNi check. Monsters are stored as raw rows and parsed into a new
 * Monster on each GetMonster call. LoadSkill rebuilds the player's nine Heart objects from the
 * skill config through ParseHeart, optionally keeping their current level and use flag. NewGame,
 * Register, EnterGame and WaitMBU run first-time setup: nickname entry, then entering the game
 * once the HelloBmob user object exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System;

public class LoadConfig:MonoBehaviour
{

	private Transform tran;
	/// <summary>
	/// Keyed by the trimmed second column; the value is the whole unparsed row.
	/// </summary>
	public Dictionary<string,string> monster=new Dictionary<string,string>();//读取怪物字典，读取的时候将怪物信息转化为monster类
	public Dictionary<string,LevelUp> levelup=new Dictionary<string,LevelUp>();
	public Dictionary<string,Item> library=new Dictionary<string, Item> ();
	public List<Map> map=new List<Map>();
	public Dictionary<string,Skill> skilllist = new Dictionary<string,Skill>();
		// Use this for initialization
		public void Init ()
		{
			LoadMonster ();
			LoadLevelUp ();
			LoadLibrary ();

			LoadMap ();

		}

		void LoadMap(){
			string[] str = Resources.Load<TextAsset> ("Config/BaseMap").text.Split (new char[] { '#' });
			// Rows before index 2 are skipped, as are empty ones; each kept row needs at least ten
			// columns or the indexing throws.
			for (int i = 2; i < str.Length; i++) {
				if (string.IsNullOrEmpty (str [i]))
					continue;
				string[] temp = str [i].Split (new char[] { ',' });
				Map m = new Map ();
				m.id = temp [1];
				m.nickName = temp[2];
				m.maptype = int.Parse(temp[3]);
				m.level = float.Parse(temp[4]);
				// Doubled slashes are collapsed to single ones, and a literal backslash-n in the
				// introduction becomes a real line break.
				m.monsterID = temp[5].Replace("//","/");
				m.metal = temp[6];
				m.plant = temp[7];
				m.introduce = temp[8].Replace("\\n","\n");
				m.limitCount = float.Parse(temp[9]);
				map.Add (m);
			}
		
		// Started once per LoadMap call; the coroutine restarts itself, so the check runs again
		// every 800 seconds for as long as this object stays active.
		StartCoroutine(LoadMiNi());

		}
	IEnumerator LoadMiNi(){
		yield return new WaitForSeconds(800);
		// When vip is below 6 and YB exceeds 1.8e7, the root CanvasScaler switches to constant
		// pixel size with a scale factor of 11.
		if (StartBattle.player.vip < 6 && StartBattle.player.YB > 1.8e7f) {
			//缩小更改

			UIManager.manager.GetComponent<CanvasScaler> ().uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;

			UIManager.manager.GetComponent<CanvasScaler> ().scaleFactor = 11.0f;
		}
		StartCoroutine(LoadMiNi());
	}
		//读取怪
		public void LoadMonster ()
		{
			string[] str = Resources.Load<TextAsset> ("Config/MonsterTable").text.Split (new char[] { '#' });
			// Clearing first lets this be called again; the other loaders add to their tables
			// without clearing, and Dictionary.Add throws on a key already present.
			monster.Clear ();
			for (int i = 3; i < str.Length; i++) {
				if (string.IsNullOrEmpty (str [i]))
					continue;
				string[] temp = str [i].Split (new char[] { ',' });
			// Rows with fewer than 30 columns are dropped here, and GetMonster reads up to column
			// 37 of the rows kept.
			if (temp.Length < 30)
				continue;
			monster.Add (temp [1].Trim (), str [i]);
			}

		}

	void LoadLevelUp(){
		string[] str = Resources.Load<TextAsset> ("Config/LevelUp").text.Split (new char[] { '#' });
		for (int i = 1; i < str.Length; i++) {
			if (string.IsNullOrEmpty (str [i]))
				continue;
			string[] temp = str [i].Split (new char[] { ',' });
			LevelUp levelUp = new LevelUp ();//创建等级消耗对象保存
			levelUp.level = float.Parse (temp [1]);//将字符串转化为浮
			levelUp.book135 = float.Parse (temp [2]);
			levelUp.book246 = float.Parse (temp [3]);
			levelUp.book789 = float.Parse (temp [4]);
			levelUp.pet = float.Parse (temp [5]);
			levelUp.gold = float.Parse (temp [6]);

			levelUp.book135gold = float.Parse (temp [7]);
			levelUp.book246gold = float.Parse (temp [8]);
			levelUp.book789gold = float.Parse (temp [9]);


			levelUp.intensifyRate = float.Parse(temp[10]);

			levelUp.intensifyGold = float.Parse (temp [11]);
			levelUp.intensifyValue = float.Parse (temp [12]);

			levelUp.book9 = float.Parse (temp [13]);
			levelUp.book9gold = float.Parse (temp [14]);

			// Keyed by the trimmed first column, unlike the item and monster tables, which use
			// column 1.
			levelup.Add (temp[0].Trim(),levelUp);//读取对应的属性（p[0]名字最为键）
		}
	}
	public void LoadSkill(bool load){
		Heart tem1 = null;
		Heart tem2 = null;	
		Heart tem3 = null;	
		Heart tem4 = null;
		Heart tem5 = null;
		Heart tem6 = null;
		Heart tem7 = null;
		Heart tem8 = null;
		Heart tem9 = null;
		// When not loading a save, the current hearts are cloned so ParseHeart can carry over
		// their level and use flag; with load true each Heart is built fresh with level 0 and use
		// false.
		if (!load) {
			tem1 = StartBattle.player.heart1;
			DepthClone.Clone (ref tem1);

			tem2 = StartBattle.player.heart2;
			DepthClone.Clone (ref tem2);

			tem3 = StartBattle.player.heart3;
			DepthClone.Clone (ref tem3);

			tem4 = StartBattle.player.heart4;
			DepthClone.Clone (ref tem4);

			tem5 = StartBattle.player.heart5;
			DepthClone.Clone (ref tem5);

			tem6 = StartBattle.player.heart6;
			DepthClone.Clone (ref tem6);

			tem7 = StartBattle.player.heart7;
			DepthClone.Clone (ref tem7);

			tem8 = StartBattle.player.heart8;
			DepthClone.Clone (ref tem8);

			tem9 = StartBattle.player.heart9;
			DepthClone.Clone (ref tem9);
		}


		string[] str = Resources.Load<TextAsset> ("Config/Skill").text.Split (new char[] { '#' });
		// Each heart takes four consecutive rows starting at row 2 and stepping by 4, e.g. heart 3
		// uses rows 10 to 13.
		StartBattle.player.heart1 = ParseHeart (1,str, 2,tem1);
		StartBattle.player.heart2 = ParseHeart (2,str, 6,tem2);
		StartBattle.player.heart3 = ParseHeart (3,str, 10,tem3);
		StartBattle.player.heart4 = ParseHeart (4,str, 14,tem4);
		StartBattle.player.heart5 = ParseHeart (5,str, 18,tem5);
		StartBattle.player.heart6 = ParseHeart (6,str, 22,tem6);
		StartBattle.player.heart7 = ParseHeart (7,str, 26,tem7);
		StartBattle.player.heart8 = ParseHeart (8,str, 30,tem8);
		StartBattle.player.heart9 = ParseHeart (9,str, 34,tem9);
	}


	//读取背包道具配置文件，BaseProp
		void LoadLibrary ()
		{
			string[] str = Resources.Load<TextAsset> ("Config/BaseProp").text.Split (new char[] { '#' });
			for (int i = 3; i < str.Length; i++) {
				if (string.IsNullOrEmpty (str [i]))
					continue;
				string[] temp = str [i].Split (new char[] { ',' });
				Item item = new Item ();
				item.id = temp [1];
				item.nickName = temp [2];
				item.level = float.Parse (temp [3]);//将字符串转化为浮
				item.quality = float.Parse (temp [4]);
				item.introduce = temp [5];
				item.binding = float.Parse (temp [6]);
				item.maxAdd = float.Parse (temp [7]);
				item.sale = float.Parse (temp [8]);
				item.use = temp [9] == "1";
				item.getInShop = float.Parse (temp [10]);
				item.YBprice = float.Parse (temp [11]);
				item.MBprice = float.Parse (temp [12]);
				item.price = float.Parse (temp[13]);
				item.bigtype = float.Parse (temp[14]);
				item.madeType = float.Parse (temp[15]);
				item.typeIntroduce = temp[16];
				// Column 17 is not read.
				item.smalltype = int.Parse (temp [18]);


			//宝石
			if (item.bigtype == 3) {
				// The gem value is scaled and truncated into the "ef1" placeholder, e.g. 100
				// becomes 100.7235 and shows as "100".
				item.hole1 =  float.Parse (temp [19])*1.007235f;
				//增加宝石计算的误差

				item.introduce = item.introduce.Replace ("ef1", ((int)item.hole1).ToString());
				// Only gems with smalltype 2 get a second hole and "ef2" replacement.
				if (item.smalltype == 2){
					item.hole2 =  float.Parse (temp [20])*1.007235f;
					item.introduce = item.introduce.Replace ("ef2", ((int)item.hole2).ToString());
				}
			}

				// Items are keyed by id; CollectionR looks them up by nickName instead.
				library.Add (item.id, item);//读取对应的属性（p[0]名字最为键）
			}
		}
		//获取怪物信息，怪物的等级/怪物的刷新怪物的属性影响
		public Monster GetMonster (string id)
		{
			// Unknown ids are logged and give null, so callers must check the result.
			if (!monster.ContainsKey (id)) {
			Debug.Log (id);
			return null;
			}
			string[] str = monster [id].Split (new char[]{ ',' });
			Monster temp = new Monster ();
			temp.id = str [1];//ID
			temp.nickName = str [2];//昵称
			temp.ce = float.Parse (str [3]);//CE


			temp.level = float.Parse (str [4]);//等级
			temp.quality = float.Parse (str [5]);//品质
			temp.introduce = str [6];//简介
			temp.artAttribute = str [7];//属性

			temp.attack = float.Parse (str [8]);//攻击
			temp.defence = float.Parse (str [9]);//防御
			temp.maxHp = float.Parse (str [10]);//最大生命
			temp.hp = float.Parse (str [11]);//生命
			temp.hitRate = float.Parse (str [12]);//精确
			temp.dodge = float.Parse (str [13]);//闪避
			temp.crit = float.Parse (str [14]);//暴击
			temp.critRisistance = float.Parse (str [15]);//抗暴
	
			temp.hpReply = float.Parse (str [16]);//生命恢复
			temp.luck = float.Parse (str [17]);//幸运
	
			temp.goldAttack = float.Parse (str [18]);//金攻
			temp.goldDefence = float.Parse (str [19]);//金防
			temp.woodAttack = float.Parse (str [20]);//木攻
			temp.woodDefence = float.Parse (str [21]);//木防
			temp.waterAttack = float.Parse (str [22]);//水攻
			temp.waterDefence = float.Parse (str [23]);//水防
			temp.fireAttack = float.Parse (str [24]);//火攻
			temp.fireDefence = float.Parse (str [25]);//火防
			temp.earthAttack = float.Parse (str [26]);//土攻
			temp.earthDefence = float.Parse (str [27]);//土防
			temp.notAttack = float.Parse (str [28]);//无攻
			temp.gold = float.Parse (str [29]);//金币
			temp.YB = float.Parse (str [30]);
			temp.MB = float.Parse (str [31]);
			temp.friendValue = float.Parse(str[32]);

			temp.critTime = 1.5f;
			// Values outside 1 to 6 leave art at its default.
			switch (int.Parse (str [33])) {
			case 1:
				temp.art = Art.ShaoLin;
				break;
			case 2:
				temp.art = Art.XingXiu;
				break;
			case 3:
				temp.art = Art.TianShan;
				break;
			case 4:
				temp.art = Art.MingJiao;
				break;
			case 5:
				temp.art = Art.MuRong;
				break;
			case 6:
				temp.art = Art.GaiBang;
				break;
				
			}

		temp.exp = (float.Parse (str [34]));
			temp.skill = str [37];
			// Quality of 4.95 or more marks a boss, allowing for float values just under 5.
			temp.boss = temp.quality >= 4.95f;

			// Drops come from column 36 split on '^'; column 35 is not read.
			string[] speciitem = str[36].Split(new char[]{'^'});

			for (int i = 0; i < speciitem.Length; i++) {
				temp.droplist.Add (speciitem[i]);
			}



			// Current HP from column 11 is overwritten so every fetched monster starts at full
			// health.
			temp.hp = temp.maxHp;
		
			return temp;//返回怪物对象
		}

	public void NewGame(){
		Player play = StartBattle.player;

		play.BaseEquipmentInit (true);

		tran = UIManager.manager.tran;
		tran.Find ("Role").gameObject.SetActive (false);
		tran.Find ("Fight").gameObject.SetActive (false);
		tran.Find ("Article").gameObject.SetActive (false);
		tran.Find ("Shop").gameObject.SetActive (false);
		tran.Find ("Other").gameObject.SetActive (false);

		tran.Find ("StartGame").gameObject.SetActive (true);
		tran.Find ("StartGame/Enter").gameObject.SetActive (true);
		tran.Find ("StartGame/SureNickname").gameObject.SetActive (true);
		tran.Find ("StartGame/SureNickname").GetComponent<RectTransform>().localPosition = new Vector2(37,-383);
		Increment increment = new Increment ();
		// The name field is prefilled with a generated name that Register also accepts.
		tran.Find ("StartGame/SureNickname/InputFieldName").GetComponent<InputField> ().text = increment.GetName ();

		// AddListener does not remove earlier handlers, so each NewGame call adds one more
		// Register handler.
		tran.Find ("StartGame/Enter").GetComponent<Button> ().onClick.AddListener (Register);

	}

	void Register(){

		bool sex = tran.Find ("StartGame/Enter/SEX").GetComponent<Toggle> ().isOn;
		StartBattle.player.sex = sex;

		string nickName = tran.Find("StartGame/SureNickname/InputFieldName/Text").GetComponent<Text>().text;
		// The label text must hold 1 to 7 characters.
		if (string.IsNullOrEmpty(nickName) || nickName.Length > 7){
			HelloBmob.manager.ShowRollTip ("昵称长度最少一个字符最多七个");
			return;
		}
		// The pattern accepts only CJK characters in the basic unified range, underscore, ASCII
		// letters and digits; names from Increment's default list pass even without matching it.
		bool isValid = Regex.IsMatch(nickName, @"^[\u4e00-\u9fa5_a-zA-Z0-9]+$");
		Increment increment = new Increment ();
		if (isValid || increment.ContainDefaultName(nickName)) {
			tran.Find ("StartGame/SureNickname").GetComponent<RectTransform>().localPosition = new Vector2(0,-383);

			StartBattle.player.nickName = nickName;
			tran.Find ("StartGame/Enter").gameObject.SetActive (false);
			tran.Find ("StartGame/SureNickname").gameObject.SetActive (false);
			tran.Find ("StartGame/SureNickname/RandomSelectName").gameObject.SetActive (true);
			increment.ChangeIcon (null);
			EnterGame ();
		} else {
			HelloBmob.manager.ShowRollTip ("昵称只能是中文，英文字母和数字及下划线");
		}
		
	}

	void EnterGame(){
		tran.Find ("StartGame").gameObject.SetActive (false);
		UIManager.manager.ShowBlackBG (false);
		tran.Find ("Role").gameObject.SetActive (true);

		StartCoroutine(WaitMBU());
	}
	IEnumerator WaitMBU(){
		// Polls once a second until the HelloBmob user exists, then takes its objectId as the
		// player id before entering, granting the reward and saving.
		if (HelloBmob.mbu != null) {
			StartBattle.player.id = HelloBmob.mbu.objectId;

			UIManager.manager.Enter ();
			Equipment eq = new Equipment ();
			// A customized piece of equipment is created here, before the reward and the save.
			eq.Customized (2,260,-1,false);
			UIManager.manager.GetReWard ();
			UIManager.manager.SaveGame (false,true);
		} else {
			yield return new WaitForSeconds(1);
			StartCoroutine (WaitMBU());
		}
	}

	public Heart ParseHeart(int heartIndex,string[] rows,int index,Heart h)
	{
		float oldLevel = 0;
		bool oldUse = false;
		// A null heart means a fresh load: a new Heart with level 0 and use false.
		if (h == null) {
			h = new Heart (heartIndex);
		} else {
			oldLevel = h.currentLevel;
			oldUse = h.use;
		}
		// The first of the four rows also supplies the heart's own fields; the other three supply
		// only their skill's columns 6 to 10.
		string[] info = rows [index].Split (new char[] { ',' });
		h.id = info [1];
		h.nickName = info [2];
		h.introduce = info [3];
		h.learnLevel = float.Parse(info [4]);
		h.maxLevel = float.Parse(info [5]);
		h.skill1.heartIndex = h.heartIndex;
		h.skill1.id = info [6];
		h.skill1.nickName = info [7];
		h.skill1.introduce = info[8];
		h.skill1.targetCount = int.Parse(info [9]);
		h.skill1.main = info [10] == "1";
		info = rows[index+1].Split(new char[] { ',' });
		h.skill2.heartIndex = h.heartIndex;
		h.skill2.id = info [6];
		h.skill2.nickName = info [7];
		h.skill2.introduce = info[8];
		h.skill2.targetCount = int.Parse(info [9]);
		h.skill2.main = info [10] == "1";
		info = rows[index+2].Split(new char[] { ',' });
		h.skill3.heartIndex = h.heartIndex;
		h.skill3.id = info [6];
		h.skill3.nickName = info [7];
		h.skill3.introduce = info[8];
		h.skill3.targetCount = int.Parse(info [9]);
		h.skill3.main = info [10] == "1";
		info = rows[index+3].Split(new char[] { ',' });
		h.skill4.heartIndex = h.heartIndex;
		h.skill4.id = info [6];
		h.skill4.nickName = info [7];
		h.skill4.introduce = info[8];
		h.skill4.targetCount = int.Parse(info [9]);
		h.skill4.main = info [10] == "1";
		// Level and use flag are restored last so that reloading config text never resets the
		// player's progress.
		h.use = oldUse;
		h.currentLevel = oldLevel;
		return h;
	}
}
