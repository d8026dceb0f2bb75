/*
 * Module entry point for this assembly whose registration hooks are empty, so loading it adds no
 * services or translators.
 */
using Norrorix.SmartClient.Interfaces;
using Unity;

namespace Norrorix.SmartClient.MVC
{
    public class Modules : BaseModule
    {
        public override void RegisterServices(IUnityContainer services)
        {
        }

        public override void RegisterTranslators(IEntityTranslatorService entityTranslatorService)
        {
        }
    }
}
