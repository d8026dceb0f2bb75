using System.Linq;
using System;

namespace Norrorix.SmartClient.Interfaces
{
    /// <summary>
    /// Interface for handling type found from scanning for attributes
    /// </summary>
    public interface IClassTypeHandler
    {
        /// <summary>
        /// Gets the base type this handler for class types can handle
        /// </summary>
        Type HandledBaseType { get; }
        
        /// <summary>
        /// Tries to handle the class
        /// </summary>
        /// <param name="type">The type that should be handled</param>
        /// <returns>True if the class was handled otherwise no</returns>
        bool Handle(Type type);

        /// <summary>
        /// Tests if the handler can handle the supplied type
        /// </summary>
        /// <param name="type">The type to try</param>
        /// <returns>True if the type has a base type of the one the handler can handle</returns>
        bool CanHandle(Type type);
    }
}
