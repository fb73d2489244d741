/*
 * Shared state for players and monsters: currency, progress counters, logs, energy and rebirth
 * tier, with helpers around them. The strengthen methods multiply one stat and usually exp by a
 * factor from GetName, which also tags nickName with the strength tier. GetMainAttribute maps the
 * art to an element label, and GetSignTime decodes the last sign-in entry. Below are serializable
 * data holders for settings, rewards and items; BasePlayer reads Item's use, nickName and hole
 * fields when it counts gems.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// attack, defence, maxHp, nickName and strengthenCount are used here but declared outside this
/// class.
/// </summary>
public class BaseRole : BaseItem {
	public float notAttack;				//正邪度
	public float gold;					/// 金钱
	public float friendValue;			/// 亲密度
	public float justice;				/// 正邪度
	/// <summary>
	/// The strengthen methods scale this value, so it is the base their factors multiply.
	/// </summary>
	public float exp = 0.0002f;			/// 经验
	public float hp;					/// 血量
	public int iconpath = 100;			/// 图标路径
	public float title;					/// 称号
	public Art art = Art.NONE;			/// 门派
	public string artstr;				/// 门派字符
	public string address;              /// 地图地点
    public string currentMonsterID;		///  
    public bool sex = true;				/// 性别
	public float grade;					/// 评级
	public string office = "无";		/// 官职
    public string gang = "无";          /// 帮派
    public float officeLevel;           /// 官职等级
    public string artAttribute;         /// 门派属性
    public float YB = 50000;
    public float MB;
    public double vipscore;              //累计充值金额
    public int creat = -1;                       //注册人数
    public LogSetting log = new LogSetting();      ///设置页面数据   TblogsSaved
    public List<LogCopy> logCopy = new List<LogCopy>();   //挑战副本TbCopy
    public List<LogCopy> bossCopy = new List<LogCopy>(); ///挑战BOSS副本
    public List<LogCopy> secretCopy = new List<LogCopy>(); //挑战地藏王副本
    public List<LogCopy> logcollection = new List<LogCopy>();   ///收集的副本物品 CollectItemID
    public List<BuyLog> bl = new List<BuyLog>();   ///买的东西列表     Buylog  
    /// <summary>
    /// BasePlayer.CalculateBaseAttribute overwrites maxenergy and excessenergy from heart levels
    /// but leaves energy untouched.
    /// </summary>
    public float energy = 86400;  	///  体力
    public float maxenergy = 86400;    /// 最大体力
    public float excessenergy = 1;    ///体力最大化
	public float maxRoundNum = 30;	/// 最大回合数
    public List<string> reward = new List<string>();//获得的奖励

    public float killcount;//杀怪
    public float killbosscount;//杀boss追踪
    public float pvpScore;//比武场得分
    public float answerScore;//神器考核得分
    public float endlessScore;//无头怪比武场得分

    public string magicevent;                      //飞升奖励事件

    /// <summary>
    /// BasePlayer compares the integer value of this field with 0, 1 and 2 to pick rebirth bonuses.
    /// </summary>
    public Rebirth rb;

    /// <summary>
    /// 得到门派属性
    /// </summary>
    public void GetMainAttribute()
    {
        // There is no default case, so Art.NONE leaves artAttribute unchanged.
        switch (art)
        {
            case Art.ShaoLin:
                artAttribute = "金";
                break;
            case Art.XingXiu:
                artAttribute = "木";
                break;
            case Art.TianShan:
                artAttribute = "水";
                break;
            case Art.MingJiao:
                artAttribute = "火";
                break;
            case Art.MuRong:
                artAttribute = "土";
                break;
            case Art.GaiBang:
                artAttribute = "全";
                break;
        }
    }
    /// <summary>
    /// 得到强化度
    /// </summary>
    /// <returns></returns>
    public string GetStrengthenCount()
    {
        // Zero or less gives an empty string; 3 gives "+3".
        string temp = string.Empty;
        if (strengthenCount >= 1)
        {
            temp = "+" + strengthenCount;
        }
        return temp;
    }
    /// <summary>
    /// 强化游戏里面的游戏
    /// </summary>
    public void StrengthenAttack(MonsterStrength ms, bool addexp = true)
    {
        // Each call compounds both the stat and exp and appends one more tag. Example, Normal:
        // attack 100 becomes 120, exp 10 becomes 12, and "X" becomes "X[攻]". Passing addexp false
        // leaves exp unchanged.
        float plus = GetName(ms, "攻");
        attack *= plus;
        exp *= addexp?plus : 1f;
    }
    public void StrengthenDefence(MonsterStrength ms, bool addexp = true)
    {
        float plus = GetName(ms, "防");
        defence *= plus;
        exp *= addexp?plus : 1f;
    }
    public void StrengthenHp(MonsterStrength ms, bool addexp = true)
    {
        float plus = GetName(ms, "体");
        maxHp *= plus;
        // Refills hp so the strengthened unit starts at its new maximum.
        hp = maxHp;
        exp *= addexp?plus : 1f;
    }
    public void StrengthenGold(MonsterStrength ms, bool addexp = true)
    {
        float plus = GetName(ms, "金");
        gold *= plus;
        exp *= addexp? plus : 1f;
    }
    //经验
    public void StrengthenExp(MonsterStrength ms)
    {
        // Scales gold as well, and always multiplies exp by five times the factor: Commonly gives
        // ×1.5 gold and ×7.5 exp.
        float plus = GetName(ms, "经");
        gold *= plus;
        exp *= plus * 5f;
    }

    /// <summary>
    /// Returns the factor and appends the tag as a side effect. Normal and Commonly use plain tags,
    /// SmallHead and EVIL share the "[强…]" tag at different factors, and every other value falls to
    /// 2.33 with "【强…】".
    /// </summary>
    private float GetName(MonsterStrength ms, string nick)
    {
        float plus;
        if (ms == MonsterStrength.Normal)
        {
            plus = 1.2f;
            nickName = nickName + "[" + nick + "]";
        }
        else if (ms == MonsterStrength.Commonly)
        {
            plus = 1.5f;
            nickName = nickName + "【" + nick + "】";
        }
        else if (ms == MonsterStrength.SmallHead)
        {
            plus = 1.95f;
            nickName = nickName + "[强" + nick + "]";
        }
        else if (ms == MonsterStrength.EVIL)
        {
            plus = 3.21f;
            nickName = nickName + "[强" + nick + "]";
        }
        else
        {
            plus = 2.33f;
            nickName = nickName + "【强" + nick + "】";
        }
        return plus;
    }

    public System.DateTime GetSignTime()
    {
        // An empty signlist makes index −1 throw, and text that doesn't parse as a date makes
        // Convert.ToDateTime throw.
        string a = log.signlist[log.signlist.Count - 1];
        a = EncryptionCode.Decrypt(a);
        System.DateTime tt = System.Convert.ToDateTime(a);
        return tt;
    }
}

/// <summary>
/// 设置页面数据
/// </summary>
[System.Serializable]
public class LogSetting
{
    public int maxLogCount = 30;            //最大保存战斗场数   TbLogSaved
    public float maxbuyfood = 0;//购买体力的数量1-10000
    public bool mapfilter;                    //特效
    public int minlevel;                    //最低主角等级
    /// <summary>
    /// Entries are stored encrypted; GetSignTime decrypts only the last one.
    /// </summary>
    public List<string> signlist = new List<string>(); //签到日期 //TbLogSaved
    public string signvip =string.Empty;               //签到记录VIP值1-10000TbLogSaved
    public string vipstartdate30 = string.Empty;                //包月VIP开通时间
    public string vipenddate30 = string.Empty;    //包月VIP结束时间
    public string vipstartdate60 = string.Empty;                //包月VIP开通时间
    public string vipenddate60 = string.Empty;    //包月VIP结束时间
    public float maxBagCount = 100;	/// 装备背包最大容纳格子数 TbLogSaved
    public float maxItemBagCount = 50;	/// 道具背包最大容纳格子数 TbLogSaved
    public int buyBagcount = 5;   ///每次购买容量         TbLogSaved
    public int buyItemcount = 5;   ///每次购买容量         TbLogSaved
    public int makeitemcount = 1000; //能够制作的道具上限
    public string exittime = string.Empty;             //离线时间charactersaved             
    public int orderbyarticle = 1; //是否自动整理，1是自动整理，2是手动
    public int clearEquipment =1;    //是否显示垃圾装备 1已删除低级装备
    public int clearGems = 1;           //是否显示垃圾宝石  1已删除低级宝石
    public bool autoyb = false;     //期末考试自动重复进行
    public string version;//版本号        TbLogSaved
    public string birthtime;              //注册时间   TbLogSaved
    public string alltime;              //充值记录  TbLogSaved
    public float gemstoneScore = 0;        //宝石价格固定值
}

/// <summary>
/// 奖励数据
/// </summary>
[System.Serializable]
public class Reward
{
    /// <summary>
    /// Every field, including the count, is kept as a string.
    /// </summary>
    public string objectid = string.Empty;         //奖励单号
    public string itemid = "0000";              //物品ID
    public string rewardcount = "1";            //奖励数量为1
    public string rewardid =string.Empty;           //奖励项目1：论剑场，2：通吃，3：有奖竞猜
    public string endtime = string.Empty;              //过期时间
}

/// <summary>
/// 收集物品数据
/// </summary>
[System.Serializable]
public class CollectionItem
{
}
/// <summary>
/// 物品数据
/// </summary>
[System.Serializable]
public class Item
{
    public float level;	 /// 使用等级
    public float quality;	/// 品质
    public float binding = 0;	/// 绑定状态
    public float maxAdd = 0;	/// 每回合生效
    public float sale = 0;		/// 是否已卖
    public string id = string.Empty;			/// 物品随机ID
    /// <summary>
    /// BasePlayer counts a socketed gem only when this is true.
    /// </summary>
    public bool use = false;		/// 是否已使用
    public string gemid = string.Empty;   ///宝石ID
    public float getInShop = 0;  /// ＝1表示已经买了  ＝2 表示不知道是什么
    public string nickName = string.Empty;		/// 名字
    public string introduce = string.Empty;	/// 简介
    public float count = 1f;		/// 数量
    public float YBprice = 0;      ///元宝价格
    public float MBprice = 0;     ///酒币价格
    public float price = 0;	/// 价格
    public string typeIntroduce = string.Empty;		/// 类型
    public float bigtype = 0;		/// 物品主分类，分为5:
    public float madeType = 0;		/// 制作类型 
    public int smalltype;		/// 物品次分类 和装备部位对应；0没有1头部2胸部3双肩4双腕5双手6腰部7双腿8双靴9项链10戒指11耳环12脚链13武器
    /// <summary>
    /// For gems, BasePlayer.AddGems adds hole1 as the main amount and hole2 as the crystal stones'
    /// resistance amount, each times the heart9 multiplier.
    /// </summary>
    public float hole1 = -1;				/// 孔1（符石）
    public float hole2 = -1;				/// 孔2（符石）
    public bool lockItem = false;   /// 道具锁定，防止误点击
}

/// <summary>
/// Adds no members to BaseMonster; the attribute only marks it serializable.
/// </summary>
[System.Serializable]
public class Monster : BaseMonster
{

}
/// <summary>
/// A plain per-level value holder, not marked serializable, unlike the classes above.
/// </summary>
public class LevelUp
{
    public float level;// 等级
    public float book135;// 135章修炼 
    public float book246;// 246章修炼 
    public float book789;// 789章修炼 
    public float book9;// 9章修炼 
    public float pet;// 灵宠修炼 
    public float gold;// 金钱 
    public float book135gold;//
    public float book246gold;//
    public float book789gold;// 
    public float book9gold;// 
    public float intensifyRate;// 进阶加速度
    public float intensifyGold;// 进阶遗产
    public float intensifyValue;// 进阶属性值
}
