/*
 * Holds one player's profile as plain public fields: identity, growth rates, attributes, active
 * buffs with end times, sign-in data, stars per stage, stamina, owned items, cleared stages and ad
 * counters. It has no behaviour of its own, so all reads and updates happen in the code that holds
 * an instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hero
{ 
    //玩家唯一ID
   public int id;
   //玩家的牛牛类型                
   public string cfgid = "0";                          
   //体力增长地点      
   public int GrowUp_power;
   //速度成长                            
   public float GrowUp_speed;
   //生命成长                
   public int GrowUp_life; 
    //增加金币比例           
   public float GrowUp_gain_money;  
    //增加道具获取机率                  
   public float GrowUp_gain_score;    
   //力量                    
   public int ATTR_power;   
   //体力                        
   public int ATTR_hp;  
   //移动速度                         
   public float ATTR_speed; 
   //视野                        
   public int BUFF_sight;    
   //操作反转                   
   public int BUFF_operation_reverse; 
   //加速                        
   public float BUFF_speed;    
   //力量                         
   public float BUFF_power;    
   //无敌时间                   
   public int BUFF_Invincible;             

    //玩家BUFF id
    public System.Collections.Generic.List<int> ALL_BUFF = new System.Collections.Generic.List<int>();
    //玩家BUFF结束时间
    public System.Collections.Generic.Dictionary<int,float> ALL_BUFF_END_TIME =new System.Collections.Generic.Dictionary<int,float>();
   

    public int last_signday;
    public string last_signday_string;

    //玩家关卡和对应的星级,第一个int是关卡，第二个int是星星数量
    public System.Collections.Generic.Dictionary<int, int> stage_star = new System.Collections.Generic.Dictionary<int,int>();
    //所需的体力值
    public int healthpower;
    /// <summary>
    /// Stamina cap 10 and recovery value 1200 are the construction defaults. heal_rem_time starts
    /// at -1 rather than 0.
    /// </summary>
    public int maxhealthpower = 10;
    public int healthpower_rev_time = 1200;
    public int heal_rev_time;
    public int heal_rem_time = -1;
    public SingleData player_sd;

    /// <summary>
    /// Item counts keyed by string id; the dictionary, like the buff and star collections, starts
    /// empty.
    /// </summary>
    public Dictionary<string, int> item = new Dictionary<string, int>();//玩家拥有物品

    public int clear_stage;//通关关卡数
    /// <summary>
    /// Starts at 2000 rather than 0.
    /// </summary>
    public int max_normal_stage = 2000;//当前通关最多得关卡

    /// <summary>
    /// The ad fields have no initializers, so they start as null or 0.
    /// </summary>
    public string ADResetDay;
    public int ADDayTime;
    public int ADPlayCD;
}
