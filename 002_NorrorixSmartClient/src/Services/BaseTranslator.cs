/*
 * Base for entity translators. Subclasses supply the Type-based CanTranslate and Translate, and
 * the generic overloads forward to them with typeof arguments, casting the result to TTarget.
 */
using System;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.Services
{
    public abstract class BaseTranslator : IEntityTranslator
    {
        public abstract bool CanTranslate(Type targetType, Type sourceType);

        public bool CanTranslate<TTarget, TSource>()
        {
            return (this.CanTranslate(typeof(TTarget), typeof(TSource)));
        }

        public abstract object Translate(IEntityTranslatorService service, Type targetType, object source);

        public TTarget Translate<TTarget>(IEntityTranslatorService service, object source)
        {
            // The cast throws InvalidCastException if the result is another type, and throws
            // NullReferenceException when a null result is cast to a value type.
            return ((TTarget)this.Translate(service, typeof(TTarget), source));
        }
    }
}
