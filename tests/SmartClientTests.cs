/*
 * Covers the core framework: ApplicationStart scanning registered assemblies for modules, a module
 * registering a service and a translator, the translator service in both directions,
 * BaseModuleHandler refusing a non-module type, and ModuleLoader reading a modules file or
 * matching assembly name prefixes. Person, PersonDto and PersonTranslator form the smallest
 * translatable pair, and TestModule is the module the scan is expected to find in this assembly.
 * The file tests write XML into the application base directory before loading.
 */
using System;
using System.IO;
using System.Linq;
using Norrorix.SmartClient.Interfaces;
using Norrorix.SmartClient.IO;
using Norrorix.SmartClient.Services;
using Norrorix.SmartClient.TypeHandlers;
using Unity;
using Xunit;

namespace Norrorix.SmartClient.Tests
{
    public class Person
    {
        public string Name { get; set; }
    }

    public class PersonDto
    {
        public string FullName { get; set; }
    }

    /// <summary>
    /// The generic arguments name the pair, and the two overrides are the only conversions; the
    /// tests expect translation in both directions.
    /// </summary>
    public class PersonTranslator : EntityMapperTranslator<Person, PersonDto>
    {
        protected override PersonDto BusinessToService(IEntityTranslatorService service, Person value)
        {
            return (new PersonDto { FullName = value.Name });
        }

        protected override Person ServiceToBusiness(IEntityTranslatorService service, PersonDto value)
        {
            return (new Person { Name = value.FullName });
        }
    }

    /// <summary>
    /// A module as a user of the framework writes one
    /// </summary>
    public class TestModule : BaseModule
    {
        public override void RegisterServices(IUnityContainer services)
        {
            // Registered under a name, so resolving it needs that same name.
            services.RegisterInstance("TestModule", new Person { Name = "Registered by TestModule" });
        }

        public override void RegisterTranslators(IEntityTranslatorService entityTranslatorService)
        {
            // Registers into the service handed over at start; a later test translates through it
            // after ApplicationStart.
            entityTranslatorService.RegisterEntityTranslator(new PersonTranslator());
        }
    }

    public class SmartClientTests
    {
        /// <summary>
        /// The handler is attached before ApplicationStart so it sees the internal registration,
        /// and both the framework assembly and this one are registered for the scan.
        /// </summary>
        private static BaseSmartClientApplication StartApplication(EventHandler<EventArgs<IUnityContainer>> onRegisterInternalServices)
        {
            var application = new BaseSmartClientApplication();
            application.OnRegisterInternalServices += onRegisterInternalServices;
            application.RegisterAssembly(typeof(BaseModule).Assembly);
            application.RegisterAssembly(typeof(TestModule).Assembly);
            application.ApplicationStart();
            return (application);
        }

        [Fact]
        public void ApplicationStartRegistersTheModulesOfTheScannedAssemblies()
        {
            IUnityContainer received = null;

            var application = StartApplication((sender, args) => received = args.Value);

            // The event is expected to carry the same container that WorkItem.Services exposes.
            Assert.Same(application.WorkItem.Services, received);
            Assert.Contains(application.WorkItem.Services.ResolveAll<IBaseModule>(), module => module is TestModule);
        }

        [Fact]
        public void ApplicationStartInitializesTheModules()
        {
            IUnityContainer services = StartApplication((sender, args) => { }).WorkItem.Services;

            Assert.Equal("Registered by TestModule", services.Resolve<Person>("TestModule").Name);
            Assert.Equal("Ann", services.Resolve<IEntityTranslatorService>().Translate<PersonDto>(new Person { Name = "Ann" }).FullName);
        }

