/*
 * Looks up localized strings across registered ResourceManagers in registration order and caches
 * hits by resource name. Registering a manager or changing the language clears the cache.
 * ChangeLanguage parses a culture name and passes its LCID to a callback.
 */
using System;
using System.Resources;
using Norrorix.SmartClient.Interfaces;
using System.Collections.Generic;
using System.Globalization;

namespace Norrorix.SmartClient.Services
{
    class ResourceMapper : IResourceMapper
    {
        /// <summary>
        /// Search order follows registration order, so the first manager holding a name wins.
        /// </summary>
        List<ResourceManager> m_ResourceManagers = null;

        /// <summary>
        /// Cache keys are names only, not LCIDs, so a cached value is returned for any LCID until
        /// Reset runs.
        /// </summary>
        Dictionary<string, object> m_IndexedResources = null;

        Dictionary<string, bool> m_ResourceIndexed = null;


        public ResourceMapper()
        {
            m_ResourceManagers = new List<ResourceManager>();
            this.Reset();
        }

        public void Reset()
        {
            m_IndexedResources = new Dictionary<string, object>();
            m_ResourceIndexed = new Dictionary<string, bool>();
        }

        public void RegisterResourceManager(ResourceManager resourceManager)
        {
            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }

            m_ResourceManagers.Add(resourceManager);
            this.Reset();
        }

        public string GetStringResource(String resourceName, int LCID)
        {
            return (this.GetResource<string>(resourceName, LCID));
        }

        private T GetResource<T>(String resourceName, int LCID) where T : class
        {
            #region Parameter Validation

            if (String.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentNullException("resourceName");
            }

            #endregion

            // A cached name is answered without consulting the managers.
            if (m_ResourceIndexed.ContainsKey(resourceName))
            {
                if (m_ResourceIndexed[resourceName])
                {
                    return (m_IndexedResources[resourceName] as T);
                }
                else
                {
                    return (null);
                }
            }

            foreach (ResourceManager resourceManager in m_ResourceManagers)
            {
                // GetCultureInfo throws for an unknown LCID. A miss is not cached, so a missing
                // name is searched again on every call.
                T resource = resourceManager.GetObject(resourceName, CultureInfo.GetCultureInfo(LCID)) as T;

                if (resource != null)
                {
                    // Reached only for names not yet cached, so Add does not meet a duplicate key.
                    m_ResourceIndexed.Add(resourceName, true);
                    m_IndexedResources.Add(resourceName, resource);
                    return (resource);
                }
            }

            return (null);
        }

        public void ChangeLanguage(String languageCode, LanguageChanged languageChanged)
        {
            #region Parameter Validation

            if (String.IsNullOrEmpty(languageCode))
            {
                throw new ArgumentNullException("languageCode");
            }

            if (languageChanged == null)
            {
                throw new ArgumentNullException("languageChanged");
            }

            #endregion

            // The cache is cleared before the callback, so lookups made from inside the callback
            // do not reuse strings from the previous language.
            this.Reset();

            // Throws CultureNotFoundException for an unknown name. A valid name maps to its LCID,
            // for example "en-US" to 1033.
            CultureInfo cultureInfo = new CultureInfo(languageCode);
            languageChanged(cultureInfo.LCID);
        }
    }
}
