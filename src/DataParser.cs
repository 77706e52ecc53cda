/*
 * Loads a text table from a CSV or JSON resource and turns it into one dictionary per language for
 * lookups by key. LoadCSV or LoadJson first fills mDataTable with each row key and its cells.
 * ParseDataTable then pivots that table into mKeyValues, using the Language row to name the
 * columns. TokenFromKey reads mKeyValues for the language set through Language. SaveToJson writes
 * the mDataTable from the last load back out as a JSON resource, so it must come after a
 * successful load.
 */
using UnityEngine;
using System.Collections.Generic;
using NickMiniJSON;
using System.IO;
using System.Text.RegularExpressions;

[System.Serializable]
public class DataParser
{
    /// <summary>
    /// Resource name without extension. ReadCSV loads it from Resources/CSV.
    /// </summary>
    [SerializeField]
    string mCSV;
    /// <summary>
    /// Resource name without extension. ReadJson loads it from Resources/Json, and SaveToJson
    /// writes a file with this name.
    /// </summary>
    [SerializeField]
    string mJson;

    /// <summary>
    /// Maps each language name to its key-to-text dictionary. ParseDataTable fills it and
    /// TokenFromKey reads it.
    /// </summary>
    Dictionary<string, Dictionary<string, string>> mKeyValues;
    /// <summary>
    /// Maps each row key to its cells in column order, as read from the file. The Language row
    /// holds one language name per column, and the table is kept so SaveToJson can write it out.
    /// </summary>
    Dictionary<string, List<string>> mDataTable;
    /// <summary>
    /// Must be set through Language before TokenFromKey is called, since it is used directly as a
    /// dictionary key.
    /// </summary>
    string mLanguageKey;

    public DataParser()
    {
        mKeyValues = new Dictionary<string, Dictionary<string, string>>();
    }
    public DataParser(string i_csvFile,string i_jsonFile)
    {
        mCSV = i_csvFile;
        mJson = i_jsonFile;
        mKeyValues = new Dictionary<string, Dictionary<string, string>>();
    }

    public string CSVFile { set { mCSV = value; } }
    public string JsonFile { set { mJson = value; } }
    public string Language { set { mLanguageKey = value; } }

    //If using the File Reader, set variables defined in the first part of this class to the proper values.
    public bool LoadCSV()
    {
        // Returns false when the name is null or empty or the asset is not found. True means both
        // tables were rebuilt from the file.
        if (mCSV != null && mCSV != string.Empty)
        {
            if (ReadCSV() == false)
            {
                Debug.LogError("Unable to read from CSV file: " + mCSV);
                return false;
            }
        }
        else
        {

            Debug.Log("CSV file name is null/empty");
            return false;
        }

        return true;
    }

