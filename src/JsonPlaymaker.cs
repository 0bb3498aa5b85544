/*
 * Resolves the string keys used by the FB2 actions into values or JSON nodes, and writes values
 * back through them. A key not starting with '/' is a literal. One containing '/DB/' is passed,
 * minus its first four characters, to CDTables.instance. One containing '/JS/' names a
 * slash-separated path inside a JSONClass kept per Fsm in jsonList. A '.value' in a key makes the
 * text before it a key whose stored string becomes the real key; for example '/JS/ptr.value', with
 * '/JS/ptr' holding '/DB/hp', acts as '/DB/hp'. Path segments index into arrays when the current
 * node is a JSONArray and into object members otherwise.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using DMSimpleJSON;

public static class JsonPlaymaker
{
    #region Json保存
    /// <summary>
    /// One scratch object per running Fsm, created on first write and dropped when an action's
    /// OnExit removes the Fsm's entry.
    /// </summary>
    public static Dictionary<Fsm, JSONClass> jsonList = new Dictionary<Fsm, JSONClass>();

    public static JSONClass GetJson(Fsm instID)
    {
        if (!jsonList.ContainsKey(instID))
        {
            var res = new JSONClass();
            jsonList[instID] = res;
            return res;
        }
        return jsonList[instID];
    }

    public static string GetStringFromKey(this string key, Fsm instID)
    {
        if (key.Length == 0 || key[0] != '/')
        {
            return key;
        }
        // Text after the last '.value' is dropped; the prefix is resolved and its result replaces
        // the whole key.
        int index = key.LastIndexOf(".value");
        if (index != -1)
        {
            key = GetStringFromKey(key.Substring(0, index), instID);
        }
        if (key.Contains("/DB/"))
        {
            var v = CDTables.instance.GetData(key.Substring(4));
            return (v == null) ? string.Empty : v.Value;
        }
        else if (key.Contains("/JS/"))
        {
            return GetString(instID, key.Substring(4));
        }
        return key;
    }

    /// <summary>
    /// Applies only the '.value' indirection and returns the resulting key text, not the value it
    /// names, with no check for a leading '/'.
    /// </summary>
    public static string CheckValueString(this string key, Fsm instID)
    {
        int index = key.LastIndexOf(".value");
        if (index != -1)
        {
            key = GetStringFromKey(key.Substring(0, index), instID);
        }
        return key;
    }

    /// <summary>
    /// Returns false when the key is a literal or resolves to neither '/DB/' nor '/JS/', in which
    /// case nothing is written.
    /// </summary>
    public static bool SetStringFromKey(this Fsm instID, string key, string value)
    {
        if (key.Length == 0 || key[0] != '/')
        {
            return false;
        }
        int index = key.LastIndexOf(".value");
        if (index != -1)
        {
            key = GetStringFromKey(key.Substring(0, index), instID);
        }

        if (key.Contains("/DB/"))
        {
            CDTables.instance.SetData(key.Substring(4), value);
        }
        else if(key.Contains("/JS/"))
        {
            SetString(instID, key.Substring(4), value);
        }
        else
        {
            return false;
        }

        return true;
    }

    public static bool SetJsonFromKey(this Fsm instID, string key, JSONNode value)
    {
        if (key.Length == 0 || key[0] != '/')
        {
            return false;
        }

        int index = key.LastIndexOf(".value");
        if (index != -1)
        {
            key = GetStringFromKey(key.Substring(0, index), instID);
        }
        if (key.Contains("/DB/"))
        {
            CDTables.instance.SetData(key.Substring(4), value);
        }
        else if(key.Contains("/JS"))
        {
            SetJson(instID, key.Length >= 4 ? key.Substring(4) : string.Empty, value);
        }
        else
        {
            return false;
        }

        return true;
    }

    public static JSONNode GetJsonFromKey(this string key, Fsm instID)
    {
        if (key.Length == 0 || key[0] != '/')
        {
            return null;
        }

        int index = key.LastIndexOf(".value");
        if (index != -1)
        {
            key = GetStringFromKey(key.Substring(0, index), instID);
        }
        // Only '/DB' and '/JS' without the trailing slash are tested here, and a key of four
        // characters or fewer returns the whole root. So '/DB/' yields CDTables.rootJson and
        // '/JS/' yields the Fsm's scratch object.
        if (key.Contains("/DB"))
        {
            return (key.Length <= 4) ? CDTables.rootJson : CDTables.instance.GetData(key.Substring(4));
        }
        else if(key.Contains("/JS"))
        {
            return (!jsonList.ContainsKey(instID)) ? null :
                ((key.Length <= 4) ? jsonList[instID] : GetJson(jsonList[instID], key.Substring(4)));
        }
        return null;
    }

    /// <summary>
    /// Like GetJsonFromKey, but first removes depth trailing segments. Example: '/JS/a/b/c' with
    /// depth 1 resolves '/JS/a/b', and depth 0 leaves the key unchanged.
    /// </summary>
    public static JSONNode GetJsonParentFromKey(string key, int depth, Fsm instID)
    {
        if (key.Length == 0 || key[0] != '/')
        {
            return null;
        }

        int index = key.LastIndexOf(".value");
        if (index != -1)
        {
            key = GetStringFromKey(key.Substring(0, index), instID);
        }
        int i = -1;
        while (++i < depth)
        {
            key = key.Substring(0, key.LastIndexOf('/'));
        }
        if (key.Contains("/DB"))
        {
            return (key.Length <= 4) ? CDTables.rootJson : CDTables.instance.GetData(key.Substring(4));
        }
        else if (key.Contains("/JS"))
        {
            return (!jsonList.ContainsKey(instID)) ? null :
                ((key.Length <= 4) ? jsonList[instID] : GetJson(jsonList[instID], key.Substring(4)));
        }
        return null;
    }

    /// <summary>
    /// Splits off the last segment and removes it from its parent node. Example: '/JS/list/2'
    /// fetches '/JS/list' and, if that is a JSONArray, removes index 2; otherwise it removes the
    /// member named "2".
    /// </summary>
    public static void RemoveFromKey(string key, Fsm instID)
    {
        if (key.Length == 0 || key[0] != '/')
        {
            return;
        }

        int index = key.LastIndexOf(".value");
        if (index != -1)
        {
            key = GetStringFromKey(key.Substring(0, index), instID);
        }

        index = key.LastIndexOf('/');
        if (index == -1)
        {
            return;
        }

        JSONNode json = GetJsonFromKey(key.Substring(0, index), instID);
        if (json == null)
        {
            return;
        }

        key = key.Substring(index + 1);
        if (json.GetType() == typeof(JSONArray))
        {
            json.Remove(DMData.toInt(key));
        }
        else
        {
            json.Remove(key);
        }
    }

    /// <summary>
    /// Returns the key at position keyIndex of the object the key resolves to, or null if it is not
    /// a JSONClass.
    /// </summary>
    public static string GetJsonKey(this string key, int keyIndex, Fsm instID)
    {
        if (key.Length == 0 || key[0] != '/')
        {
            return null;
        }

        int index = key.LastIndexOf(".value");
        if (index != -1)
        {
            key = GetStringFromKey(key.Substring(0, index), instID);
        }

        var jobj = GetJsonFromKey(key, instID) as JSONClass;
        return (jobj == null) ? null : jobj.GetKey(keyIndex);
    }

    /// <summary>
    /// Walks every segment but the last, creating missing objects along the way. A JSONData leaf
    /// met on the path is replaced with a new JSONClass. Example: path "a/b" on an empty store sets
    /// ["a"]["b"] = value.
    /// </summary>
    private static void SetString(Fsm instID, string path, string value)
    {
        if (!jsonList.ContainsKey(instID))
        {
            jsonList[instID] = new JSONClass();
        }

        JSONNode json = jsonList[instID];

        var pathes = path.Split('/');
        int count = pathes.Length - 1;
        for (int i = 0; i < count; i++)
        {
            var s = pathes[i];
            JSONArray jarray = json as JSONArray;
            if (jarray != null)
            {
                json = jarray[int.Parse(s)];
            }
            else
            {
                if (json.AsObject.ContainsKey(s))
                {
                    json = (json[s].GetType() == typeof(JSONData)) ? (json[s] = new JSONClass()) : json[s];
                }
                else
                {
                    var o = new JSONClass();
                    json[s] = o;
                    json = o;
                }
            }
        }
        JSONArray jarray2 = json as JSONArray;
        if (jarray2 != null)
        {
            jarray2[int.Parse(pathes[count])] = value;
        }
        else
        {
            json[pathes[count]] = value;
        }
    }

    /// <summary>
    /// Like SetString, except that an existing node on the path is kept whatever its type. An empty
    /// path writes nothing, though it still creates the Fsm's store.
    /// </summary>
    private static void SetJson(Fsm instID, string path, JSONNode value)
    {
        if (!jsonList.ContainsKey(instID))
        {
            jsonList[instID] = new JSONClass();
        }

        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        JSONNode json = jsonList[instID];

        var pathes = path.Split('/');
        int count = pathes.Length - 1;
        for (int i = 0; i < count; i++)
        {
            var s = pathes[i];
            JSONArray jarray = json as JSONArray;
            if (jarray != null)
            {
                json = jarray[int.Parse(s)];
            }
            else
            {
                json = json.AsObject.ContainsKey(s) ? json[s] : (json[s] = new JSONClass());
            }
        }
        json[pathes[count]] = value;
    }

    /// <summary>
    /// Returns an empty string when the Fsm has no store yet; otherwise it follows every segment
    /// and returns the final node's Value.
    /// </summary>
    private static string GetString(Fsm instID, string path)
    {
        if (!jsonList.ContainsKey(instID))
        {
            return string.Empty;
        }

        JSONNode json = jsonList[instID];
        var pathes = path.Split('/');

        foreach (var jpath in pathes)
        {
            JSONArray jarray = json as JSONArray;
            json = (jarray != null) ? jarray[int.Parse(jpath)] : json[jpath];
        }
        return json.Value;
    }

    private static JSONNode GetJson(JSONNode json, string path)
    {
        var pathes = path.Split('/');
        foreach (var jpath in pathes)
        {
            JSONArray jarray = json as JSONArray;
            json = (jarray != null) ? jarray[int.Parse(jpath)] : json[jpath];
        }
        return json;
    }

    public static JSONNode GetJson(Fsm instID, string path)
    {
        return (!jsonList.ContainsKey(instID)) ? null : GetJson(jsonList[instID], path);
    }

    #endregion
}
