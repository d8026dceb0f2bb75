/*
 * Exception type that EntityMapperTranslator.Translate throws for an unsupported target type. It
 * provides the usual message and inner-exception constructors plus the protected serialization
 * constructor.
 */
using System;

namespace Norrorix.SmartClient.Services
{
    [Serializable]
    public class EntityTranslatorException : Exception
    {
        /// <summary>
        /// Used when a serialized instance is read back.
        /// </summary>
        protected EntityTranslatorException(System.Runtime.Serialization.SerializationInfo serInfo, System.Runtime.Serialization.StreamingContext context)
            : base(serInfo, context)
        {

        }

        public EntityTranslatorException()
            : base()
        {

        }

        public EntityTranslatorException(string message)
            : base(message)
        {

        }

        public EntityTranslatorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
