using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

/// <summary>
/// Handles a static localisation and language object across the project. Stores all localized strings
/// from a loaded tab separated file or just the key. This script should be exist only once in the root
/// of project or per scene.
/// </summary>
public class LocaHandler : MonoBehaviour {

    /// <summary>
    /// Shared instance used by all static methods. The first LocaHandler to run Awake claims it.
    /// </summary>
    private static LocaHandler staticLoca = null;
    private static bool staticLocaIsExisting = false;

    /// <summary>
    /// Text file which holds all key:value text in a tab separated file.
    /// </summary>
    public TextAsset locaFile;

    /// <summary>
    /// Checks this checkbox if item need to be localized by every frame. No need for speed.
    /// Typically for debugging only.
    /// </summary>
    public bool updateItems = false;

    /// <summary>
    /// Placed component for assigning corresponding flag sprites to the language menu.
    /// </summary>
    public LanguageFlagAssigner flagAssigner;

    /// <summary>
    /// The current language. This value is preset to "System language" value, which is set in
    /// Unity (Edit-Project Settings-Player-Settings-Other Settings-Configuration-System Language).
    /// </summary>
    public SystemLanguage currentLanguage = SystemLanguage.German;

    private Dictionary<string, string> texts = new Dictionary<string, string>();
    private SystemLanguage[] languageList = new SystemLanguage[]{SystemLanguage.German};
    private bool languagemenuNeedsUpdate = false;

    /// <summary>
    /// Handles static localisation initializing.
    /// </summary>
    private void Awake()
    {
        // Later instances do not take over. Their SetLanguage call below still acts on the shared
        // instance, not on themselves.
        if (staticLocaIsExisting == false)
        {
            staticLoca = this;
            staticLocaIsExisting = true;
        }

        // Overrides the inspector value of currentLanguage with the device language on every
        // Awake.
        SetLanguage(Application.systemLanguage, true);
    }

    private void Update()
    {
        ControlEventFlags();
    }

    private void OnDestroy()
    {
        if (staticLoca == this)
        {
            staticLocaIsExisting = false;
            staticLoca = null;
        }
        
        // Any other LocaHandler still found takes the shared role, and with several the last in
        // the array wins. This happens even when this one was not the shared instance.
        LocaHandler[] locas = FindObjectsOfType(typeof(LocaHandler)) as LocaHandler[];

        for (int i = 0; i < locas.Length; i++)
        {
            if (locas[i] != this)
            {
                staticLoca = locas[i];
                staticLocaIsExisting = true;
            }
        }
    }

    /// <summary>
    /// Updates localized items in scene with a "LocaItem" script.
    /// </summary>
    public void UpdateItemsInScene()
    {
        LocaItem[] locaItems = FindObjectsOfType(typeof(LocaItem)) as LocaItem[];

        for (int i = 0; i < locaItems.Length; i++)
            locaItems[i].Localize();
    }

    /// <summary>
    /// Loads the LocaFile with all localisation strings in tab separated format.
    /// </summary>
    /// <returns>
    /// False if no LocaFile is assigned.
    /// </returns>
    public bool LoadLocaFile()
    {
        // Returns before Clear, so previously loaded texts stay when no file is assigned.
        if (locaFile == null)
        {
            Debug.LogWarning("LocaHandler.LoadLocaFile(): No LocaFile assigned.");
            return false;
        }

        // Cleared so a language change replaces every value instead of mixing languages.
        texts.Clear();
        StringReader reader = new StringReader(locaFile.text);

        string line = string.Empty;
        int lineCount = 0;
        // Column of the current language. Column 0 holds the keys.
        int currentLanguageIndex = 1;

        do
        {
            line = reader.ReadLine();
            lineCount++;

            
            if (line == null)
                break;

            // The first line is the header: a key column followed by language names.
            if (lineCount <= 1)
            {
                currentLanguageIndex = InterpretFirstLine(line);
            }

            else
            {
                string[] splittedLine = line.Split('\t');
                if (splittedLine.Length <= currentLanguageIndex)
                    continue; // a blank line or a row without the language's column

                try
                {
                    // Duplicate keys throw ArgumentException. The first occurrence is kept.
                    texts.Add(splittedLine[0], splittedLine[currentLanguageIndex]);
                }
                catch (System.ArgumentException)
                {
                    Debug.LogWarning("LocaHandler.LoadLocaFile(): The key with name '" + splittedLine[0] + "' in line '" + lineCount + "' was already added in dictionary. Key will be ignored.");
                }
            }
        }
        while (reader != null);

        reader.Close();

        return true;
    }

    private int InterpretFirstLine(string firstLineFromFile)
    {
        List<string> languages = new List<string>();

        languages.AddRange(firstLineFromFile.Split('\t'));
        // Removes the key column header, which is why the returned index is shifted by one below.
        languages.RemoveAt(0);

        List<SystemLanguage> languageList = new List<SystemLanguage>();

        for (int i = 0; i < languages.Count; i++)
        {
            foreach (SystemLanguage lang in System.Enum.GetValues(typeof(SystemLanguage)))
            {
                // Names must equal SystemLanguage enum names exactly. Unknown names are left out
                // of languageList but still occupy a column, so list position and column can
                // differ.
                if (languages[i] == lang.ToString())
                {
                    languageList.Add(lang);
                    break;
                }
            }
        }

        this.languageList = languageList.ToArray();

        for (int i = 0; i < languages.Count; i++)
            if (languages[i] == currentLanguage.ToString())
                return (i + 1);
            
        // Falls back to the first language column when the current language has no column.
        return 1;
    }