    public bool LoadJson()
    {
        if (mJson != null && mJson != string.Empty)
        {
            if (ReadJson() == false)
            {
                Debug.LogError("Unable to read from Json file: " + mJson);
                return false;
            }
        }
        else
        {

            Debug.Log("Json file name is null/empty");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes under Application.dataPath, which in the editor is the project's Assets folder, so
    /// the file lands where ReadJson's Resources.Load looks. mDataTable must already hold a loaded
    /// table.
    /// </summary>
    public bool SaveToJson()
    {
        string json = CreateJsonString();
        string path = Application.dataPath + "/Resources/Json/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // An existing file with the same name is overwritten, because the writer is opened without
        // append.
        using (StreamWriter sw = new StreamWriter(path + mJson + ".json"))
        {
            sw.Write(json);

            return true;
        }

    }

    /// <summary>
    /// When the language or key is absent, it logs and returns a marker string rather than failing,
    /// so callers still get text to display.
    /// </summary>
    public string TokenFromKey(string i_key)
    {

        if (mKeyValues.ContainsKey(mLanguageKey))
        {
            if (!mKeyValues[mLanguageKey].ContainsKey(i_key))
            {
                Debug.Log("Unable to find key in dictionary: " + i_key);
                return "#Missing Key#";
            }

            return mKeyValues[mLanguageKey][i_key];

        }
        else
        {
            Debug.Log("Unable to find language in dictionary: " + mLanguageKey);

            return "#Missing Language#";
        }
    }

    /// <summary>
    /// Column i of every row except Language goes to languages[i]. For example, Language=[en,fr]
    /// and Hello=[Hi,Salut] give en→{Hello:Hi} and fr→{Hello:Salut}. Every row therefore needs at
    /// least as many cells as the Language row.
    /// </summary>
    void ParseDataTable(ref Dictionary<string, List<string>> i_table)
    {
        if (mKeyValues == null)
        {
            mKeyValues = new Dictionary<string, Dictionary<string, string>>();
        }
        List<string> languages = i_table["Language"];


        //make a matrix for the character data from a dictioanry table.
        for (int i = 0; i < languages.Count; i++)
        {
            string language = languages[i];
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            foreach (string key in i_table.Keys)
            {
                if (key == "Language")
                {
                    continue;
                }
                tempDic.Add(key, i_table[key][i]);
            }

            // A column whose language name is empty is dropped after its dictionary has been
            // built.
            if (language == string.Empty) continue;

            if (mKeyValues.ContainsKey(language))
            {
                Debug.LogError("Dic Always contains Key: " + language);
            }

            mKeyValues.Add(language, tempDic);
        }
    }

    /// <summary>
    /// Backslashes, quotes and line breaks in a cell are escaped, so the file reads back as JSON.
    /// </summary>
    string CreateJsonString()
    {
        // Builds the text by hand, putting commas only between items, as tracked by the two
        // counters. Two rows come out as {"Language":["en","fr"],\n"Hello":["Hi","Salut"]}.
        string JsonObj = "{";
        int index = 0;
        foreach (KeyValuePair<string, List<string>> pair in mDataTable)
        {
            index++;
            string key = pair.Key;
            JsonObj += "\"" + key + "\":[";

            List<string> list = pair.Value;
            int listIndex = 0;
            foreach (string value in list)
            {
                listIndex++;
                JsonObj += "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
                if (listIndex != list.Count)
                {
                    JsonObj += ",";
                }
            }
                JsonObj += "]";
            if (index != mDataTable.Count)
            {
                JsonObj += ",\n";
            }
        }
        JsonObj += "}";

        return JsonObj;
    }

    //Create a dic table of all String/String Values for the game.
    bool ReadJson()
    {
        // Cleared first so that a reload replaces the languages instead of merging into them.
        mKeyValues.Clear();
        TextAsset jsonAsset = Resources.Load("Json/" + mJson) as TextAsset;
        if (jsonAsset == null)
        {
            return false;
        }
        string JsonString = jsonAsset.text;

        // Each top-level value must be an array of strings, or the casts below throw.
        Dictionary<string, object> jsonTable = Json.Deserialize(JsonString) as Dictionary<string, object>;

        if (mDataTable == null)
        {
            mDataTable = new Dictionary<string, List<string>>();
        }
        else
        {
            mDataTable.Clear();
        }
        var it = jsonTable.Keys.GetEnumerator();
        while (it.MoveNext())
        {
            List<object> row = (List<object>)jsonTable[it.Current];
            List <string> values = new List<string>(row.Count);
            for (int i = 0; i < row.Count; i++)
            {
                values.Add((string)row[i]);
            }
            mDataTable.Add(it.Current, values);
        }

        

        ParseDataTable(ref mDataTable);

        return true;
    }

    //Create a dic table of all String/String Values for the game.
    bool ReadCSV()
    {
        // Both tables are reset before loading so rows from an earlier file do not linger.
        mKeyValues.Clear();
        if (mDataTable == null)
        {
            mDataTable = new Dictionary<string, List<string>>();
        }
        else
        {
            mDataTable.Clear();
        }


        TextAsset csvAsset = Resources.Load("CSV/" + mCSV) as TextAsset;
        if (csvAsset == null)
        {
            return false;
        }

        using (StreamReader sr = new StreamReader(new MemoryStream(csvAsset.bytes)) )
        {
            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();
                // Splitting on raw commas means a cell cannot hold a literal comma. The markers
                // |c|, |nl| and |qt| stand in for a comma, a line break and a double quote and are
                // restored after the split, in any letter case. For example, a|C|b becomes a,b.
                string[] val = line.Split(',');
                string replaceCommaPattern = @"\|c\|";
                string replaceNewLinePattern = @"\|nl\|";
                string replaceQuotePattern = @"\|qt\|";

                for (int j = 0; j < val.Length; j++)
                {
                    Regex commaReg = new Regex(replaceCommaPattern, RegexOptions.IgnoreCase);
                    if (commaReg.IsMatch(val[j]))
                    {
                        val[j] = commaReg.Replace(val[j], ",");
                    }

                    Regex newLineReg = new Regex(replaceNewLinePattern, RegexOptions.IgnoreCase);
                    if (newLineReg.IsMatch(val[j]))
                    {
                        val[j] = newLineReg.Replace(val[j], "\n");
                    }

                    Regex quotedReg = new Regex(replaceQuotePattern, RegexOptions.IgnoreCase);
                    if (quotedReg.IsMatch(val[j]))
                    {
                        val[j] = quotedReg.Replace(val[j], "\"");
                    }
                }


                // The first cell is the row key and the rest are per-language cells, so the line
                // Hello,Hi,Salut gives Hello→[Hi,Salut].
                string key = val[0];

                List<string> values = new List<string>();
                for (int i = 1; i < val.Length; i++)
                {
                    values.Add(val[i]);
                }

                if (mDataTable.ContainsKey(key))
                {
                    Debug.LogError("Dic Key exists: " + key);
                }

                mDataTable.Add(key, values);
            }
            // The pivot runs only after every line has been read, so the Language row may appear
            // anywhere in the file.
            ParseDataTable(ref mDataTable);

            return true;
        }
    }

    bool WriteJson()
    {
        return false;
    }
}
