/*
 * Translates in both directions between a business type and a service type. Subclasses implement
 * each direction, CanTranslate accepts exactly those two pairings, and Translate chooses the
 * direction from the target type alone.
 */
using System;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.Services
{
    public abstract class EntityMapperTranslator<TBusinessEntity, TServiceEntity> : BaseTranslator
    {
        protected abstract TServiceEntity BusinessToService(IEntityTranslatorService service, TBusinessEntity value);

        protected abstract TBusinessEntity ServiceToBusiness(IEntityTranslatorService service, TServiceEntity value);

        public override bool CanTranslate(Type targetType, Type sourceType)
        {
            // Uses exact type equality, so derived or base types of either parameter are not
            // accepted.
            return ((targetType == typeof(TBusinessEntity) &&
                  sourceType == typeof(TServiceEntity)) ||
                  (targetType == typeof(TServiceEntity) &&
                  sourceType == typeof(TBusinessEntity)));
        }

        public override object Translate(IEntityTranslatorService service, Type targetType, object source)
        {
            // If both type parameters are the same type, this branch always wins. A source that is
            // not a TServiceEntity makes the cast throw InvalidCastException.
            if (targetType == typeof(TBusinessEntity))
            {
                return (this.ServiceToBusiness(service, (TServiceEntity)source));
            }

            if (targetType == typeof(TServiceEntity))
            {
                return (this.BusinessToService(service, (TBusinessEntity)source));
            }

            // Any other target type ends here, without checking the source.
            throw new EntityTranslatorException();
        }
    }
}
