/*
 * Exposes a hosting member's dynamic attributes by reading its IPropertyContainer service, which
 * is fetched anew on every call. Each property adapter in the container is asked for an
 * IDynamicAttribute service. If the attribute claims the name as dynamic, it gets a type converter
 * from the support object, looked up by the adapter's property type full name, and ambiguous
 * attributes also get the supported classes. GetAttribute resolves one name and GetAttributes
 * collects all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides member attributes.
    /// </summary>
    internal class MemberAttributeProvider : IAttributeProvider
    {
        private IServiceProvider m_Member;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="member">The hosting member.</param>
        internal MemberAttributeProvider(IServiceProvider member)
        {
            m_Member = member ?? throw new ArgumentNullException(nameof(member));
        }

        IAttribute IAttributeProvider.GetAttribute(string name, IAttributeProviderSupport support)
        {
            if (support == null)
            {
                throw new ArgumentNullException("support");
            }
            IPropertyContainer memberContainer = m_Member.GetService<IPropertyContainer>();
            // An empty name, a missing container or a name the container does not list gives null,
            // so the indexer is only reached for listed names.
            if (!string.IsNullOrEmpty(name) && memberContainer != null && memberContainer.Properties.Contains(name))
            {
                IDynamicAttribute newAttribute = TryGetPropertyAdapterAsDynamicAttribute(memberContainer, name);
                if (newAttribute != null && newAttribute.IsDynamicAttribute(name))
                {
                    // The cast requires the dynamic attribute object to also be the property
                    // adapter; the full type name is the key the support object converts by.
                    newAttribute.SetTypeConverter(support.GetTypeConverter(((IPropertyAdapter)newAttribute).PropertyType.FullName));
                    if (newAttribute is IDynamicAttributeAmbiguous)
                    {
                        IDynamicAttributeAmbiguous ambAttr = newAttribute as IDynamicAttributeAmbiguous;
                        ambAttr.SetSupportedClasses(support);
                    }
                    return newAttribute;
                }
            }
            return null;
        }

        IEnumerable<IAttribute> IAttributeProvider.GetAttributes(IAttributeProviderSupport support)
        {
            if (support == null)
            {
                throw new ArgumentNullException("support");
            }
            IPropertyContainer memberContainer = m_Member.GetService<IPropertyContainer>();
            if (memberContainer == null)
            {
                // With no container the result is an empty sequence, not null.
                return Enumerable.Empty<IAttribute>();
            }
            // Keying by attribute name returns the values sorted by name: properties "B" then "A"
            // come back as A, B.
            SortedList<string, IAttribute> list = new SortedList<string, IAttribute>(memberContainer.Properties.Count);
            foreach (string item in memberContainer.Properties)
            {
                IDynamicAttribute newAttribute = TryGetPropertyAdapterAsDynamicAttribute(memberContainer, item);
                // The ContainsKey check keeps the first attribute for a repeated name, because
                // SortedList.Add would throw on a duplicate key.
                if (newAttribute != null && newAttribute.IsDynamicAttribute(item) && !list.ContainsKey(newAttribute.Name))
                {
                    newAttribute.SetTypeConverter(support.GetTypeConverter(((IPropertyAdapter)newAttribute).PropertyType.FullName));
                    if (newAttribute is IDynamicAttributeAmbiguous)
                    {
                        IDynamicAttributeAmbiguous ambAttr = newAttribute as IDynamicAttributeAmbiguous;
                        ambAttr.SetSupportedClasses(support);
                    }
                    list.Add(newAttribute.Name, newAttribute);
                }
            }
            return list.Values;
        }

        /// <summary>
        /// Callers treat a null result as "not a dynamic attribute".
        /// </summary>
        private IDynamicAttribute TryGetPropertyAdapterAsDynamicAttribute(IPropertyContainer container, string propertyAdapterName)
        {
            IPropertyAdapter propertyAdapter = container[propertyAdapterName];
            IDynamicAttribute dynamicAttribute = propertyAdapter.GetService<IDynamicAttribute>();

            return dynamicAttribute;
        }
    }
}
