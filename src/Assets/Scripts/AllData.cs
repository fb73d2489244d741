using UnityEngine;
public class BaseItem
{
    public string id = string.Empty;
    public string type = string.Empty;                             //物品类型
    /// <summary>
    /// 物品名称
    /// </summary>
    public string nickName = "空";                              //名称
    /// <summary>
    /// 曾用名
    /// </summary>
    public string oldName = string.Empty;
    public bool use;                                      //正在使用
    public float bigtype;                                 //大类型
    public float madeType;                                //大类型
    public float ce;                                      //评分

    public float quality;                                 //品阶
    /// <summary>
    /// 属性系
    /// </summary>
    public bool boss;                                     //属性系 boss专属
    public float goldAttack;                               //属性系 金攻击
    public float goldDefence;                              //属性系 金防御
    public float woodAttack;                               //属性系 木攻击
    public float woodDefence;                              //属性系 木防御
    public float waterAttack;                              //属性系 水攻击
    public float waterDefence;                             //属性系 水防御
    public float fireAttack;                               //属性系 火攻击
    public float fireDefence;                              //属性系 火防御
    public float earthAttack;                              //属性系 土攻击
    public float earthDefence;                             //属性系 土防御
    public float RegoldDefence;                            //属性系 扛金
    public float RewoodDefence;                            //属性系 扛木
    public float RewaterDefence;                           //属性系 扛水
    public float RefireDefence;                            //属性系 扛火
    public float ReearthDefence;                           //属性系 扛土
    /// <summary>
    /// 基础属性
    /// </summary>
    public float baseAttack;                               //基础属性 攻击
    public float baseDefence;                              //基础属性 防御
    public float baseDodge;                                //基础属性 闪避值
    public float baseHitrate;                              //基础属性 命中率
    public float baseHp;                                   //基础属性 HP
    public float baseCrit;                                 //基础属性 暴击率
    public float baseCritRisistance;                       //基础属性 暴击抵抗率
    /// <summary>
    /// 综合属性（不是基础属性的属性是由基础属性构成）
    /// </summary>
    public float attack;                                   //加权前攻击
    public float hitRate;                                  //加权前命中率
    public float crit;                                     //加权前暴击率
    public float critRisistance;                            //加权前暴击抵抗率
    public float defence;                                  //加权前防御
    public float maxHp;                                    //加权前HP

    public float dodge;                                    //加权前闪避率
    //属性乘
    public float strongPoint;                              //力量
    public float healthPoint;                              //健康
    public float staminaPoint;                             //耐力
    public float bodyPoint;                                //体质
    public float allPoint;                                 //全属性
    //属性加
    public float critTime;                                 //暴击伤害倍率
    public float hpAbsorb;                                 //生命吸收
    public float hpReply;                                  //生命恢复
    public float luck;                                     //幸运
    public float strengthenCount;                          //强化棒强化次数

    public float finalHit;                                 //最终伤害增益
    public float reduceHit;                                //伤害减免

    /// <summary>
    ///装备强化系统，不叠加
    /// </summary>
    public float intensifyLevel;                          //强化等级
    public float intensifyAttack;                         //强化后基础物攻
    public float intensifyDefence;                        //强化后基础防御
    public float intensifyDodge;                          //强化后闪避修正
    public float intensifyHitrate;                        //强化后命中修正
    public float intensifyHp;                             //强化后基础HP
    public float intensifyCrit;                           //强化后暴击几率
    /// <summary>
    /// 装备洗练，卷轴洗练 0不可洗练，1可洗练，完美洗练把词条位置栏替换成可洗练,2等洗练，3-5星洗练
    /// </summary>
    public float inscription;
    public bool lockItem;

    public float attackPercent = 1;                                //强化守护属性加成 暴击加成
    public float defencePercent = 1;                                 //强化守护属性加成 闪避加成
    public float hpPercent = 1;                                    //强化守护属性加成 命中加成
    public float hitratePercent = 1;                              //强化守护属性加成     暴击抵抗加成

    /// <summary>
    /// 对象数量
    /// </summary>
    public float count = 1;                                      //数量
    public float level = 1;                                      //类型：经验值/技能等级/ 功能上限//限制等级
    public string introduce = string.Empty;                        //介绍
}
public class BaseMonster : BaseRole
{
    public string skill;            //怪物技能名称
    /// <summary>
    /// 掉落宝物列表
    /// </summary>
    public System.Collections.Generic.List<string> droplist = new System.Collections.Generic.List<string>();
}