    private void ControlEventFlags()
    {
        // Inspector checkbox acting as a one-shot trigger: it reloads once, then clears itself.
        if (updateItems == true)
        {
            SetLanguage(currentLanguage, true);
            updateItems = false;
        }
    }

    /// <summary>
    /// Returns the instance of FlagAssigner. This is not the script of this GameObject... but the one
    /// from the collection of localization. Use this for language menu or any other component that needs
    /// to know which flag belongs to which language.
    /// </summary>
    /// <returns>
    /// FlagAssigner instance.
    /// </returns>
    public static LanguageFlagAssigner GetFlagAssigner()
    {
        if (staticLoca == null)
            return null;

        return staticLoca.flagAssigner;
    }

    /// <summary>
    /// Returns update flag for language menu. If the language menu is not existing yet, but a
    /// language was already set, the language menu will be updated on its start section by
    /// reading this flag. 
    /// </summary>
    /// <returns>
    /// Boolean value is true if language menu has to be updated regarding a changed language by
    /// the LocaHandler.
    /// </returns>
    public static bool GetLanguagemenuUpdateFlag()
    {
        if (staticLoca == null)
            return false;

        // Reading the flag consumes it, so only the first caller after a change sees true.
        if (staticLoca.languagemenuNeedsUpdate == true)
        {
            staticLoca.languagemenuNeedsUpdate = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a list of all available languages which are defined in a locaization file.
    /// </summary>
    /// <returns>
    /// An array of all defined languages in localization file.
    /// </returns>
    public static SystemLanguage[] GetLanguageList()
    {
        if (staticLoca == null)
            return new SystemLanguage[]{SystemLanguage.German};

        return staticLoca.languageList;
    }

    /// <summary>
    /// Sets the language in a static context. All language dependend items in scene will be
    /// updated. If the dependent items are instantiated before the change, only call this 
    /// method for changing and NOT for updating. Use UpdateItemsInScene() for updating all
    /// language dependend items in scene.
    /// </summary>
    /// <param name='newLanguage'>
    /// New language which is defined in a localization file.
    /// </param>
    /// <param name='updateItemsInScene'>
    /// Updates  and localizes	items	in scene LocaItems which
    /// are existing in scene with currently set language.
    /// </param>
    public static void SetLanguage(SystemLanguage newLanguage, bool updateItemsInScene = true)
    {
        // Without an instance, nothing is stored. The requested language is lost.
        if (staticLoca == null)
            return;

        staticLoca.currentLanguage = newLanguage;

        // Every language change reloads and reparses the whole file.
        bool locaFileExists = staticLoca.LoadLocaFile();

        if ((updateItemsInScene == true) && (locaFileExists == true))
            staticLoca.UpdateItemsInScene();

        // An open menu updates at once. Otherwise the flag lets a menu created later catch up.
        Languagemenu languageMenu = FindObjectOfType(typeof(Languagemenu)) as Languagemenu;

        if (languageMenu != null)
            languageMenu.UpdateItems();

        else
            staticLoca.languagemenuNeedsUpdate = true;
    }

    /// <summary>
    /// Returns the localized text by a given key.
    /// </summary>
    /// <returns>
    /// The localized string by key.
    /// </returns>
    /// <param name='key'>
    /// Key which is existing in a localization file and corresponding to the currently set language.
    /// </param>
    public static string GetTextByKey(string key)
    {
        if (staticLoca == null)
            return "<noLocaFound>";

        string result = string.Empty;

        try
        {
            // A missing key yields "<null>". Escapes written in the file, such as \n, are turned
            // into real characters by Regex.Unescape.
            result = staticLoca.texts[key];
        }
        catch (KeyNotFoundException)
        {
            result = "<null>";
        }

        return Regex.Unescape(result);
    }

    /// <summary>
    /// Replaces every [key] in text with its localized value. Text without brackets passes through
    /// unchanged, and an unclosed '[' yields "&lt;parseError&gt;".
    /// </summary>
    public static string GetText(string text)
    {
        if (staticLoca == null)
            return text;

        List<string> findings = new List<string>();
        string result = text;

        int lastIndex = 0;

        while (true)
        {
            lastIndex = text.IndexOf('[', lastIndex);

            if (lastIndex >= 0)
            {
                int newIndex = text.IndexOf(']', lastIndex);

                if (newIndex < 0)
                {
                    Debug.LogError("LocaHandler.GetText(): A bracket wasn't closed in text: " + text);
                    return "<parseError>";
                }

                findings.Add(text.Substring(lastIndex, newIndex - lastIndex + 1));

                // Advancing by one character lets every '[' start its own finding. In "[a[b]",
                // both "[a[b]" and "[b]" are found.
                lastIndex++;
            }
            else
                break;
        }

        for (int i = 0; i < findings.Count; i++)
        {
            string localizedKey = findings[i].Substring(1, findings[i].Length - 2);
            // Replace substitutes all occurrences, so a repeated finding has nothing left to
            // replace.
            result = result.Replace(findings[i], GetTextByKey(localizedKey));
        }

        return result;
    }

}
