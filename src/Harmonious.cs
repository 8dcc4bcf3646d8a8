/*
 * Masks listed words in a string with asterisks. The first access to Instance creates the object
 * and loads the Hexie text resource into the static library list. ChangeVocabulary checks the
 * entries in list order and replaces every occurrence of each one with as many asterisks as the
 * entry has characters.
 */
using System.Collections.Generic;
using UnityEngine;
public class Harmonious : MonoBehaviour
{
    public static List<string> library = new List<string>();
    /// <summary>
    /// 单例对象
    /// </summary>
    private static Harmonious instance;

    public static Harmonious Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Harmonious();
                instance.GetLibrary();
            }
            return instance;
        }
    }

    /// <summary>
    /// 读取txt库
    /// </summary>
    public void GetLibrary() 
    {
        string Strtxt = Resources.Load<TextAsset>("Hexie").text;
        string[] library_ = Strtxt.Split('|');
        for (int i = 0; i < library_.Length; i++)
        {
            // Each piece between | separators loses its first and last character, so a 5-character
            // piece keeps its middle 3.
            library.Add(library_[i].Substring(1,library_[i].Length-2));
        }
    }

    /// <summary>
    /// 屏蔽字替换
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public string ChangeVocabulary(string s)
    {
        string newS = s;
        for (int i = 0; i < library.Count; i++)
        {
            if (newS.Contains(library[i]))
            {
                string tmp=null;
                for (int j = 0; j < library[i].Length; j++)
                {
                    tmp = tmp + "*";
                }
                // Example: an entry of 2 characters becomes "**" wherever it appears.
                newS = newS.Replace(library[i],tmp);
            }
        }

        return newS;
    }
}
