/*
 * Holds the activity list and builds announcement data from fixed values for the notice and
 * activity screens. Everything is shared through the lazily created Instance. UIGameActivity calls
 * OpenActivity and then reads m_listActivity, UIgonggao reads m_gonggaolan, and UIgonggao clears
 * the activity list when it is destroyed. Activity_ResMsg reads HuazuoModel.Instance and
 * UIGameActivity.instance, so that screen's Awake must have run first. Gonggao_ResMsg builds a new
 * CgonggaoItem on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
  public  class GonggaoModel
    {

        /// <summary>
        /// Created on the first read of Instance and then kept, so m_listActivity and m_gonggaolan
        /// persist between screens.
        /// </summary>
        private static GonggaoModel instance;
        #region "活动模块"
        public Sprite frame;
        /// <summary>
        /// Assigned from UIGameActivity.sprites[0] each time ChangeTag runs.
        /// </summary>
        public Sprite textbg;
        public UnityEngine.UI.Text activityText;
        public static GonggaoModel Instance
        {

            get
            {
                if (instance == null)
                {
                    instance = new GonggaoModel();
                }
                return instance;
            }
        }
        /// <summary>
        /// UIGameActivity.m_curlist holds this same list object, so clearing or refilling it here
        /// changes what that screen reads.
        /// </summary>
        public List<Chuodong> m_listActivity = new List<Chuodong>();
        #endregion 

        /// <summary>
        /// UIgonggao.GonggaoSelect reads title and content from this object.
        /// </summary>
        public Cgonggaolan m_gonggaolan = new Cgonggaolan();

   
        public  void OpenActivity()
        {
          
            Activity_ResMsg();
        }
        public void Activity_ResMsg()
        {
            // Clearing first makes repeated calls replace the entry rather than append, so the
            // list holds one activity after each call.
            m_listActivity.Clear();
            {
                Chuodong data = new Chuodong();
                data.name = "一分钟学会画小狗";
                data.huodonItem = HuazuoModel.Instance.GetHuazuo();
                // UIGameActivity.instance is null until that screen's Awake runs, so calling this
                // earlier throws.
                data.headItem = UIGameActivity.instance.huodongHead;
                data.introduce = "本次活动为期7月1号~8月1号期间。\n在活动结束后的第二天（8月2号）会根据参与活动的作品点赞数来排名：第一名：200悠优币\n第二名：100悠优币\n第三名：80悠优币\n第四~五十名：50悠优币\n第五十一~两百名：30悠优币\n第两百零一~五百名：20悠优币\n参与奖：10悠优币\n";
                data.JumpScene = "FreeDraw";
                m_listActivity.Add(data);
            }

        }
        //消息模块，公告栏接口
        public CgonggaoItem Gonggao_ResMsg()
        {
            CgonggaoItem cgg = new CgonggaoItem();
            // The three items must exist before indices 0 to 2 are assigned below.
            for (int i = 0; i < 3; i++)
            {
                Cgonggaolan a = new Cgonggaolan();
                cgg.gonggaolan.Add(a);
            }
            cgg.gonggaolan[0].title = "版本上线公告";
            cgg.gonggaolan[0].content = "版本上线相关公告";
            cgg.gonggaolan[1].title = "版本更新公告";
            cgg.gonggaolan[1].content = "版本更新相关公告";
            cgg.gonggaolan[2].title = "维护公告";
            cgg.gonggaolan[2].content = "维护相关公告";
            return cgg;
        }
    }
public class CgonggaoItem
{
    public List<Cgonggaolan> gonggaolan = new List<Cgonggaolan>();
}


public class Cgonggaolan
{
    public int id;
    public string title;
    public string content;
    public string time;
}
#region"活动"
public class Chuodong
{
    public string name;
    public Texture huodonItem;
    public Texture headItem;
    public string introduce;
    public string JumpScene;
}
#endregion
