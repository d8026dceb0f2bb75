using System;
using Unity;
using Norrorix.SmartClient.Interfaces;
using System.Threading;
using Norrorix.SmartClient.Properties;

namespace Norrorix.SmartClient.TypeHandlers
{
    /// <summary>
    /// Class for handling modules that are found when scanning for attributes
    /// </summary>
    public class BaseModuleHandler : BaseClassTypeHandler
    {
        private IUnityContainer m_Builder;

        /// <summary>
        /// Gets the handled base type
        /// </summary>
        public override Type HandledBaseType
        {
            get { return typeof(BaseModule); }
        }

        /// <summary>
        /// Constructor witch takes a unity builder
        /// </summary>
        /// <param name="builder"></param>
        public BaseModuleHandler([Dependency] IUnityContainer builder)
        {
            m_Builder = builder;
        }

        /// <summary>
        /// Handles a type
        /// </summary>
        /// <param name="type">The type to handle</param>
        /// <returns>True if handled otherwise false</returns>
        public override bool Handle(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Guards a direct call with BaseModule itself, which CanHandle never selects.
            if (type == HandledBaseType)
            {
                return false;
            }

            if (type.IsSubclassOf(typeof(BaseModule)) == false)
            {
                // Reached only when Handle is called directly with a type CanHandle would reject.
                throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resources.ArgumentException_NotCorrectlyDerivedType, type.Name), "type");
            }

            // Registered under the type name, so two modules with the same simple name in
            // different namespaces overwrite each other.
            m_Builder.RegisterType(typeof(IBaseModule), type, type.Name);
            return true;
        }
    }
}
