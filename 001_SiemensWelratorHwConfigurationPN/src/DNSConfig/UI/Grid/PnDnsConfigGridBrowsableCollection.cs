/*
 * Keeps one grid row for each stored DNS address, building the rows from the grid manager's stored
 * settings. The constructor builds the rows first and then subscribes to changes of the
 * "DnsAddressContainer" attribute on the config object. When such a change comes from undo or
 * redo, the address container is re-read and all rows are rebuilt. Dispose with disposing true
 * removes that same handler.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid
{
	/// <summary>
	/// BrowsableCollection of PnDNS related to PnDnsConfigGrid
	/// </summary>
	internal class PnDnsConfigGridBrowsableCollection : BrowsableCollection
	{
		/// <summary>
		/// RegisterEvents and UnRegisterEvents read AcfManager through this field, so the
		/// constructor needs a config object whose ConfigObject is set.
		/// </summary>
		private readonly IConfigObject m_ConfigObject;
		private PnDnsGridManager m_PnDnsGridmanager;

		public PnDnsConfigGridBrowsableCollection(IConfigBase configObject, PnDnsGridManager manager)
			: base(BrowsableCollectionBehavior.MultiTypeCollection)
		{
			m_ConfigObject = configObject?.ConfigObject;
			m_PnDnsGridmanager = manager;

			AddPropertyAdapters();

			RegisterEvents();
		}

		private void AddPropertyAdapters()
		{
			// Emptying first lets a rebuild after undo replace the rows instead of adding copies
			// next to the old ones.
			Clear();

			foreach (var container in m_PnDnsGridmanager.GetStoredSettings())
			{
				var browsable = new PnDnsConfigGridRowBrowsable();
				foreach (var propertyName in container.Properties)
				{
					// The row holds the same adapter objects the manager created, so edits in the
					// grid reach the manager's container handlers.
					browsable.PropertyAdapters.Add(container[propertyName]);
				}

				Add(browsable);
			}
		}

		/// <summary>
		/// Registers for attribute changed events
		/// </summary>
		private void RegisterEvents()
		{
			m_ConfigObject.AcfManager.Events.RegisterAttributeChanged(
				"DnsAddressContainer",
				OnAttributeChanged);
		}

		private void OnAttributeChanged(object sender, ConfigObjectEventArgs e)
		{
			// if there was an undo/redo, we have to refresh our UI
			if (e.CreatedDuringUndo)
			{
				(m_PnDnsGridmanager.GetContainer as PnDnsAddressContainer)?.ReadFromConfigObject();
				// The container is re-read before the rows are rebuilt, so the new rows show the
				// restored values; changes not made during undo or redo leave the rows as they
				// are.
				AddPropertyAdapters();
			}
		}

		private void UnRegisterEvents()
		{
			m_ConfigObject.AcfManager.Events.UnregisterAttributeChanged(
				"DnsAddressContainer",
				OnAttributeChanged);
		}

		/// <summary>
		/// Deletes all entries from the collection
		/// </summary>
		private void Clear()
		{
			var count = Count;
			for (var i = 0; i < count; i++)
			{
				// Count is read once before the loop because it shrinks on each removal; removing
				// index 0 that many times empties the collection.
				RemoveAt(0);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UnRegisterEvents();
			}

			base.Dispose(disposing);
		}
	}
}
