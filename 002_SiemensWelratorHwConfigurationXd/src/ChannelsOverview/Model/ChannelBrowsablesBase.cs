using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Model
{
    /// <summary>
    /// Shared base for channel rows. Both subclasses return the instance itself as its own type
    /// info.
    /// </summary>
    internal abstract class ChannelBrowsablesBase : IBrowsable, IBrowsableTypeInfo
    {
        /// <summary>
        /// Rows are never links or deleted, and they do not support multi-relation queries.
        /// </summary>
        public bool IsLink => false;

        public bool IsDeleted => false;

        public bool SupportsMultiRelationQuery => false;

        /// <summary>
        /// Gets the browsable type
        /// </summary>
        public abstract IBrowsableTypeInfo GetBrowsableType();

        /// <summary>
        /// Returns all objects from type <see cref="IBrowsable"/> which are linked with this
        /// browsable object by the given relations.
        /// </summary>
        /// <param name="relationNames">List of relation names. The relations
        /// have to exists and it has to be defined a browsable relation
        /// between current object and the target objects</param>
        /// <param name="filter">Allows the filtering of results.</param>
        /// <param name="sorter">Allows the sorting of results.</param>
        /// <param name="preloadAttributes">Depending on the scenario a set of attributes are needed.
        /// This optional parameter will tell the consumer how many additional attributes are needed
        /// at the collection startup and how long the unpredetermined attributes will be loaded in parts.</param>
        /// <param name="collectionBehavior">The consumer can use this parameter to describe his intension of using the returned collection.</param>
        /// <returns>All related objects if atleast one of the defined relation names exist. Or null.</returns>
        public abstract IBrowsableCollection GetRelatedObjects(
                                                string[] relationNames,
                                                IBrowsingFilter filter,
                                                IBrowsingSorter sorter,
                                                string[] preloadAttributes,
                                                BrowsableCollectionBehavior collectionBehavior);

        /// <summary>
        /// No base types. Callers get null, not an empty array.
        /// </summary>
        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return null;
        }

        public string GetNameOfNameAttribute()
        {
            // Rows have no name attribute. Type and attribute labels below are empty strings as
            // well.
            return string.Empty;
        }

        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            return (MultiLanguageString)string.Empty;
        }

        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            return (MultiLanguageString)string.Empty;
        }

        /// <summary>
        /// This is the runtime full type name, so ChannelBrowsable and ParentChannelBrowsable
        /// report different type names.
        /// </summary>
        public string TypeName => GetType().FullName;

        public ImageResource GetIcon()
        {
            // Rows have no icon.
            return null;
        }
    }
}
