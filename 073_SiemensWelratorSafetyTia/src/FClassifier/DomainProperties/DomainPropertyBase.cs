using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// TIA specific DomainProperties.
    /// Contains two abstract methods to use the single responsibility principles, the first to answer if method GetValue returns a meaningful object
    /// the second to return a meaningful object.
    /// </summary>
    /// <typeparam name="T">T should be at least a object of CoreObject, ICoreObject, IIdent</typeparam>
    internal abstract class DomainPropertyBase<T> : IDomainProperty<T> 
        where T : class
    {
        /// <summary>
        /// This is fixed at construction. When false, GetValue rejects a null subject before
        /// HasProperty is consulted.
        /// </summary>
        private readonly bool m_IsNullObjectAcceptable;

        /// <summary>
        /// This method indicates if the method GetValue returns a meaningful object.
        /// </summary>
        public abstract ClassifierResult HasProperty(T subject);

        /// <summary>
        /// By calling this method a meaningful result will be returned, it's only guaranteed if the result of the method HasProperty is true.
        /// </summary>
        /// <summary>
        /// The value of a subject in the domain; a property that defines only its domain (the subject has it or
        /// not) gives true.
        /// </summary>
        protected virtual object GetValueCore([ValidatedNotNull]T subject)
        {
            return true;
        }

        /// <summary>
        /// Default constructor, normally null objects are not acceptable
        /// </summary>
        protected DomainPropertyBase()
            : this(false)
        {
        }

        /// <summary>
        /// In some cases a null object could be acceptable
        /// </summary>
        /// <param name="isNullObjectAcceptable"></param>
        protected DomainPropertyBase(bool isNullObjectAcceptable)
        {
            m_IsNullObjectAcceptable = isNullObjectAcceptable;
        }

        /// <summary>
        /// This method returns an meaningful object if the the method HasProperty is true
        /// </summary>
        /// <returns>Meaningful object, e.g. true/false, int value, etc. if the method HasProperty is true, other wise the result is null </returns>
        public object GetValue(T subject)
        {
            // This check runs before HasProperty, so derived HasProperty methods see null only
            // when a subclass opted in.
            if (!m_IsNullObjectAcceptable && subject == null)
                throw new ArgumentNullException("subject");

            // If the given subject is in domain and has the given property, the value of the property will be returned, otherwise the default value null will be return.
            if (HasProperty(subject) == ClassifierResult.InDomain)
                return GetValueCore(subject);
            // Abstain and NotInDomain both produce null, so callers cannot tell those two outcomes
            // apart from the value alone.
            return null;
        }
    }
}
