/*
 * Keeps a static current-language code chosen among the languages I2 Localization reports, and
 * raises OnChangeLanguage when it changes. Text lookups go straight to I2 terms and fall back to
 * the key itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Localization
{
    static List<string> _languages;
    static string _language;
    /// <summary>
    /// Starts as en; on a Russian system it moves to ru only when I2 lists ru, since the setter
    /// ignores unknown codes.
    /// </summary>
    static Localization()
    {
        _languages = new List<string>();
        _language = "en";
        _languages = I2.Loc.LocalizationManager.GetAllLanguages();
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                Language = "ru";
                break;
        }
    }

    public static event Action OnChangeLanguage;
    public static string Language
    {
        get { return _language; }
        set
        {
            // Unknown codes are ignored silently, and the event fires only on a real change; I2's
            // own current language is not touched here.
            if (!HasLanguage(value))
            {
                return;
            }
            if (_language != value)
            {
                _language = value;
                if (OnChangeLanguage != null)
                    OnChangeLanguage();
            }
        }
    }

    public static bool HasLanguage(string lan)
    {
        foreach (var item in _languages)
        {
            if (item == lan)
                return true;
        }
        return false;
    }

    public static string GetText(string key)
    {
        string res = string.Empty;
        if (TryGetText(key, out res))
        {
            return res;
        }
        return key;
    }

    public static bool TryGetText(string key, out string result)
    {
        return I2.Loc.LocalizationManager.TryGetTermTranslation(key, out result);
    }

    /// <summary>
    /// Steps to the next listed language and wraps: with en and ru, en gives ru and ru gives en. If
    /// the current code is not listed, the search leaves index 0, so it moves to the second entry.
    /// </summary>
    public static void NextLanguage()
    {
        int findIndex = 0;

        for (int i = 0; i < _languages.Count; ++i)
        {
            if (Language == _languages[i])
            {
                findIndex = i;
                break;
            }
        }

        findIndex += 1;
        if (findIndex >= _languages.Count)
            findIndex = 0;

        Language = _languages[findIndex];
    }
}
