/*
 * Represents one grid row as a list of property adapters that can be looked up by name through
 * IPropertyContainer. It hands itself out as that service and has no related objects. It is never
 * a link and never deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid
{
	/// <summary>
	/// Browsable to represent a row in the dns grid
	/// </summary>
	internal class PnDnsConfigGridRowBrowsable : IBrowsable, IPropertyContainer
	{
		private readonly IBrowsableTypeInfo m_PnDnsConfigGridRowBrowsableTypeInfo;

		internal PropertyAdapterCollection PropertyAdapters { get; }

		internal PnDnsConfigGridRowBrowsable()
		{
			PropertyAdapters = new PropertyAdapterCollection();
			m_PnDnsConfigGridRowBrowsableTypeInfo = new PnDnsConfigGridRowBrowsableTypeInfo();
		}

		public IBrowsableTypeInfo GetBrowsableType()
		{
			return m_PnDnsConfigGridRowBrowsableTypeInfo;
		}

		public IBrowsableCollection GetRelatedObjects(
			string[] relationNames,
			IBrowsingFilter filter,
			IBrowsingSorter sorter,
			string[] preloadAttributes,
			BrowsableCollectionBehavior collectionBehavior)
		{
			// Rows have no children, so there is nothing to return.
			return null;
		}

		public bool IsLink => false;

		public bool IsDeleted => false;
		public bool SupportsMultiRelationQuery => false;

		public object GetService(Type serviceType)
		{
			// Only an IPropertyContainer request returns the row itself; any other service type
			// gets null.
			if (serviceType == typeof(IPropertyContainer))
			{
				return this;
			}

			return null;
		}

		/// <summary>
		/// Returns the first adapter with this name, so if two adapters share a name the later one
		/// is never found; an unknown name gives null.
		/// </summary>
		public IPropertyAdapter this[string name] => PropertyAdapters.FirstOrDefault(propertyAdapter => propertyAdapter.PropertyName == name);

		/// <summary>
		/// A new list is built on each read, in the order the adapters were added.
		/// </summary>
		public IList<string> Properties =>
			PropertyAdapters
				.Select(propertyAdapter => propertyAdapter.PropertyName)
				.ToList();

		// Не использовать
		public event EventHandler ObjectChanged
		{
			// Handlers added here are dropped, so subscribers never hear of changes.
			add
			{
			}
			remove
			{
			}
		}
	}
}
