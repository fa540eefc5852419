/*
 * Holds one piece of text in English and Russian and returns the one matching the global current
 * language.
 */
using System;
using UnityEngine;

namespace PG.LanguageSystem
{
    [Serializable]
    public class LanguageData
    {
        [SerializeField] private string english;
        [SerializeField] private string russian;

        /// <summary>
        /// Every language other than Russian falls back to the English string.
        /// </summary>
        public string CurrentText => LanguageManager.CurrentLanguage == LanguageEnum.Russian ? russian : english;
    }
}
