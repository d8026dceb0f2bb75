using Unity;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient
{
    /// <summary>
    /// Base class for all modules
    /// </summary>
    public abstract class BaseModule : IBaseModule
    {
        /// <summary>
        /// Register all services needed
        /// </summary>
        /// <param name="services">Service container</param>
        public abstract void RegisterServices(IUnityContainer services);

        /// <summary>
        /// Register translators to be used in this module
        /// </summary>
        public abstract void RegisterTranslators(IEntityTranslatorService entityTranslatorService);


        /// <summary>
        /// Gets and Sets the WorkItem
        /// </summary>
        [Dependency]
        public WorkItemController WorkItem
        {
            // Injected by Unity through the Dependency attribute; Initialize fails with a
            // NullReferenceException if the module was built without the container.
            get;
            set;
        }

        /// <summary>
        /// Initializes all services, controllers and translators
        /// </summary>
        public void Initialize()
        {
            // Services go in first, so that anything this module registers can already be resolved
            // when its translators are registered.
            this.RegisterServices(WorkItem.Services);
            this.RegisterTranslators(WorkItem.Services.Resolve<IEntityTranslatorService>());
        }
    }
}
