using System;
using System.Reflection;
using Unity;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient
{
    /// <summary>
    /// Class for creating a base smart client application
    /// </summary>
    public class BaseSmartClientApplication
    {
        private WorkItemController m_WorkItem;

        /// <summary>
        /// Event for when the internal services should be registered
        /// </summary>
        public event EventHandler<EventArgs<IUnityContainer>> OnRegisterInternalServices;

        /// <summary>
        /// Gets the workitem controller
        /// </summary>
        public WorkItemController WorkItem
        {
            get
            {
                if (m_WorkItem == null)
                {
                    m_WorkItem = new WorkItemController();
                    // The field is assigned before this hook runs, so an override may read
                    // WorkItem without recursing; the hook runs once per application.
                    WorkItemInitialized();
                }
                return m_WorkItem;
            }
        }

        /// <summary>
        /// Gets called when the work item has been initialized
        /// </summary>
        public virtual void WorkItemInitialized()
        { }

        /// <summary>
        /// Registeres a assembly on the application
        /// </summary>
        /// <param name="assembly"></param>
        public virtual void RegisterAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            WorkItem.AddRegisteredAssembly(assembly);
        }

        /// <summary>
        /// Registeres the internal services
        /// </summary>
        protected virtual void RegisterInternalServices()
        {
            if (OnRegisterInternalServices != null)
            {
                // Subscribers receive the container before any assembly types are scanned, so
                // services they register are resolvable by module and handler constructors.
                OnRegisterInternalServices(this, new EventArgs<IUnityContainer>(WorkItem.Services));
            }
        }

        /// <summary>
        /// Starts the application
        /// </summary>
        public virtual void ApplicationStart()
        {
            // Register the internal services
            RegisterInternalServices();

            // Register the types of the assemblies
            foreach (Assembly assembly in WorkItem.GetRegisteredAssemblies())
            {
                // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot
                // be loaded, which stops the whole start-up.
                foreach (Type assemblyType in assembly.GetTypes())
                {
                    // Handler types are discovered on the first call, so every assembly must be
                    // registered before ApplicationStart; assemblies added later are never scanned
                    // for handlers.
                    WorkItem.HandleType(assemblyType);
                }
            }

            // Initialize the modules, now that their types are registered
            WorkItem.Initialize();
        }
    }
}
