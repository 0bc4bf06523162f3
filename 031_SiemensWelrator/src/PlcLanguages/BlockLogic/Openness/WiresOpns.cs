namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using Siemens.Automation.CommonServices;
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
	using Welrator.PlcLanguages.BlockLogic.LDIn;
	using Automation.Basics;

	/// <summary>
	/// Class for the Wires
	/// </summary>
	internal class WiresOpns
	{
		/// <summary>
		/// Gets or sets the wires list.
		/// </summary>
        public IList<WireOpns> WiresList { get; set; }

		/// <summary>
		/// Gets or sets the bool indicating whether wires list exported/imported.
		/// </summary>
		public bool IsWiresListDefined { get; set; }

		/// <summary>
		/// Imports the Wires  LDIn.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="parentUId">The identifier of the tag's parent.</param>
		/// <returns>WiresOpns imported</returns>
		/// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlReader</exception>
		public static WiresOpns Import(XmlReader xmlReader, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
	
			WiresOpns wiresOpns = new WiresOpns();

			bool isReadNeeded = false;

			while (true)
			{
				// A self-closing Wires element contains no wires. The result then keeps WiresList
				// null and IsWiresListDefined false.
				if (xmlReader.IsEmptyElement && xmlReader.Name == "Wires")
				{
					break;
				}

				// After a Skip the reader already stands on the next node, so Read is not called
				// again.
				if (!isReadNeeded && !xmlReader.Read())
				{
					break;
				}
						
				isReadNeeded = false;

				// Only Wire elements are collected. Other nodes are passed over.
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Wire")
				{
					if (!wiresOpns.IsWiresListDefined)
					{
						wiresOpns.WiresList = new List<WireOpns>();
						wiresOpns.IsWiresListDefined = true;
					}

					XmlReader tempReader = xmlReader.ReadSubtree();
					tempReader.MoveToContent();
					wiresOpns.WiresList.Add(WireOpns.Import(tempReader, parentUId));
					xmlReader.Skip();
					isReadNeeded = true;
				}
			}

			return wiresOpns;
		}

		/// <summary>
		/// Creates the specified wires opns.
		/// </summary>
		/// <param name="wiresOpns">The wires opns.</param>
		/// <param name="eomNetWriter">The exchange EOM network writer.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Specified argument is null: " + wiresOpns
		/// or
		/// Specified argument is null: " + eomNetWriter
		/// </exception>
		internal static void Create(WiresOpns wiresOpns, IExchangeNetEOM eomNetWriter)
		{
			if (wiresOpns == null)
			{
				throw new ArgumentNullException("wiresOpns");
			}

			if (eomNetWriter == null)
			{
				throw new ArgumentNullException("eomNetWriter");
			}

			//Convert all wires opns to line
			foreach (WireOpns wire in wiresOpns.WiresList)
			{
				WireOpns.Create(wire, eomNetWriter);
			}
		}

		/// <summary>
		/// Exports the Wires.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		/// <param name="flags">The compile unit export flags.</param>
		/// <param name="wiresOpns">The wires opns.</param>
		/// <param name="language">The programming language.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Specified argument is null: " + writer
		/// or
		/// Specified argument is null: " + wiresopns
		/// </exception>
		public static void Export(XmlWriter writer, CompileUnitExportFlags flags, WiresOpns wiresOpns, ProgrammingLanguage language = ProgrammingLanguage.LAD)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if (wiresOpns == null)
			{
				throw new ArgumentNullException("wiresOpns");
			}

			writer.WriteStartElement("Wires");

			// Also assumes WiresList is set. A null list throws after the start element is
			// written.
			foreach (WireOpns wire in wiresOpns.WiresList)
			{
				//Wire
				WireOpns.Export(writer, flags, wire, language);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Checks the specified wires opns, on Openness import.
		/// </summary>
		/// <param name="wiresOpns">The wires opns.</param>
        /// <exception cref="System.ArgumentNullException">wiresOpns</exception>
        internal static void CheckOnOpnsImport(WiresOpns wiresOpns)
        {
            if (wiresOpns == null)
            {
                throw new ArgumentNullException("wiresOpns");
            }
        }
	}
}
