using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The save format of the player's progress. Each entry of the save dictionary is named by an
/// Identify; a list is kept as a List&lt;object&gt; of its items' strings and a single value as its
/// string. As text, every entry is one line: "L" (list) or "V" (value), the entry name, then each
/// item, each one led by the entry's token.
/// </summary>
public class SaveInforamtion
{
    /// <summary>
    /// Names one entry of the save and the token that leads each of its items in the text.
    /// </summary>
    public class Identify
    {
        public string name;
        public string token;

        public Identify(string name, string token)
        {
            this.name = name;
            this.token = token;
        }
    }

    private const char LIST = 'L';
    private const char VALUE = 'V';

    /// <summary>
    /// Keeps a list under the identify's name as the strings of its items, replacing what was
    /// there.
    /// </summary>
    public static void SaveDictonary<T>(Identify id, Dictionary<string, object> info, List<T> values)
    {
        List<object> res = new List<object>();
        for (int i = 0; i < values.Count; i++)
        {
            res.Add(values[i] + string.Empty);
        }
        info[id.name] = res;
    }

    /// <summary>
    /// Keeps one value under the identify's name as its string.
    /// </summary>
    public static void SaveDictonary(Identify id, Dictionary<string, object> info, object value)
    {
        info[id.name] = value + string.Empty;
    }

    /// <summary>
    /// What is kept under the identify's name: a List&lt;object&gt; for a list, a string for a
    /// value, null when the save has no such entry.
    /// </summary>
    public static object LoadDictonary(Identify id, Dictionary<string, object> info)
    {
        object value;
        if (info.TryGetValue(id.name, out value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Writes every entry of the dictionary as one line, with the tokens of the given identifies.
    /// </summary>
    public static string ToText(Dictionary<string, object> info, params Identify[] ids)
    {
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < ids.Length; i++)
        {
            Identify id = ids[i];
            object value = LoadDictonary(id, info);
            if (value == null)
            {
                continue;
            }
            IList list = value as IList;
            text.Append(list != null ? LIST : VALUE);
            text.Append(id.name);
            if (list != null)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    text.Append(id.token);
                    text.Append(list[j]);
                }
            }
            else
            {
                text.Append(id.token);
                text.Append(value);
            }
            text.Append('\n');
        }
        return text.ToString();
    }

    /// <summary>
    /// Reads back the lines that ToText wrote; a line whose name is none of the given identifies
    /// is skipped.
    /// </summary>
    public static Dictionary<string, object> FromText(string text, params Identify[] ids)
    {
        Dictionary<string, object> info = new Dictionary<string, object>();
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            if (line.Length == 0)
            {
                continue;
            }
            for (int j = 0; j < ids.Length; j++)
            {
                Identify id = ids[j];
                string head = id.name;
                if (line.Length - 1 < head.Length || string.CompareOrdinal(line, 1, head, 0, head.Length) != 0)
                {
                    continue;
                }
                string rest = line.Substring(1 + head.Length);
                if (rest.Length > 0 && !rest.StartsWith(id.token, StringComparison.Ordinal))
                {
                    continue;
                }
                string[] items = rest.Length == 0 ? new string[0] :
                    rest.Substring(id.token.Length).Split(new string[] { id.token }, StringSplitOptions.None);
                if (line[0] == LIST)
                {
                    info[id.name] = new List<object>(items);
                }
                else
                {
                    info[id.name] = items.Length > 0 ? items[0] : string.Empty;
                }
                break;
            }
        }
        return info;
    }
}
