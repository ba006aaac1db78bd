using UnityEngine;

/// <summary>
/// Assigns a language to a texture sprite name. Use this for example for the different
/// country flags on language menu. This script is only holding the relations in a structure.
/// </summary>
public class LanguageFlagAssigner : MonoBehaviour {

    /// <summary>
    /// Serializable so the flag table can be edited in the inspector.
    /// </summary>
    [System.Serializable]
    public class Flag
    {
        public SystemLanguage language = SystemLanguage.German;
        public string spriteName = "[NoSpriteName]";
    }

    public Flag[] flags;

    /// <summary>
    /// Returns the sprite name of texture by the given corresponding language.
    /// </summary>
    /// <returns>
    /// The sprite name by language.
    /// </returns>
    /// <param name='language'>
    /// Language.
    /// </param>
    public string GetSpriteNameByLanguage(SystemLanguage language)
    {
        // The first entry with a matching language wins, and later duplicates are never reached.
        // flags must not be null.
        for (int i = 0; i < flags.Length; i++)
            if (flags[i].language == language)
                return flags[i].spriteName;

        // Returned as a visible marker when no entry has this language.
        return "<languageNotFound>";
    }

}
