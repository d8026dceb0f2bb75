/*
 * Contract for the application host: register assemblies, start the application, expose its
 * WorkItemController, and resolve relative paths.
 */
using Unity;
using System.Reflection;

namespace Norrorix.SmartClient.Interfaces
{
    public interface ISmartClientApplication
    {
        void ApplicationStart();
        void RegisterAssembly(Assembly assembly);
        WorkItemController WorkItem { get; }
        string ResolveRelativePath(string relativePath);
    }
}
