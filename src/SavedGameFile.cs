/*
 * Keeps game values as strings in one static dictionary and writes the whole dictionary to, or
 * reads it from, a single PlayerPrefs string entry named by the caller. Typed setters store
 * value.ToString() and typed getters parse the text back with Convert; the getters that take a
 * default also insert that default, so it gets saved. Load replaces the map's contents, so a
 * caller that uses several entries must load and read one before loading the next. Before building
 * an entry to save, the caller must also call DeleteAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

// This script will load and save a given key to the PlayePrefs.

public static class SavedGameFile
{
    private const string PARAMETERS_SEPERATOR = ";";
    private const string KEY_VALUE_SEPERATOR = ":";
    
    /// <summary>
    /// Shared by every caller; it holds whatever entry was last loaded or built.
    /// </summary>
    private static Dictionary<string, string> savedGameMap = new Dictionary<string, string>();

    // --- TEST ----------------------------------------------------
    public static bool HasKey(string key)
    {
        return savedGameMap.ContainsKey(key);
    }

    /// <summary>
    /// Returns the live map itself, so changes made through it affect what Save writes.
    /// </summary>
    public static Dictionary<string, string> GetDictionary()
    {
        return savedGameMap;
    }

    // --- Set variables in local memory ---------------------------------
    public static void SetString(string key, string value)
    {
        // Adds or overwrites, so a later Set with the same key replaces the value.
        if (!savedGameMap.ContainsKey (key))
            savedGameMap.Add(key, value);
        else
            savedGameMap[key] = value;
    }

    public static void SetInt(string key, int value)
    {
        if (!savedGameMap.ContainsKey(key))
            savedGameMap.Add(key, value.ToString());
        else
            savedGameMap[key] = value.ToString();
    }

    public static void SetFloat(string key, float value)
    {
        if (!savedGameMap.ContainsKey(key))
            savedGameMap.Add(key, value.ToString());
        else
            savedGameMap[key] = value.ToString();
    }

    public static void SetBool(string key, bool value)
    {
        if (!savedGameMap.ContainsKey(key))
            savedGameMap.Add(key, value.ToString());
        else
            savedGameMap[key] = value.ToString();
    }

    // --- Get string --------------------------------------------
    public static string GetString(string key)
    {
        // Returns null for a missing key and leaves the map unchanged, unlike the overload with a
        // default.
        if (savedGameMap.ContainsKey(key))
            return savedGameMap[key].ToString();
        else
            return null;
    }

    public static string GetString(string key, string defaultValue)
    {
        if (savedGameMap.ContainsKey(key))
            return savedGameMap[key].ToString();
        else
        {
            // Storing the default means the next Save persists it.
            savedGameMap.Add(key, defaultValue);
            return defaultValue;
        }
    }

    // --- Get int -------------------------------------------
    public static int GetInt(string key)
    {
        // Convert.ToInt32 throws FormatException if the stored text is not an integer; a missing
        // key gives 0.
        if (savedGameMap.ContainsKey(key))
            return Convert.ToInt32(savedGameMap[key]);
        else
            return 0;
    }

    public static int GetInt(string key, int defaultValue)
    {
        if (savedGameMap.ContainsKey(key))
            return Convert.ToInt32(savedGameMap[key]);
        else
        {
            savedGameMap.Add(key, defaultValue.ToString());
            return defaultValue;
        }
    }

    // --- Get float -----------------------------------------
    public static float GetFloat(string key)
    {
        if (savedGameMap.ContainsKey(key))
            return Convert.ToSingle(savedGameMap[key]);
        else
            return 0.0f;
    }

    public static float GetFloat(string key, float defaultValue)
    {
        if (savedGameMap.ContainsKey(key))
            return Convert.ToSingle(savedGameMap[key]);
        else
        {
            savedGameMap.Add(key, defaultValue.ToString());
            return defaultValue;
        }
    }

    // --- Get bool ----------------------------------------
    public static bool GetBool(string key)
    {
        // Parses text written by SetBool, such as True or False; a missing key gives false.
        if (savedGameMap.ContainsKey(key))
            return Convert.ToBoolean(savedGameMap[key]);
        else
            return false;
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        if (savedGameMap.ContainsKey(key))
            return Convert.ToBoolean(savedGameMap[key]);
        else
        {
            savedGameMap.Add(key, defaultValue.ToString());
            return defaultValue;
        }
    }

    // --- Remove variables ---------------------------------------
    public static void DeleteKey(string key)
    {
        savedGameMap.Remove(key);
    }

    // --- Remove variables ---------------------------------------
    public static void DeleteAll()
    {
        savedGameMap.Clear();
    }

    // --- LOAD / SAVE -------------------------------------
    public static void Load(string playerName)
    {
        // Clearing first keeps keys from an earlier load out of the new contents; if the entry
        // does not exist, the map stays empty.
        savedGameMap.Clear();
        if (PlayerPrefs.HasKey(playerName))
        {
            Deserialize(PlayerPrefs.GetString(playerName));
        }
    }

    public static void Save(string playerName)
    {
        // Only sets the PlayerPrefs string; PlayerPrefs.Save is what writes it out.
        PlayerPrefs.SetString(playerName, Serialize());
    }

    // --- Serialize parameters ------------------
    private static string Serialize()
    {
        // Each pair is written as key, space-colon-space, value, and pairs are joined by
        // space-semicolon-space, so the map {a: 1, b: x} becomes a : 1 ; b : x.
        string serializedMap = String.Empty;

        foreach (KeyValuePair<string, string> kp in savedGameMap)
        {
            if (serializedMap != String.Empty)
                serializedMap += " " + PARAMETERS_SEPERATOR + " ";

            serializedMap += EscapeNonSeperators(kp.Key) + " " + KEY_VALUE_SEPERATOR + " " + EscapeNonSeperators(kp.Value);
        }

        return serializedMap;
    }

    private static void Deserialize(string serializedInput)
    {
        if (string.IsNullOrEmpty(serializedInput))
            return;

        // Escaping turned any ' ; ' inside a key or value into ' \; ', so only separators written
        // by Serialize match here.
        string[] entryList = serializedInput.Split (new string[]{" " + PARAMETERS_SEPERATOR + " "}, StringSplitOptions.None);

        
        foreach (string entry in entryList)
        {
            string[] keyValue = entry.Split(new string[] { " " + KEY_VALUE_SEPERATOR + " " }, StringSplitOptions.None);
            // Dictionary.Add throws on a duplicate key; Load has cleared the map beforehand.
            savedGameMap.Add(DeEscapeNonSeperators(keyValue[0]), DeEscapeNonSeperators(keyValue[1]));

            // Parts past the second are only logged, and the value keeps just the text before the
            // second separator.
            if (keyValue.Length > 2)
                Debug.LogWarning("PlayerPrefs::Deserialize() parameterContent has " + keyValue.Length + " elements");
        }
    }

    private static string EscapeNonSeperators(string inputToEscape)
    {
        // A backslash goes before each separator, e.g. a:b becomes a\:b, so a spaced separator
        // inside a key or value no longer matches the split patterns.
        inputToEscape = inputToEscape.Replace(KEY_VALUE_SEPERATOR, @"\" + KEY_VALUE_SEPERATOR);
        inputToEscape = inputToEscape.Replace(PARAMETERS_SEPERATOR, @"\" + PARAMETERS_SEPERATOR);

        return inputToEscape;
    }

    private static string DeEscapeNonSeperators(string inputToDeEscape)
    {
        // Reverses EscapeNonSeperators by dropping the backslash before each separator.
        inputToDeEscape = inputToDeEscape.Replace(@"\" + KEY_VALUE_SEPERATOR, KEY_VALUE_SEPERATOR);
        inputToDeEscape = inputToDeEscape.Replace(@"\" + PARAMETERS_SEPERATOR, PARAMETERS_SEPERATOR);

        return inputToDeEscape;
    }
}
