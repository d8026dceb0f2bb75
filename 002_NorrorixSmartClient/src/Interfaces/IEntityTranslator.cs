/*
 * Contract for a single entity translator. Translate also receives an IEntityTranslatorService,
 * which the translator may call for further translations.
 */
using System;

namespace Norrorix.SmartClient.Interfaces
{
    public interface IEntityTranslator
    {
        bool CanTranslate(Type targetType, Type sourceType);
        bool CanTranslate<TTarget, TSource>();

        object Translate(IEntityTranslatorService service, Type targetType,  object source);
        TTarget Translate<TTarget>(IEntityTranslatorService service, object source);
    }
}
