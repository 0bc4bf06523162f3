/*
 * Describes the DNS grid to the grid framework: one IPv4 column bound to the
 * "DnsAddressPropertyAdapter" adapter, editing in place, and one inline command for adding an
 * address. GetService creates the attributes provider, or a hierarchy browser that pairs the
 * parent browsable with the manager's DnsBrowsables. Columns and CommandDescriptions build new
 * lists on each read.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.UI.Abstraction.Grid;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid
{
	/// <summary>
	/// View description for the dns grid
	/// </summary>
	internal class PnDnsConfigGridViewDescription : IViewDescription
	{
		private IBrowsable m_ParentBrowsable;
		private PnDnsGridManager m_PnDnsGridManager;

		/// <summary>
		/// Each call creates a new provider or browser; service types not handled here give null.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IAttributesProvider))
			{
				return new PnDnsConfigGridAttributesProvider();
			}

			if (serviceType == typeof(IHierarchyBrowser))
			{
				// DnsBrowsables is read at call time, so the manager creates the row collection
				// again if the old one was disposed.
				return new SimpleHierarchyBrowser(m_ParentBrowsable, m_PnDnsGridManager.DnsBrowsables);
			}

			return null;
		}

		public IEnumerable<Column> Columns => GetColumns();

		/// <summary>
		/// The two flags are combined so the grid allows editing and in-place activation.
		/// </summary>
		public ViewDescriptionServices Services => ViewDescriptionServices.Editable
												   |
												   ViewDescriptionServices.InPlaceActivation;

		public IEnumerable<CommandDescription> CommandDescriptions => GetCommandDescriptions();

		/// <summary>
		/// Create columns
		/// </summary>
		/// <returns></returns>
		private IList<Column> GetColumns()
		{
			var columnDescriptions = new List<Column>();

			// BindingName must equal the adapter name that the manager creates and the row indexer
			// looks up, or the column finds no value for a row.
			var column = new Column
			{
				BindingName = "DnsAddressPropertyAdapter",
				Caption = PNFunctions.Heading_DnsConfig_ServerAddresses,
				Width = 180,
				IsPrimaryColumn = true,
				ToolTipText = new MultiLanguageString(
					PNFunctions.Heading_DnsConfig_ServerAddresses),
				HelpUri = new Uri("oh-hlp:" + "CTHWC/7051"),
				Visualization = Visualization.Create(VisualizationType.IPv4Address)
			};
			columnDescriptions.Add(column);

			return columnDescriptions;
		}

		/// <summary>
		/// Create right-click command
		/// </summary>
		/// <returns></returns>
		private IEnumerable<CommandDescription> GetCommandDescriptions()
		{
			var commandDescriptions = new List<CommandDescription>();

			// The last argument is the type name of the parent browsable, so a parent must be set
			// before the commands are read.
			var description = CommandDescription.CreateInline(
				 "Hwcn.DnsConfiguration.AddDnsAddress",
				 PNFunctions.Grid_AddNew,
				 m_ParentBrowsable.GetType().ToString());

			commandDescriptions.Add(description);

			return commandDescriptions;
		}

		public PnDnsConfigGridViewDescription(
			IBrowsable parent,
			PnDnsGridManager manager)
		{
			m_ParentBrowsable = parent;
			m_PnDnsGridManager = manager;
		}
	}
}
