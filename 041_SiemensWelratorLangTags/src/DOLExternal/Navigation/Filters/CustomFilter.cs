using System;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters
{
    /// <summary>
    /// Contains custom predicate for checking if the element of specified type is valid.
    /// </summary>
    public abstract class CustomFilter<T> : Filter
    {

        /// <summary>
        /// Performs predicate-specific checking of the element for validity.
        /// </summary>
        /// <param name="obj">Element to check.</param>
        /// <returns>True, if the element passes the filter.</returns>
        public abstract bool Predicate(T obj);

        /// <summary>
        /// Sealed so subclasses cannot skip the type check; only a visitor typed for T can run this
        /// predicate.
        /// </summary>
        internal sealed override void Accept(IFilterVisitor visitor)
        {
            var typedVisitor = visitor as ITypedFilterVisitor<T>;
            if (typedVisitor != null)
            {
                typedVisitor.Filter(this);
                return;
            }
            
            Type[] matchingGenericInterface;
            // The visitor is typed, but for another T: this is reported as a wrong argument rather
            // than as an unsupported scope.
            if (visitor.ImplementsGenericInterface(typeof(ITypedFilterVisitor<>), out matchingGenericInterface))
            {
                Type genericType = matchingGenericInterface[0];
                throw new ArgumentException($"Generic type '{genericType.FullName}' of class does not match expected type '{typeof(T).FullName}' of visitor.", nameof(visitor));                
            }

            // Reached only when the visitor has no typed interface at all.
            throw new NotSupportedException("Generic custom filters are not supported in this scope.");
        }
    }
}
