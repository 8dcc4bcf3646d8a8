/*
 * Holds the three video lists that the list pages read, shared through a lazily created single
 * instance. Instance builds the object on first use and returns the same one afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipinModel {
    private static ShipinModel instance;
    public List<CShipinData> m_listOrigami = new List<CShipinData>();
    public List<CShipinData> m_listDraw = new List<CShipinData>();
    public List<CShipinData> m_listSpeak = new List<CShipinData>();
    public bool canAddData = true;//判断是否可以添加List数据
    public static ShipinModel Instance
    {
        get {
            if (instance == null)
            {
                instance = new ShipinModel();
            }
            return instance;
        }
    }  
    /// <summary>
    /// 测试添加测试数据到列表上
    /// </summary>
	public void AddListTest()
    {
        CShipinData testData = new CShipinData();
        testData.id = "6666";
        testData.videoName = "学画螃蟹";
        testData.videoUrl = "http://www.videohost.example/kidsVideo/LearnDraw/01螃蟹.mp4";
        testData.texture2d = Resources.Load<Texture2D>("TestLoad");
        // One CShipinData object is added 18 times to each list, so all 54 entries share id 6666
        // and so share one PlayerPrefs download value.
        for (int i = 0; i < 18; i++)
        {
            m_listOrigami.Add(testData);
            m_listDraw.Add(testData);
            m_listSpeak.Add(testData);
        }
    }
}
