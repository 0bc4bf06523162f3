/*
 * Builds the hardware-configuration section of a safety printout as XML content items added to a
 * client content document. AddPeripheryInfo is the entry point: it writes a heading and a CPU
 * key-value table, then either a no-periphery text or, in order, an optional signal board section,
 * overview tables and per-module detail tables. All overview tables come from one shared routine
 * that writes the column headers and hands the rows to a delegate, so central modules, signal
 * boards and each slave from GetSlavesFlat all use it. Each content item is opened with
 * CreateClientContentItem, written with balanced start and end elements, and then added to the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Printing.Resources;
using M = Siemens.Welrator.Safety.Printing.BasicPrintContent;

namespace Siemens.Welrator.Safety.Printing
{
	/// <summary>
	/// Only AddPeripheryInfo is reachable from derived classes; every other member here is private.
	/// </summary>
	internal abstract class StructureHardwareConfigurationPlc : StructureHardwareConfiguration
	{
		/// <summary>
		/// Content items appear in call order, so the printout shows the heading, then the CPU
		/// table, then the periphery. A null document throws ArgumentNullException before anything
		/// is written.
		/// </summary>
		protected void AddPeripheryInfo(IClientContentDocument contentDocument)
		{
			if (contentDocument == null)
			{
				throw new ArgumentNullException("contentDocument");
			}

			ClientContentItem header1 = M.GetHeader1(Master.Hwcn_Header);
			contentDocument.AddClientContentItem(header1);

			AddCpuInformationTable(contentDocument);

			// When the root node reports no nodes, a single no-periphery text replaces the signal
			// board, overview and detail tables; the CPU table is still written.
			if (GetNodeCount(RootNode) == 0)
			{
				AddNoPeriphery(contentDocument);
				return;
			}

			AddSignalBoardTable(contentDocument);
			AddPeripheryOverviewTables(contentDocument);
			AddPeripheryDetailTables(contentDocument);
		}

		#region Content for CPU Information

		private void AddCpuInformationTable(IClientContentDocument contentDocument)
		{
			string cpuInfoTitle    = Master.Hwcn_CpuInfoTitle;
			XmlWriter item = contentDocument.CreateClientContentItem(GetContentItemId("CpuInfo"));

			M.WriteSingleFragmentTable(item, IntendedLayout.KeyValue, cpuInfoTitle);

			item.WriteStartElement("RootColumns");
			// The table has one set of columns and a single leaf row, both filled from RootNode,
			// which gives a key-value layout.
			CpuInfoGetRootColumnContent(RootNode, item);
			item.WriteEndElement();

			item.WriteStartElement("LeafRow");
			CpuInfoGetLeafRowContent(RootNode, item);
			item.WriteEndElement();
			// This second end element closes the table element that WriteSingleFragmentTable left
			// open; without it the item would be unbalanced.
			item.WriteEndElement();

			contentDocument.AddClientContentItem(item);
		}

		#endregion 

		#region Content for overview table

		/// <summary>
		/// Writes the header columns itself and leaves the data rows to the delegate, so one
		/// routine serves central, signal board and decentral tables.
		/// </summary>
		private void AddPeripheryOverviewTable(IClientContentDocument contentDocument, IPrintNode headNode, GetContentForOverview getContentForOverview, string tableTitle, string modulesConnectionType)
		{
			System.Xml.XmlWriter xmlWriter = contentDocument.CreateClientContentItem(GetContentItemId("Overview" + modulesConnectionType));
			// Decided once per table so the header and every row agree: row writers pass null for
			// the DIP switch cell when the column is absent, and
			// WriteContentRowForPeripheryOverview then skips that cell.
			bool tableHasDipSwitchColumn = HasAnyModuleADipSwitch(headNode);
			M.WriteSingleFragmentTable(xmlWriter, IntendedLayout.Table, tableTitle);
			xmlWriter.WriteStartElement("RootColumns");
			// Widths sum to 79, or 89 with the DIP switch column. The column order here must match
			// the cell order in WriteContentRowForPeripheryOverview.
			M.WriteLeafColumnDescription(xmlWriter, Master.Hwcn_RailSlot, "10");
			M.WriteLeafColumnDescription(xmlWriter, Master.Hwcn_Module, "25");
			M.WriteLeafColumnDescription(xmlWriter, Master.Hwcn_BaseAddress, "10");
			M.WriteLeafColumnDescription(xmlWriter, Master.Hwcn_FDestinationAddress, "10");
			if (tableHasDipSwitchColumn)
			{
				M.WriteLeafColumnDescription(xmlWriter, Master.Hwcn_DipSwitch, "10");
			}
			M.WriteLeafColumnDescription(xmlWriter, Master.Hwcn_FMonitoringTime, "10");
			M.WriteLeafColumnDescription(xmlWriter, Master.Hwcn_ParameterSignature, "14");
			xmlWriter.WriteEndElement();
			getContentForOverview(headNode, xmlWriter, tableHasDipSwitchColumn);
            // Closes the table element opened by WriteSingleFragmentTable.
            xmlWriter.WriteEndElement();
			contentDocument.AddClientContentItem(xmlWriter);
		}

		#endregion

		#region Content for details tables

		private void AddPeripheryDetailsTable(IClientContentDocument contentDocument, IPrintNode headNode, string modulesConnectionType, Predicate<IPrintNode> filter = null)
		{
			if (filter == null)
			{
				filter = item => true;
			}

			// A null head node or null Children gives an empty sequence, so no table is written.
			// The Where is lazy and the filter runs during the loop.
			IEnumerable<IPrintNode> allModules = (headNode?.Children ?? Array.Empty<IPrintNode>()).Where(item => filter(item));
			int moduleIndex = 0;
			foreach (IPrintNode module in allModules)
			{
				// Modules not regularly assigned to the CPU get no details table. moduleIndex
				// advances only when a table is written, so ids stay consecutive: skipping the
				// second of three modules gives ids ending _0 and _1.
				if (!IsModuleRegularlyAssignedToCpu(module))
				{
					continue;
				}
				System.Xml.XmlWriter detailsTableWriter = contentDocument.CreateClientContentItem(GetContentItemId($"{modulesConnectionType}_{moduleIndex}"));
				// The title joins the module's Name value and its Header key, for example "name :
				// header".
				string tableTitle = GetValue(module["Name"]) + " : " + GetKey(module["Header"]);
				WriteOnePeriphery(detailsTableWriter, tableTitle, module);
				contentDocument.AddClientContentItem(detailsTableWriter);
				moduleIndex++;
			}
		}

		/// <summary>
		/// Layout: an outer two-column table with a single row of two cells, module data and
		/// channel parameters, each holding a nested key-value table.
		/// </summary>
		private void WriteOnePeriphery(System.Xml.XmlWriter xwModuleCentral, string tableTitle, IPrintNode printNode)
		{
			M.WriteSingleFragmentTable(xwModuleCentral, IntendedLayout.Table, tableTitle);
			WriteHeadingForModuleAndChannelParameters(xwModuleCentral);
			WriteModuleAndChannelParameters(xwModuleCentral, printNode);
			xwModuleCentral.WriteEndElement();
		}

		private void WriteModuleAndChannelParameters(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			xwModuleCentral.WriteStartElement("LeafRow");
			WriteModuleParameters(xwModuleCentral, printNode);
			WriteChannelParameters(xwModuleCentral, printNode);
			xwModuleCentral.WriteEndElement();
		}

		private void WriteChannelParameters(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			xwModuleCentral.WriteStartElement("TableCell");
			M.WriteSingleFragmentTable(xwModuleCentral, IntendedLayout.KeyValue);
			WriteChannelParameterNames(xwModuleCentral, printNode);
			WriteChannelParameterValues(xwModuleCentral, printNode);
			xwModuleCentral.WriteEndElement(); // nested table
			xwModuleCentral.WriteEndElement(); // TableCell
		}

		private void WriteChannelParameterValues(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			xwModuleCentral.WriteStartElement("LeafRow");
			CentralModuleGetChannelLeafRowContent(printNode, xwModuleCentral);
			xwModuleCentral.WriteEndElement();
		}

		private void WriteChannelParameterNames(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			xwModuleCentral.WriteStartElement("RootColumns");
			CentralModuleGetChannelRootColumnContent(printNode, xwModuleCentral);
			xwModuleCentral.WriteEndElement();
		}

		private void WriteModuleParameters(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			xwModuleCentral.WriteStartElement("TableCell");
			M.WriteSingleFragmentTable(xwModuleCentral, IntendedLayout.KeyValue);
			// Names and values are both written hardware first, then software, so each value lines
			// up under its column.
			WriteModuleParameterNames(xwModuleCentral, printNode);
			WriteModuleParameterValues(xwModuleCentral, printNode);
			xwModuleCentral.WriteEndElement();   // nested table
			xwModuleCentral.WriteEndElement();   // TableCell
		}

		private void WriteModuleParameterValues(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			xwModuleCentral.WriteStartElement("LeafRow");
			CentralModuleGetHardwareLeafRowContent(printNode, xwModuleCentral);
			CentralModuleGetSoftwareLeafRowContent(printNode, xwModuleCentral);
			xwModuleCentral.WriteEndElement();
		}

		private void WriteModuleParameterNames(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			xwModuleCentral.WriteStartElement("RootColumns");
			WriteModuleParameterNamesHW(xwModuleCentral, printNode);
			WriteModuleParameterNamesSW(xwModuleCentral, printNode);
			xwModuleCentral.WriteEndElement();
		}

		private void WriteModuleParameterNamesSW(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			// WriteColumnGroupDescription leaves the group element open so the software leaf
			// columns land inside it; the following WriteEndElement closes the group.
			M.WriteColumnGroupDescription(xwModuleCentral, Master.Hwcn_Software, true, false);
			CentralModuleGetSoftwareLeafColumnContent(printNode, xwModuleCentral);
			xwModuleCentral.WriteEndElement();
		}

		private void WriteModuleParameterNamesHW(System.Xml.XmlWriter xwModuleCentral, IPrintNode printNode)
		{
			// The group element stays open so the hardware leaf columns are nested in it until the
			// WriteEndElement below.
			M.WriteColumnGroupDescription(xwModuleCentral, Master.Hwcn_Hardware, true, false);
			CentralModuleGetHardwareLeafColumnContent(printNode, xwModuleCentral);
			xwModuleCentral.WriteEndElement();
		}

		private void WriteHeadingForModuleAndChannelParameters(System.Xml.XmlWriter xwModuleCentral)
		{
			xwModuleCentral.WriteStartElement("RootColumns");
			// The two halves split the width equally, 50 each.
			M.WriteLeafColumnDescription(xwModuleCentral, Master.Hwcn_ModuleData, "50");
			M.WriteLeafColumnDescription(xwModuleCentral, Master.Hwcn_ChannelParameters, "50");
			xwModuleCentral.WriteEndElement();
		}

		private void AddPeripheryDetailTables(IClientContentDocument contentDocument)
		{
			// Central details cover only direct RootNode children of type Module; signal boards
			// are handled in AddSignalBoardTable. Each slave gets its own id prefix
			// Module_Decentral_n, with n counted in GetSlavesFlat order. Only the slave's direct
			// children of type Module are detailed here, while its overview table uses
			// GetModulesFlat.
			AddPeripheryDetailsTable(contentDocument, RootNode, "Module_Central", item => "Module".Equals(item.Type));
			int counter = 0;
			var slaves = GetSlavesFlat(RootNode);
			foreach (IPrintNode slaveNode in slaves)
			{
				AddPeripheryDetailsTable(contentDocument, slaveNode, $"Module_Decentral_{counter++}", item => "Module".Equals(item.Type));
			}
		}

		#endregion

		#region No content

		private void AddNoPeriphery(IClientContentDocument contentDocument)
		{
			System.Xml.XmlWriter xmlWriter = contentDocument.CreateClientContentItem(GetContentItemId("TextNoPeriphery"));
			M.WriteSimpleTextLine(xmlWriter, Master.Hwcn_NoPeriphery);
			contentDocument.AddClientContentItem(xmlWriter);
		}

		#endregion

		#region Content for overview table

		/// <summary>
		/// The central overview comes first, then one table per slave titled with the slave's Name
		/// value. The local counter gives ids Decentral_0, Decentral_1 and so on, in GetSlavesFlat
		/// order.
		/// </summary>
		private void AddPeripheryOverviewTables(IClientContentDocument contentDocument)
		{
			AddPeripheryOverviewTable(
				contentDocument, 
				RootNode, 
				(headNode, xwModuleCentral, tableHasDipSwitchColumn) =>
				{
					// The lambda binds the Module filter so the four-argument method fits the
					// three-argument delegate.
					GetContentForPeripheryOverviewCentral(headNode, xwModuleCentral, tableHasDipSwitchColumn, item => "Module".Equals(item.Type));
				}, 
				Master.Hwcn_OverviewCentralTitle, 
				"ModuleCentral");
			var slaves = GetSlavesFlat(RootNode);
			int counter = 0;
			foreach (IPrintNode slaveNode in slaves)
			{
				string key = GetValue(slaveNode["Name"]);
				AddPeripheryOverviewTable(contentDocument, slaveNode, GetContentForPeripheryOverviewDecentral, key, $"Decentral_{counter++}");
			}
		}

		/// <summary>
		/// Shared signature for the row fillers: central lambdas that bind a type filter and the
		/// decentral method group.
		/// </summary>
		private delegate void GetContentForOverview(IPrintNode headNode, System.Xml.XmlWriter xmlWriter, bool tableHasDipSwitchColumn);

		#endregion

		#region Content for signal board table

		private void AddSignalBoardTable(IClientContentDocument contentDocument)
		{
			// Skipped entirely unless RootNode has at least one direct child of type SignalBoard,
			// so a CPU without one gets no empty placeholder table.
			if (!(RootNode?.Children ?? Array.Empty<IPrintNode>()).Any(item => "SignalBoard".Equals(item.Type)))
			{
				return;
			}
			AddPeripheryOverviewTable(
				contentDocument,
				RootNode,
				(headNode, xmlWriter, tableHasDipSwitchColumn) =>
				{
					GetContentForPeripheryOverviewCentral(headNode, xmlWriter, tableHasDipSwitchColumn, item => "SignalBoard".Equals(item.Type));
				},
				Master.Hwcn_OverviewSignalBoardTitle,
				"SignalBoard");
			AddPeripheryDetailsTable(contentDocument, RootNode, "SignalBoard", item => "SignalBoard".Equals(item.Type));
		}

		#endregion

		#region Fill content for tables

		/// <summary>
		/// With no matching child, a single placeholder row is written so the table never has zero
		/// rows. Central rows use RailSlot and put the order number and name on two lines of the
		/// module cell; assignment to the CPU is not checked here.
		/// </summary>
		private void GetContentForPeripheryOverviewCentral(IPrintNode headNode, System.Xml.XmlWriter xmlWriter, bool tableHasDipSwitchColumn, Predicate<IPrintNode> filter = null)
		{
			if (filter == null)
			{
				filter = item => true;
			}
			IEnumerable<IPrintNode> allModules = (headNode?.Children?? Array.Empty<IPrintNode>()).Where(item => filter(item));

			if (allModules.Any())
			{
				foreach (IPrintNode module in allModules)
				{
					// A module without a DipSwitch entry shows "--". The value is replaced with
					// null when the table has no DIP switch column, so that cell is dropped.
					string dipSwitch = module["DipSwitch"] != null ? GetValue(module["DipSwitch"]) : "--";
					WriteContentRowForPeripheryOverview(xmlWriter,
						GetValue(module["RailSlot"]),
						new[] { GetValue(module["OrderNumber"]), GetValue(module["Name"]) },
						GetValue(module["FStartAddress"]),
						GetValue(module["FDestinationAddress"]),
						tableHasDipSwitchColumn ? dipSwitch : null,
						GetValue(module["FMonitoringTime"]),
						GetValue(module["ParameterSignature"])
						);
				}
			}
			else
			{
				WriteEmptyContentRowForPeripheryOverview(xmlWriter);
			}
		}

		private void GetContentForPeripheryOverviewDecentral(IPrintNode headNode, System.Xml.XmlWriter xmlWriter, bool tableHasDipSwitchColumn)
		{
			// Unlike the central variant, modules come from GetModulesFlat and no type filter is
			// applied.
			IEnumerable<IPrintNode> allModules = GetModulesFlat(headNode);
			if (allModules.Any())
			{
				foreach (IPrintNode module in allModules)
				{
					string slot = GetValue(module["Slot"]);
					string orderNumber = GetValue(module["OrderNumber"]);
					string name = GetValue(module["Name"]);
					string assignmentInfo;
					string fStartAddress;
					string fDestinationAddress;
					string fMonitoringTime;
					string parameterSignature;
					string dipSwitch;
					// A module not regularly assigned to the CPU shows "--" in every safety column
					// and a not-assigned note as a third line in its module cell, in place of its
					// F-parameters.
					if (IsModuleRegularlyAssignedToCpu(module))
					{
						fStartAddress = GetValue(module["FStartAddress"]);
						fDestinationAddress = GetValue(module["FDestinationAddress"]);
						fMonitoringTime = GetValue(module["FMonitoringTime"]);
						parameterSignature = GetValue(module["ParameterSignature"]);
						dipSwitch = module["DipSwitch"] != null ? GetValue(module["DipSwitch"]) : "--";
						assignmentInfo = "--";
					}
					else
					{
						fStartAddress = "--";
						fDestinationAddress = "--";
						fMonitoringTime = "--";
						parameterSignature = "--";
						assignmentInfo = Master.Hwcn_ModuleNotAssigned;
						dipSwitch = "--";
					}
					WriteContentRowForPeripheryOverview(
						xmlWriter, 
						slot,
						new[] { orderNumber, name, assignmentInfo },
						fStartAddress,
						fDestinationAddress,
						tableHasDipSwitchColumn ? dipSwitch : null,
						fMonitoringTime,
						parameterSignature
						);
				}
			}
			else
			{
				WriteEmptyContentRowForPeripheryOverview(xmlWriter);
			}
		}

		private void WriteEmptyContentRowForPeripheryOverview(System.Xml.XmlWriter xmlWriter)
		{
			// Placeholder row: "-----" in the module column and empty strings elsewhere. The DIP
			// switch argument is always null here, so no DIP cell is written.
			WriteContentRowForPeripheryOverview(xmlWriter, string.Empty, new[] { "-----" }, string.Empty, string.Empty, null, string.Empty, string.Empty);
		}

		/// <summary>
		/// Cell order is fixed and must match the header in AddPeripheryOverviewTable. A null
		/// dipSwitch omits that cell, while any other value, including an empty string, writes it.
		/// </summary>
		private void WriteContentRowForPeripheryOverview(System.Xml.XmlWriter xmlWriter, string railSlot, string[] name, string fStartAddress, string fDestinationAddress, string dipSwitch, string fMonitoringTime, string parameterSignature)
		{
			xmlWriter.WriteStartElement("LeafRow");
			M.WriteTextCellSimpleTextLine(xmlWriter, railSlot);
			M.WriteTextCellSimpleTextLine(xmlWriter, name);
			M.WriteTextCellSimpleTextLine(xmlWriter, fStartAddress);
			M.WriteTextCellSimpleTextLine(xmlWriter, fDestinationAddress);
			if (dipSwitch != null)
			{
				M.WriteTextCellSimpleTextLine(xmlWriter, dipSwitch);
			}
			M.WriteTextCellSimpleTextLine(xmlWriter, fMonitoringTime);
			M.WriteTextCellSimpleTextLine(xmlWriter, parameterSignature);
			xmlWriter.WriteEndElement();
		}

		#endregion
	}
}
