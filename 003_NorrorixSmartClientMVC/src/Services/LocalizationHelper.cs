/*
 * Keeps the current web session's language id in session state under a single key.
 */
using System.Web;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.MVC.Services
{
    class LocalizationHelper : ILocalization
    {
        private const string CurrentCultureName = "CurrentCulture";

        public int GetCurrentLanguageId()
        {
            // The stored object is unboxed to int, so ChangeLanguage must already have run for
            // this session, because a missing entry cannot be cast to int.
            int languageId = (int) HttpContext.Current.Session[CurrentCultureName];
            return languageId;
        }

        public void ChangeLanguage(int languageId)
        {
            HttpContext.Current.Session[CurrentCultureName] = languageId;
        }

        public void SetStoredLanguage()
        {
            this.ChangeLanguage(GetCurrentLanguageId());
        }
    }
}
