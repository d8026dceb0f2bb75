using System;
using System.Linq;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.TypeHandlers
{
    /// <summary>
    /// Abstract base class for when you want to handle class types created from the attribute scan
    /// </summary>
    public abstract class BaseClassTypeHandler : IClassTypeHandler
    {
        /// <summary>
        /// Gets the base type this handler for class types can handle
        /// </summary>
        public abstract Type HandledBaseType { get; }

        /// <summary>
        /// Tries to handle the class
        /// </summary>
        /// <param name="type">The type that should be handled</param>
        /// <returns>True if the class was handled otherwise no</returns>
        public abstract bool Handle(Type type);

        /// <summary>
        /// Tests if the handler can handle the supplied type
        /// </summary>
        /// <param name="type">The type to try</param>
        /// <returns>True if the type has a base type of the one the handler can handle</returns>
        public bool CanHandle(Type type)
        {
            // IsSubclassOf is false for the base type itself and for interfaces, so a handler
            // never matches its own HandledBaseType or an interface base.
            return type.IsSubclassOf(HandledBaseType);
        }
    }
}