        [Fact]
        public void TranslatorServiceTranslatesBothWaysAndRefusesAnUnknownPair()
        {
            // A new WorkItemController, so no module translators are present and only the one
            // registered here counts.
            var service = new WorkItemController().Services.Resolve<IEntityTranslatorService>();
            var translator = new PersonTranslator();
            service.RegisterEntityTranslator(translator);

            PersonDto dto = service.Translate<PersonDto>(new Person { Name = "Ann" });

            Assert.Equal("Ann", dto.FullName);
            Assert.Equal("Ann", service.Translate<Person>(dto).Name);
            // No translator accepts this pair, so CanTranslate is false and Translate throws.
            Assert.False(service.CanTranslate<string, Person>());
            Assert.Throws<EntityTranslatorException>(() => service.Translate<string>(dto));
            service.RemoveEntityTranslator(translator);
            // After removal the same DTO can no longer be translated back.
            Assert.Throws<EntityTranslatorException>(() => service.Translate<Person>(dto));
        }

        [Fact]
        public void ModuleHandlerRefusesATypeThatIsNoModule()
        {
            // Person is not a module, so Handle is expected to throw an ArgumentException naming
            // the type.
            var handler = new BaseModuleHandler(new UnityContainer());

            var error = Assert.Throws<ArgumentException>(() => handler.Handle(typeof(Person)));

            Assert.Contains("Person", error.Message);
        }

        private static string WriteModulesFile(string fileName, params string[] modules)
        {
            // The file goes into the application base directory, but only the bare name is
            // returned, so the loader must resolve it against that directory.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName), "<Modules>" + string.Concat(modules) + "</Modules>");
            return (fileName);
        }

        private static string[] RegisteredNames(TestApplication application)
        {
            // Names come back in registration order, which the assertions compare exactly.
            return (application.WorkItem.GetRegisteredAssemblies().Select(assembly => assembly.GetName().Name).ToArray());
        }

        [Fact]
        public void LoadModulesRegistersTheAssembliesOfTheModulesFileInOrder()
        {
            var application = new TestApplication();
            string modulesFile = WriteModulesFile("Modules.xml",
                "<Module><ModuleName>Web</ModuleName><FilePath>Norrorix.Web.dll</FilePath></Module>",
                "<Module><ModuleName>Menu</ModuleName><FilePath>Norrorix.SmartClient.Windows.Menu.dll</FilePath></Module>");

            // Another reader holds the file open meanwhile
            using (File.OpenRead(application.ResolveRelativePath(modulesFile)))
            {
                // Loading is expected to succeed while another stream holds the file open for
                // reading.
                ModuleLoader.LoadModules(application, modulesFile);
            }

            // The assemblies are registered in the order of the file.
            Assert.Equal(new[] { "Norrorix.Web", "Norrorix.SmartClient.Windows.Menu" }, RegisteredNames(application));
        }

        [Fact]
        public void LoadModulesStopsAtAModuleWithoutPathAndAtAMissingFile()
        {
            var application = new TestApplication();
            string modulesFile = WriteModulesFile("ModulesWithoutPath.xml",
                "<Module><ModuleName>Web</ModuleName><FilePath>Norrorix.Web.dll</FilePath></Module>",
                "<Module><ModuleName>Pathless</ModuleName></Module>");

            // The loader stops at the module without a FilePath and names it in the message;
            // modules listed before it stay registered.
            var error = Assert.Throws<InvalidOperationException>(() => ModuleLoader.LoadModules(application, modulesFile));

            Assert.Contains("Pathless", error.Message);
            Assert.Equal(new[] { "Norrorix.Web" }, RegisteredNames(application));
            // A missing modules file throws FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => ModuleLoader.LoadModules(application, "NoSuchModules.xml"));
        }

        [Fact]
        public void AutoLoadModulesMatchesPrefixesIgnoringCaseAndRegistersEachAssemblyOnce()
        {
            var application = new TestApplication();

            // Both prefixes differ only in case and a trailing comma, yet they match the same
            // assembly, which is registered once.
            ModuleLoader.AutoLoadModules(application, new[] { "norrorix.smartclient.mvc", "NORRORIX.SMARTCLIENT.MVC," });

            Assert.Equal(new[] { "Norrorix.SmartClient.MVC" }, RegisteredNames(application));
        }
    }
}
