/*
 * Owns a Unity container used as both service registry and scan engine. The constructor fills it
 * with the container, the controller itself, a MenuManager, a resource mapper, an entity
 * translator service and the Modules type. Callers add assemblies, then pass each of their types
 * to HandleType. The first HandleType call registers every non-abstract class and attribute
 * handler found in the assemblies added so far, and the scan never runs again. HandleType gives a
 * class to the first class handler that accepts it and each public-method attribute to the first
 * handler of its exact type; Initialize then calls Initialize on each module Modules lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using System.Reflection;
using Norrorix.SmartClient.Menu;
using Norrorix.SmartClient.Services;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient
{
    /// <summary>
    /// The workitems
    /// </summary>
    public sealed class WorkItemController
    {
        /// <summary>
        /// The registered modules
        /// </summary>
        public Modules Modules
        {
            // Modules is registered as a type, so each access builds a new instance.
            get { return m_Builder.Resolve<Modules>(); }
        }

        /// <summary>
        /// The service container
        /// </summary>
        public IUnityContainer Services
        {
            get { return m_Builder; }
        }

        /// <summary>
        /// The registered menu manager
        /// </summary>
        public MenuManager MenuManagers
        {
            // Returns the MenuManager instance registered in the constructor.
            get { return m_Builder.Resolve<MenuManager>(); }
        }

        private IUnityContainer m_Builder = new UnityContainer();
        private List<Assembly> m_RegisteredAssemblies;
        /// <summary>
        /// Guards RegisterTypeHandlers so the handler scan runs at most once per controller.
        /// </summary>
        private bool m_TypeHandlersRegistered;

        /// <summary>
        /// Initializes the workitem controller
        /// </summary>
        public WorkItemController()
        {
            m_RegisteredAssemblies = new List<Assembly>();

            // Register itself
            Services.RegisterInstance(Services);
            Services.RegisterInstance(this);

            // Register services
            Services.RegisterInstance(new MenuManager());
            Services.RegisterInstance<IResourceMapper>(new ResourceMapper());
            Services.RegisterInstance<IEntityTranslatorService>(new EntityTranslatorService());
            Services.RegisterType<Modules>(); 
        }

        /// <summary>
        /// Initializes the modules
        /// </summary>
        public void Initialize()
        {
            foreach (IBaseModule module in Modules.AllModules)
            {
                module.Initialize();
            }
        }

        /// <summary>
        /// Registeres a assembly to scan
        /// </summary>
        /// <param name="assembly">The assembly to scan</param>
        internal void AddRegisteredAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            // Duplicates are kept, so the same assembly added twice is scanned twice by
            // ApplicationStart.
            m_RegisteredAssemblies.Add(assembly);
        }

        /// <summary>
        /// Gets the registered assemblies
        /// </summary>
        /// <returns>The registered assemblies</returns>
        internal IEnumerable<Assembly> GetRegisteredAssemblies()
        {
            return m_RegisteredAssemblies;
        }

        /// <summary>
        /// Handles a type in a assemble and try to handle it
        /// </summary>
        /// <param name="assemblyType">The type to handle</param>
        public void HandleType(Type assemblyType)
        {
            // Assemblies added after the first HandleType call contribute no handlers.
            RegisterTypeHandlers();

            var classHandlers = Services.ResolveAll<IClassTypeHandler>();
            // Only the first handler whose CanHandle is true gets the type. For example, if
            // registered, BaseModuleHandler registers a BaseModule subclass as a named
            // IBaseModule.
            IClassTypeHandler classHandler = classHandlers.FirstOrDefault(th => th.CanHandle(assemblyType));
            if (classHandler != null)
            {
                classHandler.Handle(assemblyType);
            }

            // Only public methods are returned, so attributes on non-public methods are never
            // seen.
            MethodInfo[] methods = assemblyType.GetMethods();
            foreach (var method in methods)
            {
                List<Attribute> allAttributes = new List<Attribute>();

                var attributes = method.GetCustomAttributes(true);

                foreach (Attribute attribute in attributes)
                {
                    allAttributes.Add(attribute);
                }

                foreach (Attribute foundAttribute in allAttributes)
                {
                    // Handlers are resolved again for each attribute; they are registered as
                    // types, so each call gets new instances.
                    var attributeHandlers = Services.ResolveAll<IAttributeTypeHandler>();

                    // Matching is by exact type, so an attribute derived from a handled type finds
                    // no handler.
                    IAttributeTypeHandler attributeTypeHandler = attributeHandlers.FirstOrDefault(ath => ath.HandledType == foundAttribute.GetType());
                    if (attributeTypeHandler != null)
                    {
                        // The handler gets the method's full attribute list, which lets it read
                        // the other attributes; its result is ignored.
                        attributeTypeHandler.Handle(assemblyType, method, foundAttribute, allAttributes.ToArray());
                    }
                }
            }
        }

        private void RegisterTypeHandlers()
        {
            if (m_TypeHandlersRegistered == false)
            {
                foreach (Assembly assembly in GetRegisteredAssemblies())
                {
                    // GetTypes throws ReflectionTypeLoadException if a type fails to load, which
                    // leaves the flag unset.
                    Type[] types = assembly.GetTypes();

                    foreach (Type type in types.Where(typ => typ.GetInterfaces().Contains(typeof(IClassTypeHandler))))
                    {
                        if (type.IsAbstract == false)
                        {
                            // Registered under the simple type name, so a later handler with the
                            // same Name replaces the earlier one.
                            Services.RegisterType(typeof(IClassTypeHandler), type, type.Name);
                        }
                    }

                    foreach (Type type in types.Where(typ => typ.GetInterfaces().Contains(typeof(IAttributeTypeHandler))))
                    {
                        if (type.IsAbstract == false)
                        {
                            Services.RegisterType(typeof(IAttributeTypeHandler), type, type.Name);
                        }
                    }
                }

                m_TypeHandlersRegistered = true;
            }
        }
    }

    /// <summary>
    /// Interface for a dynamic module
    /// </summary>
    public interface IBaseModule
    {
        /// <summary>
        /// Gets called when the module is initialized
        /// </summary>
        void Initialize();

        /// <summary>
        /// Gets or sets the workitemcontroller
        /// </summary>
        WorkItemController WorkItem { get; set; }
    }
}
