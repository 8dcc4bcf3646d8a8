/*
 * Fills a scroll list of date buttons with numbers. Start finds the child ScrollRect and calls
 * CreatBtnList. It walks the children of the Panel in order and writes a number into the first
 * Text under each child. Year items count up from 2000, and Mouth and Day items count up from 1.
 * How many numbers appear depends on how many children the Panel has.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class DataListChoice : MonoBehaviour
{
    public enum DataKind
    {
        Year,
        Mouth,
        Day
    }

    public DataKind ownKind;
    public Text TxtShow;
    private ScrollRect scr;
    private List<Button> btnItems = new List<Button>();
    // Use this for initialization
    private void Start()
    {
        scr = transform.Find("ScrollRect").gameObject.GetComponent<ScrollRect>();
        CreatBtnList();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void CreatBtnList()
    {
        if (ownKind == DataKind.Year)
        {
            int i = 0;
            foreach (Transform item in scr.transform.Find("Panel"))
            {
                // Example: the third child (i = 2) shows 2002; in the Mouth or Day branch it would
                // show 3.
                item.GetComponentInChildren<Text>().text = (2000 + i).ToString();
                i++;
            }
        }
        else if (ownKind == DataKind.Mouth)
        {
            int i = 0;
            foreach (Transform item in scr.transform.Find("Panel"))
            {
                item.GetComponentInChildren<Text>().text = (1 + i).ToString();
                i++;
            }
        }
        else if (ownKind == DataKind.Day)
        {
            int i = 0;
            foreach (Transform item in scr.transform.Find("Panel"))
            {
                item.GetComponentInChildren<Text>().text = (1 + i).ToString();
                i++;
            }
        }
    }
}
