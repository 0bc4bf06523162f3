/*
 * Wraps a fixed list of property adapters as a browsable grid row with no related objects, no base
 * types, no icon and empty localized names. Property lookups go straight to the adapter list, and
 * the type info is the row object itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable
{
    internal class UmacActiveUserBrowsable : IBrowsable, IBrowsableTypeInfo, IPropertyContainer, IServiceProvider
    {
        internal IList<IPropertyAdapter> PropertyAdapters { get; set; }

        internal UmacActiveUserBrowsable(IList<IPropertyAdapter> propertyAdapters)
        {
            PropertyAdapters = propertyAdapters;
        }

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this;
        }

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
            string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection();
        }

        bool IBrowsable.IsLink => false;

        bool IBrowsable.IsDeleted => false;

        bool IBrowsable.SupportsMultiRelationQuery => false;

        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        {
            return new IBrowsableTypeInfo[0];
        }

        /// <summary>
        /// Resolves the Column_Name resource from SecurityWizardResources for the invariant
        /// culture, so the result does not change with the UI language.
        /// </summary>
        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return new MultiLanguageString("Column_Name", typeof(SecurityWizardResources))
                .ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            return (MultiLanguageString)string.Empty;
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            return (MultiLanguageString)string.Empty;
        }

        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            return null;
        }

        /// <summary>
        /// Uses the runtime type, so a subclass would report its own full name.
        /// </summary>
        string IBrowsableTypeInfo.TypeName => GetType().FullName;

        IList<string> IPropertyContainer.Properties => GetProperties();

        /// <summary>
        /// Returns the first adapter whose PropertyName equals name by ordinal string equality, or
        /// null when none matches. If two adapters share a name, the later one is never reached.
        /// </summary>
        IPropertyAdapter IPropertyContainer.this[string name] => PropertyAdapters
                                                            .FirstOrDefault(propertyAdapter =>
                                                            propertyAdapter.PropertyName == name);
        /// <summary>
        /// Builds a new list on each call, in the adapter list's order, so edits to the returned
        /// list do not change the adapters.
        /// </summary>
        private List<string> GetProperties()
        {
            return PropertyAdapters.Select(propertyAdapter =>
                                  propertyAdapter.PropertyName
                                ).ToList();
        }

        /// <summary>
        /// Handlers are accepted and dropped, so subscribers to ObjectChanged receive nothing from
        /// this row.
        /// </summary>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Answers only for IPropertyContainer and IBrowsable, returning this same object. Every
        /// other type, including IBrowsableTypeInfo, gets null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            object result = null;

            if (serviceType == typeof(IPropertyContainer) || serviceType == typeof(IBrowsable))
            {
                result = this;
            }

            return result;
        }
    }
}
