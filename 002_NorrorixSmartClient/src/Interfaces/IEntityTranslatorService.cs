/*
 * Service-level translation contract with CanTranslate and Translate but no service argument, plus
 * adding and removing translators; WorkItemController registers one instance under it.
 */
using System;

namespace Norrorix.SmartClient.Interfaces
{
    public interface IEntityTranslatorService
    {
        bool CanTranslate(Type targetType, Type sourceType);
        bool CanTranslate<TTarget, TSource>();

        object Translate(Type targetType,  object source);
        TTarget Translate<TTarget>(object source);

        void RegisterEntityTranslator(IEntityTranslator translator);
        void RemoveEntityTranslator(IEntityTranslator translator);
    }
}
