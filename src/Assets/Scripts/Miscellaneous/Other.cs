/*
 * Plain serializable data holders for maps, dungeon entry logs, item tallies and skills; Unity's
 * Serializable attribute lets their public fields be saved and shown in the editor. BuyLog is the
 * only class with behavior: it keeps item names and counts in paired parallel lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Map
{
	public string id;// ,//ID
	public string nickName = "新手村";// ,//昵称
	public float level = 1;
	public string monsterID;// ,//怪物
	public int maptype;// ,//是否需要每日记录，1需要，没有为-1
	public string metal;// ,//矿
	public string plant;// ,//植物
	public string introduce;// ,//地图简介
	public bool clearup;// ,//清理副本
	public float currentIndex;// ,//当前索引层数
	public float maxIndex;// ,//最大索引层数
	public float limitCount;// ,//副本每日限制次数
}
[Serializable]
public class LogCopy{
	public string id;//副本名
	public int maptype;//副本等级
	public bool clear;//清空副本记录
	public float alreadyCount;//已进入次数
	public float addcount;//购买次数
	public string dietime;//已经通关时间
	public string birthtime;//已经通关时间
	public bool die;//已经死亡
	public float wince;
	public int maxFloor;
	public float limitCount = 3;//最大进入次数

}
[Serializable]
public class BuyLog
{
	public float maxgetenergy;
	public int md5;
	public string ip;

	/// <summary>
	/// Each name list pairs by index with the count list below it, so both must stay the same
	/// length; LogADD keeps this by always appending to both together.
	/// </summary>
	public List<string> getarticle = new List<string>();
	public List<long> getarticlecount = new List<long>();
	public List<string> usearticle = new List<string>();
	public List<long> usearticlecount = new List<long>();
	public List<string> oldarticle = new List<string>();
	public List<long> oldarticlecount = new List<long>();


	/// <summary>
	/// Adds count to the tally for type: add true updates the get lists, false (the default) the
	/// use lists. Example: LogADD("x", 5) then LogADD("x", 3) leaves usearticle ["x"] and
	/// usearticlecount [8].
	/// </summary>
	public void LogADD(string type,long count,bool add = false){
		List<string> tem = add ? getarticle : usearticle;
		List<long> tem2 = add ? getarticlecount : usearticlecount;
		// Names added here never repeat, so the first match found by this linear search is the
		// only one.
		int index = tem.IndexOf (type);
		if (index == -1) {

			tem.Add (type);
			tem2.Add (count);
		} else {
			tem2 [index] += count;
		}
	}
}

[Serializable]
public class Skill
{
	public string id = "001";//技能ID
	public int heartIndex;//技能是哪个心法的
	public string nickName = "普通攻击";//技能名
	public string introduce;//技能描述
	public int targetCount = 1;//作用目标
	public int level = 1;//技能等级
	public bool use;//是否已安装
	public bool main;//是否是辅助心法
}
