/*
 * Filters a country-code list by substring into at most MAX_FILTERED_RESULTS entries. It draws
 * them every OnGUI call as image buttons in a scroll view on the right half of the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionList : MonoBehaviour {

    public List<string> data;

    public string[] refData;

    public static int MAX_FILTERED_RESULTS = 10;

    public Texture buttonImage;


    private Vector2 scrollPosition = Vector2.zero;
    static int buttonH = 200;
    static int buttonW = 400;
    private GUIStyle style = new GUIStyle();
    /// <summary>
    /// Row pitch: each 200-pixel row is followed by a 10-pixel gap, so row i starts at 210*i and 3
    /// rows need 630 pixels of content.
    /// </summary>
    static int margin = 10 + buttonH;


    // Use this for initialization
    void Start()
    {
        refData = Constants.COUNTRY_CODES;
        data = new List<string>();
        style.stretchWidth = true;
        style.stretchHeight = true;
        style.overflow = new RectOffset(100, 100, 100, 100);
    }

    /// <summary>
    /// Contains is case-sensitive and entries keep their reference order. An empty filter matches
    /// every entry, giving the first ten.
    /// </summary>
    public void FilterData(string filter)
    {
        data.Clear();
        for (int i = 0; i < refData.Length; i++)
        {
            if (refData[i].Contains(filter))
            {
                data.Add(refData[i]);
                if (data.Count >= MAX_FILTERED_RESULTS)
                    break;
            }
        }
    }


    void OnGUI()
    {
        // Draws the filtered data list; index is -1 in any frame with no click.
        int index = ButtonScroll(data.ToArray());
        Debug.Log(index);
    }

    int ButtonScroll(string[] data)
    {
        int index = -1;

        // The content is as high as its rows, so every row can be scrolled to.
        scrollPosition = GUI.BeginScrollView(new Rect(Screen.width / 2, 0, 500, Screen.height), scrollPosition, new Rect(0, 0, 600, margin * data.Length));

        for (int i = 0; i < data.Length; i++)
        {
            if (GUI.Button(new Rect(0, margin * i, buttonW, buttonH), new GUIContent(data[i], buttonImage), style))
            {
                index = i;
            }
        }

        GUI.EndScrollView();

        return index;
    }
}
