/*
 * Stands in for an application Global in tests. TestApplication records whether the route and
 * value hooks ran, loads no modules, supplies one TitleResources, and resolves paths against the
 * test run's base directory. TitleResources keys each title by culture id and name, and GetObject
 * answers from that table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using Norrorix.SmartClient.MVC;

namespace Norrorix.SmartClient.Tests
{
    /// <summary>
    /// An application's Global, whose paths resolve against the tests' folder
    /// </summary>
    public class TestApplication : MvcSmartClientApplication
    {
        /// <summary>
        /// Set only by RegisterRoutes, so a test can check that the hook was called.
        /// </summary>
        public bool RoutesRegistered;
        public bool ApplicationValuesInitialized;

        public override string[] ModulesToLoad()
        {
            return (null);
        }

        public override ResourceManager[] RegisterResourceManagers()
        {
            // The nested braces are a collection initializer, so each triple is passed to
            // TitleResources.Add. A repeated id and name pair would make Dictionary.Add throw.
            return (new ResourceManager[] { new TitleResources { { 1030, "Home", "Hjem" }, { 1030, "Admin", "Administration" } } });
        }

        public override void RegisterRoutes()
        {
            RoutesRegistered = true;
        }

        public override void InitializeApplicationValues()
        {
            ApplicationValuesInitialized = true;
        }

        public override string ResolveRelativePath(string relativePath)
        {
            return (Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath));
        }
    }

    /// <summary>
    /// Titles by culture id, looked up as a ResourceManager is
    /// </summary>
    public class TitleResources : ResourceManager, IEnumerable
    {
        private Dictionary<string, string> m_Titles = new Dictionary<string, string>();

        public void Add(int cultureId, string name, string title)
        {
            m_Titles.Add(cultureId + "/" + name, title);
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            string title;
            // A missing key leaves title null, so GetObject returns null instead of throwing.
            m_Titles.TryGetValue(culture.LCID + "/" + name, out title);
            return (title);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (m_Titles.GetEnumerator());
        }
    }
}
