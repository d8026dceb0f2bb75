using System.Reflection;
using System.Resources;
using Norrorix.SmartClient.Interfaces;
using Norrorix.SmartClient.IO;
using Norrorix.SmartClient.MVC.Services;
using Unity;
using System.Web;
using System.Web.Routing;
using System.Web.Mvc;

namespace Norrorix.SmartClient.MVC
{
    /// <summary>
	/// Defines the base application functions that should exists in all applications using a Mvc application provider
	/// </summary>
	public abstract class MvcSmartClientApplication : HttpApplication, ISmartClientApplication
	{
        private BaseSmartClientApplication m_SmartClientApplication = new BaseSmartClientApplication();

		#region Abstract functions to be implemented by each individual application

			/// <summary>
			/// Gets a list of modules that should be loaded at application startup
			/// </summary>
			/// <returns>str</returns>
			public abstract string[] ModulesToLoad();

			/// <summary>
			/// Gets a list of resource managers that should be registered at application startup
			/// </summary>
			/// <returns>Resource managers</returns>
			public abstract ResourceManager[] RegisterResourceManagers();

            /// <summary>
		    /// Register routes (should hand over responsibility to a shared route manager)
		    /// </summary>
		    public abstract void RegisterRoutes();
        
			/// <summary>
			/// Initializes all application values if needed
			/// </summary>
			public abstract void InitializeApplicationValues();

		#endregion

		#region Global variables

			/// <summary>
			/// Global access to main work item
			/// </summary>
			public static WorkItemController GlobalWorkItem { get; private set; }

		#endregion
        #region internal functions
        /// <summary>
        /// Every new session gets language id 1030 so later reads of the stored language never find
        /// an empty session value.
        /// </summary>
        public void Session_Start()
        {
            // Manualy initialize language for new sessions to Danish
            GlobalWorkItem.Services.Resolve<ILocalization>().ChangeLanguage(1030);
        }
		/// <summary>
        /// Region when application starts
		/// </summary>
		public void Application_Start()
		{
			ApplicationStart();
		}

		#endregion

		#region public functions

		/// <summary>
		/// Region when application starts
		/// </summary>
		public virtual void ApplicationStart()
		{
            // Auto load all core modules
			ModuleLoader.AutoLoadModules(this, new[] { "Norrorix" });

			// Auto load all application specifik modules
			var modulesToLoad = this.ModulesToLoad();
			if (modulesToLoad != null)
			{
				ModuleLoader.AutoLoadModules(this, modulesToLoad);
			}

		    // The factory is set before the work item exists, but it reads GlobalWorkItem only
		    // when a request resolves a controller.
            ControllerBuilder.Current.SetControllerFactory(new ControllerFactoryEx());
            // The localization service must be registered before ApplicationStart, which raises
            // the event that the handler subscribes to.
            m_SmartClientApplication.OnRegisterInternalServices += (sender, args) => args.Value.RegisterType<Interfaces.ILocalization, LocalizationHelper>();

            m_SmartClientApplication.ApplicationStart();

            // Published only after start-up completes; before this, GlobalWorkItem is null and
            // Session_Start or the factory would fail.
            GlobalWorkItem = m_SmartClientApplication.WorkItem;
			
			// Registers resource managers
			var resourceManagers = RegisterResourceManagers();
			// A null array means there is nothing to register; an empty array does the same.
			if (resourceManagers != null)
			{
				var mapper = WorkItem.Services.Resolve<IResourceMapper>();
				foreach (var resourceManager in resourceManagers)
				{
					mapper.RegisterResourceManager(resourceManager);
				}
			}

            // Routes and application values come last so they can use the fully built work item.
            RegisterRoutes();

			InitializeApplicationValues();
		}

		/// <summary>
		/// Register an assembly specifik for this application instance and initialize it. Will only initialize components that never have been initialized before (works for Core aswell).
		/// </summary>
		/// <param name="assembly">Assembly to register</param>
		public virtual void RegisterAssembly(Assembly assembly)
		{
			m_SmartClientApplication.RegisterAssembly(assembly);
		}

        /// <summary>
        /// Return work item associated with this application
        /// </summary>
        public WorkItemController WorkItem
        {
            get
            {
                return m_SmartClientApplication.WorkItem;
            }
        }
		#endregion
        #region Helper functions
        /// <summary>
        /// Maps an app-relative path such as "~/App_Data" to a physical path on the server.
        /// </summary>
        public virtual string ResolveRelativePath(string relativePath)
        {
            return Server.MapPath(relativePath);
        }
        #endregion
    }
}
