/*
 * Languages the game can switch between; SettingsManager falls back to English.
 */
namespace PG.LanguageSystem
{
    public enum LanguageEnum
    {
        English,
        Russian
    }
}
