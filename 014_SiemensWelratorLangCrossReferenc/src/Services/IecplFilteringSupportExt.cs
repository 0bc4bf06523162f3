using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    ///  Provides access to the filterable attribute by <see cref="Siemens.Automation.XRef.ExtensionContract.XRefSupport.FilterableAttribute"/>
    /// </summary>
    internal class IecplFilteringSupportExt : IXRefFilteringSupport
    {
        Dictionary<FilterableAttribute, object> m_AttributeProvisions;
        /// <summary>
        /// Supports a single attribute. Asking for any other attribute reports it as not supported.
        /// </summary>
        public IecplFilteringSupportExt(FilterableAttribute filterableAttribute, object provision)
        {
            m_AttributeProvisions = new Dictionary<FilterableAttribute, object>();
            m_AttributeProvisions.Add(filterableAttribute, provision);
        }

        public IecplFilteringSupportExt(Dictionary<FilterableAttribute, object> supportedAttributeProvisions)
        {
            // The dictionary is used by reference, so later changes by the caller change what this
            // object supports.
            m_AttributeProvisions = supportedAttributeProvisions;
        }

        /// <summary>
        /// Provides the value of the requested filterable attribute to be shown or used after filtering.
        /// If the current support object does not provide the requested attribute a null or default value is returned.
        /// </summary>
        /// <typeparam name="T">The expected return type to work with.</typeparam>
        /// <param name="attribute">The requested filterable attribute</param>
        /// <param name="objectRole">The association of the requested attribute to an important reference object (this, before, after)</param>
        /// <param name="affectedObject">The object providing the requested attribute</param>
        /// <param name="value">The value of the requested filterable attribute</param>
        /// <returns> True if the support object provides the requested filterable attribute, false else. </returns>
        public bool TryGetFilteringAttribute<T>(FilterableAttribute attribute, XRefRuleApplicationPoint objectRole, IDisplayInformation affectedObject, out T value)
        {
            value = default(T);
            bool supported = false;
            if (m_AttributeProvisions.TryGetValue(attribute, out object provision))
            {
                // The stored provision must implement IAttributeProvision<T> for the requested T.
                // If it does not, the cast throws instead of returning false.
                value = ((IAttributeProvision<T>)provision).GetAttributeValue(affectedObject);
                supported = true;
            }
            return supported;
        }

        /// <summary>
        /// Provides the default values of the requested filterable attribute that should be used at the given scope object.
        /// </summary>
        /// <typeparam name="T">The expected return type to work with.</typeparam>
        /// <param name="attribute">The requested filterable attribute</param>
        /// <param name="scopeObject">The scope object the default values are requested</param>
        /// <param name="values">The requested default values, null if not supported.</param>
        /// <returns> True if the support object provides default values for the requested filterable attribute, false else. </returns>
        public bool TryGetDefaultValues<T>(FilterableAttribute attribute, ICoreObject scopeObject, out IReadOnlyList<DefaultValue<T>> values)
        {
            values = null;
            bool supported = false;
            if (m_AttributeProvisions.TryGetValue(attribute, out object provision))
            {
                // The same provision must also implement IDefaultValuesProvision<T> when default
                // values are asked for.
                values = ((IDefaultValuesProvision<T>)provision).GetDefaultValues(scopeObject);
                supported = true;
            }
            return supported;
        }
    }
}
