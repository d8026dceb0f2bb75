/*
 * Contract that looks up string resources by name and culture id, accepts ResourceManagers, and
 * changes language by code with a LanguageChanged callback.
 */
using System.Resources;

namespace Norrorix.SmartClient.Interfaces
{
    public interface IResourceMapper
    {
        string GetStringResource(string resourceName, int cultureId);
        void RegisterResourceManager(ResourceManager resourceManager);
        void ChangeLanguage(string languageCode, LanguageChanged languageChanged);
    }
}
