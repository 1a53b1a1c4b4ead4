// Stand-in for NGUI: the panel marker, labels and localization the game's panels call. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

/// <summary>Its object's label takes Localization's text for key.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    public void Localize()
    {
        GetComponent<UILabel>().text = Localization.instance.Get(key);
    }
}

/// <summary>Strings from one plain "key = value" file per language in folder.</summary>
public class Localization : MonoBehaviour
{
    private static Localization mInstance;
    public string folder = Path.Combine(AppContext.BaseDirectory, "Languages");
    private string mLanguage;
    private Dictionary<string, string> mDictionary = new Dictionary<string, string>();

    public static Localization instance
    {
        get
        {
            if (mInstance == null) mInstance = FindObjectOfType(typeof(Localization)) as Localization;
            return mInstance;
        }
    }

    public string[] languages
    {
        get { return Directory.GetFiles(folder, "*.txt").Select(Path.GetFileNameWithoutExtension).ToArray(); }
    }

    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            mLanguage = value;
            mDictionary.Clear();
            foreach (string line in File.ReadAllLines(Path.Combine(folder, value + ".txt")))
                if (line.Contains("=")) mDictionary[line.Split('=')[0].Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
        }
    }

    /// <summary>The key itself where the language has no text for it.</summary>
    public string Get(string key)
    {
        return mDictionary.ContainsKey(key) ? mDictionary[key] : key;
    }
}
