/*
 * Loads a JSON text asset from Resources in Start, keeps its MotivationalQuotes array, and
 * RandomQuote copies a random entry into currentQuote.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class MotivationalQuoteManager : MonoBehaviour
{
    public static MotivationalQuoteManager instance;
    [HideInInspector] public string currentQuote;

    IDictionary motivation;
    IList motivationalQuoteList;
    /// <summary>
    /// Resources path of the JSON asset, given without a file extension.
    /// </summary>
    public string motivationalQuotes;
    void Awake()
    {
        instance=this;
    }
    void Start()
    {
        string loadText = GetDetailsFromFile(motivationalQuotes);
        motivation = Json.Deserialize(loadText) as IDictionary;
        motivationalQuoteList = motivation["MotivationalQuotes"] as IList;
    }

    public void RandomQuote()
    {
        // Integer Random.Range excludes its max, so with 4 quotes the index runs from 0 to 3.
        int randomNumber = Random.Range(0, motivationalQuoteList.Count);
        currentQuote = motivationalQuoteList[randomNumber].ToString();
	}
    string GetDetailsFromFile(string fileName)
    {
        TextAsset textAsset = Resources.Load(fileName) as TextAsset;
        return textAsset.text;
    }
}
