/*
 * Keeps translators in a list and answers both queries from it: CanTranslate asks whether any of
 * them accepts a target type and source type pair, and Translate picks one by the runtime type of
 * the source object and delegates to it. The generic overloads only convert their type arguments
 * and forward to the Type-based methods. Register and Remove change the list that every later
 * lookup scans, so the order of registration decides which translator handles a pair that several
 * accept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.Services
{
    /// <summary>
    /// Translates entities through the registered translators; the first registered one that can
    /// translate the pair wins.
    /// </summary>
    public class EntityTranslatorService : IEntityTranslatorService
    {
        /// <summary>
        /// Kept in registration order because lookups scan from the front. Add does not check for
        /// duplicates, so one instance can appear here more than once.
        /// </summary>
        private List<IEntityTranslator> m_Translators = new List<IEntityTranslator>();

        public bool CanTranslate(Type targetType, Type sourceType)
        {
            // An empty list gives false, and Any stops at the first translator that accepts the
            // pair.
            return (m_Translators.Any(translator => translator.CanTranslate(targetType, sourceType)));
        }

        public bool CanTranslate<TTarget, TSource>()
        {
            return (this.CanTranslate(typeof(TTarget), typeof(TSource)));
        }

        public object Translate(Type targetType, object source)
        {
            #region Parameter Validation

            // Both nulls are rejected before the lookup, so source.GetType() below cannot fail.
            if (targetType == null)
            {
                throw new ArgumentNullException("targetType");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            #endregion

            // The pair uses the source's runtime type, not its declared one: a Person passed as
            // object still finds a translator for Person. Whether a derived type is accepted
            // depends on each translator's own CanTranslate.
            IEntityTranslator translator = m_Translators.FirstOrDefault(t => t.CanTranslate(targetType, source.GetType()));

            if (translator == null)
            {
                throw new EntityTranslatorException("No translator is registered to translate " + source.GetType().Name + " to " + targetType.Name);
            }

            // The service is passed on so the translator can translate nested entities.
            return (translator.Translate(this, targetType, source));
        }

        public TTarget Translate<TTarget>(object source)
        {
            // The cast throws InvalidCastException if the chosen translator returns an object that
            // is not a TTarget.
            return ((TTarget)this.Translate(typeof(TTarget), source));
        }

        public void RegisterEntityTranslator(IEntityTranslator translator)
        {
            #region Parameter Validation

            if (translator == null)
            {
                throw new ArgumentNullException("translator");
            }

            #endregion

            // No duplicate check: registering the same instance twice lists it twice, and one
            // Remove then leaves one copy.
            m_Translators.Add(translator);
        }

        public void RemoveEntityTranslator(IEntityTranslator translator)
        {
            #region Parameter Validation

            if (translator == null)
            {
                throw new ArgumentNullException("translator");
            }

            #endregion

            // List.Remove takes out only the first equal entry and quietly does nothing for a
            // translator that was never registered.
            m_Translators.Remove(translator);
        }
    }
}
