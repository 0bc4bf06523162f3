/*
 * Represents one channel row of the overview as a browsable that is its own type info and exposes
 * its parameters as a property container. Property names and the indexer both read the parameter
 * list, which starts empty and is filled by callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Model
{
    internal class ChannelBrowsable : ChannelBrowsablesBase, IPropertyContainer, IChannelInfo
    {
        internal ChannelBrowsable()
        {
            this.ChannelParamtersInfos = new List<IChannelParameterInfo>();
        }

        public override IBrowsableTypeInfo GetBrowsableType()
        {
            return this;
        }

        /// <summary>
        /// Channel rows have no related objects, so null is returned for every relation name.
        /// </summary>
        public override IBrowsableCollection GetRelatedObjects(
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            string[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            return null;
        }

        /// <summary>
        /// Returns the adapter of the first parameter whose name text matches exactly and
        /// case-sensitively, or null if none matches. With duplicate names, only the first one can
        /// be reached.
        /// </summary>
        public IPropertyAdapter this[string name] => ChannelParamtersInfos.FirstOrDefault(property => property.Name.ToString().Equals(name))?.PropertyAdapter;

        public IList<string> Properties
        {
            get
            {
                return ChannelParamtersInfos.Select(property => property.Name.ToString()).ToList();
            }
        }

        public event EventHandler ObjectChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public IList<IChannelParameterInfo> ChannelParamtersInfos { get; }
    }
}
