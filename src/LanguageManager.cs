/*
 * Sets the static isChineseVersion flag in Awake from Application.systemLanguage. Simplified,
 * traditional and generic Chinese all count as Chinese. CnTransfer reads the flag in Start.
 */
using UnityEngine;

public class LanguageManager : SingletonBehaviour<LanguageManager>
{
    public static bool isChineseVersion;

    public override void Awake()
    {
        base.Awake();
        ReadLanguage();
    }

    public bool ReadLanguage()
    {
        string language = Application.systemLanguage.ToString();
        // Compares the enum names as strings; CompareTo returns 0 only on an exact match.
        if (language.CompareTo("ChineseSimplified") == 0 ||
            language.CompareTo("ChineseTraditional") == 0 ||
            language.CompareTo("Chinese") == 0)
        {
            isChineseVersion = true;
        }
        else
        {
            isChineseVersion = false;
        }
        return isChineseVersion;
    }
}
