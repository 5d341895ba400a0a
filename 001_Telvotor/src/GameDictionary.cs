/*
 * Holds game texts as an XML-serializable list of key/value entries, and Load turns them into a
 * lookup table that a static event announces. The static GetText overloads read that table through
 * a shared instance that is fetched on first use, and can fill '#' placeholders with values
 * through replaceHashes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameDictionary  {
    public string dupa;
        /// <summary>
        /// Taken from Master.data.gameData.dictionary on the first GetText call. Load must have run
        /// on that object, or every lookup misses.
        /// </summary>
        public static GameDictionary instance;
    [System.Xml.Serialization.XmlArray("dictionary")]
    [System.Xml.Serialization.XmlArrayItem("Text")]
    public List<Text> dictionary = new List<Text>();
    [System.Xml.Serialization.XmlIgnore]
    public Dictionary<string, string> texts = new Dictionary<string, string>();

    public delegate void GameDictionaryIntialized();
    public static event GameDictionaryIntialized OnGameDictionaryIntialized;
    public void Load()
    {
        texts = new Dictionary<string, string>();
        foreach (Text t in dictionary)
        {
            // The indexer assignment means a repeated key keeps the last entry's value instead of
            // throwing.
            texts[t.key] = t.value;
        }

        // With no subscriber, neither the event nor the empty-table error happens.
        if(OnGameDictionaryIntialized != null)
        {
            if(texts.Count > 0)
            {
                OnGameDictionaryIntialized();
            }
            else
            {
                Debug.LogError("Game Texts are zero");
            }
        }
    }



    /// <summary>
    /// Appends the value with the same index after each '#'-separated piece. For example, "a#b#c"
    /// with ["1","2"] gives "a1b2c", while ["1","2","3"] gives "a1b2c3", and any surplus values are
    /// dropped.
    /// </summary>
    public static string replaceHashes(string text, string[] values)
    {
        string[] splitted = text.Split('#');
        text = string.Empty;
        for (int i = 0; i < splitted.Length; i++)
        {
            text += splitted[i];
            if(i < values.Length)
            text += values[i];
        }

        return text;

    }

    public enum VariableNames
    {
        family_select_all ,
        family_select_back_button
    }

  static public string GetText(VariableNames varName)
    {
        return GetText(varName.ToString());
    }
   static public string GetText(VariableNames varName,string value)
    {
        return replaceHashes(GetText(varName.ToString()),new string[] { value});
    }
    static public string GetText(VariableNames varName, string[] values)
    {
        return replaceHashes(GetText(varName.ToString()), values);
    }


    static public string GetText(string varName)
    {
        if(instance == null)
        {
            instance = Master.data.gameData.dictionary;
        }
        if (instance.texts.ContainsKey(varName))
        {
            return instance.texts[varName];
        }
        // A missing key yields this marker text rather than an exception.
        return "No Var " + varName;
    }

    static public string GetText(string varName, string value)
    {
        return replaceHashes(GetText(varName), new string[] { value });
    }
    static public string GetText(string varName, string[] values)
    {
        return replaceHashes(GetText(varName), values);
    }




    [System.Serializable]
    public class Text
    {
        public string key;
        public string value;
        public Text(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
        public Text()
        {
        }
    }

}
