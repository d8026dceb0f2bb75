using Norrorix.SmartClient.Menu;
using System.Reflection;
using System;

namespace Norrorix.SmartClient.Interfaces
{
    /// <summary>
    /// Interface for handling a attributes
    /// </summary>
    public interface IAttributeTypeHandler
    {
        /// <summary>
        /// Gets the type the handler can handle
        /// </summary>
        Type HandledType { get; }

        /// <summary>
        /// Handles a attribute
        /// </summary>
        /// <param name="attachedToClass">The class the attribute is attached to</param>
        /// <param name="attachedToMethod">The method the attribute is attached to</param>
        /// <param name="attributeInstance">The attribute instance</param>
        /// <param name="allAttributes">All attributes</param>
        /// <returns>True if it was handled othewise false</returns>
        bool Handle(Type attachedToClass, MethodInfo attachedToMethod, Attribute attributeInstance, Attribute[] allAttributes);
    }
}
