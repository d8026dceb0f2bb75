/*
 * Contract to read the integer language id, change it, and apply a stored language.
 */
namespace Norrorix.SmartClient.Interfaces
{
    public interface ILocalization
    {
        int GetCurrentLanguageId();
        void ChangeLanguage(int languageId);
        void SetStoredLanguage();
    }
}
