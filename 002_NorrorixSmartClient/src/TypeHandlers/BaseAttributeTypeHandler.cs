using System;
using Norrorix.SmartClient.Interfaces;
using System.Reflection;
using Norrorix.SmartClient.Menu;

namespace Norrorix.SmartClient.TypeHandlers
{
    /// <summary>
    /// Class for handling a attribute
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseAttributeTypeHandler<T> : IAttributeTypeHandler
        where T : class
    {
        /// <summary>
        /// Tries to handle the attribute
        /// </summary>
        /// <param name="attachedToClass">The class the attribute is attached to</param>
        /// <param name="attachedToMethod">The method the attribute is attached to</param>
        /// <param name="typedAttribute">The attribute instance</param>
        /// <param name="allAttributes">All attributes</param>
        /// <returns>True if it was handled or else false</returns>
        public abstract bool Handle(Type attachedToClass, MethodInfo attachedToMethod, T typedAttribute, Attribute[] allAttributes);

        /// <summary>
        /// Gets the type of the attribute we handle
        /// </summary>
        public Type HandledType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Handles the type
        /// </summary>
        /// <param name="attachedToClass">The class the attribute is attached to</param>
        /// <param name="attachedToMethod">The method the attribute is attached to</param>
        /// <param name="attributeInstance">The attribute instance</param>
        /// <param name="allAttributes">All attributes</param>
        /// <returns>True if it was handled or else false</returns>
        public bool Handle(Type attachedToClass, MethodInfo attachedToMethod, Attribute attributeInstance, Attribute[] allAttributes)
        {
            if (attachedToClass == null)
            {
                throw new ArgumentNullException("attachedToClass");
            }

            if (attachedToMethod == null)
            {
                throw new ArgumentNullException("attachedToMethod");
            }

            if (attributeInstance == null)
            {
                throw new ArgumentNullException("attributeInstance");
            }

            // A null result here means the caller passed an attribute of another type than T.
            T typedAttribute = attributeInstance as T;

            if (typedAttribute == null)
            {
                // A subclass of T also passes this cast, though the controller only dispatches on
                // an exact type match.
                throw new InvalidOperationException("Incorrect instance type");
            }

            // Forwards to the typed overload; allAttributes is passed on unchecked and may be
            // null.
            return Handle(attachedToClass, attachedToMethod, typedAttribute, allAttributes);
        }
    }
}
