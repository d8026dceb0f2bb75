using System;
using Norrorix.SmartClient.Interfaces;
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
        }

        public override void RegisterTranslators(IEntityTranslatorService entityTranslatorService)
        {
        }
    }

    public class SmartClientTests
    {
        [Fact]
        public void ApplicationStartRegistersTheModulesOfTheScannedAssemblies()
        {
            var application = new BaseSmartClientApplication();
            IUnityContainer received = null;
            application.OnRegisterInternalServices += (sender, args) => received = args.Value;
            application.RegisterAssembly(typeof(BaseModule).Assembly);
            application.RegisterAssembly(typeof(TestModule).Assembly);

            application.ApplicationStart();

            Assert.Same(application.WorkItem.Services, received);
            Assert.Contains(application.WorkItem.Services.ResolveAll<IBaseModule>(), module => module is TestModule);
        }

        [Fact]
        public void TranslatorServiceTranslatesBothWaysAndRefusesAnUnknownPair()
        {
            var service = new WorkItemController().Services.Resolve<IEntityTranslatorService>();
            var translator = new PersonTranslator();
            service.RegisterEntityTranslator(translator);

            PersonDto dto = service.Translate<PersonDto>(new Person { Name = "Ann" });

            Assert.Equal("Ann", dto.FullName);
            Assert.Equal("Ann", service.Translate<Person>(dto).Name);
            Assert.False(service.CanTranslate<string, Person>());
            Assert.Throws<EntityTranslatorException>(() => service.Translate<string>(dto));
            service.RemoveEntityTranslator(translator);
            Assert.Throws<EntityTranslatorException>(() => service.Translate<Person>(dto));
        }

        [Fact]
        public void ModuleHandlerRefusesATypeThatIsNoModule()
        {
            var handler = new BaseModuleHandler(new UnityContainer());

            var error = Assert.Throws<ArgumentException>(() => handler.Handle(typeof(Person)));

            Assert.Contains("Person", error.Message);
        }
    }
}
