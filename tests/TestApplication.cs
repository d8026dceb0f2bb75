using System;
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
        public override string[] ModulesToLoad()
        {
            return (null);
        }

        public override ResourceManager[] RegisterResourceManagers()
        {
            return (null);
        }

        public override void RegisterRoutes()
        {
        }

        public override void InitializeApplicationValues()
        {
        }

        public override string ResolveRelativePath(string relativePath)
        {
            return (Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath));
        }
    }
}
