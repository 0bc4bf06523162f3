namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using Siemens.Automation.CommonServices;
	using Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
	using Welrator.PlcLanguages.BlockLogic.LDIn;
	using Automation.Basics;

	/// <summary>
	/// Class for the Wire
	/// </summary>
	internal class WireOpns 
	{
		/// <summary>
		/// Gets or sets the Attributes.
		/// </summary>
		public WireAttributeOpns Attributes { get; set; }
	
		/// <summary>
		/// Gets or sets the wireTypes.
		/// </summary>
        public IList<WireTypeOpns> WireTypesList { get; set; }

		/// <summary>
		/// Gets or sets the bool indicating whether WireType supplied in the import XML.
		/// </summary>
		public bool IsWireTypeDefined { get; set; }

		/// <summary>
		/// Imports the Wire.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="parentUId">The identifier of the tag's parent.</param>
		/// <returns>WireOpns imported</returns>
		/// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlReader</exception>
		/// <exception cref="UserException">
		/// Openness_FeedBack_NotEnoughConnection - parentUId
		/// or
		/// Openness_FeedBack_MissingNameCon - parentUId
	  	/// </exception>
		public static WireOpns Import(XmlReader xmlReader, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			WireOpns wireOpns  = new WireOpns();

			// Attributes are read while the reader still stands on the Wire element, before the
			// loop moves into its children.
			wireOpns.Attributes = WireAttributeOpns.Import(xmlReader, parentUId);

            // UId checking is suspended while the wire's connections are parsed, and turned back
            // on only when both checks below pass. If they throw, it stays suspended.
            GeneralAttributesOpns.IsUIdCheckSuspended = true;
			parentUId = wireOpns.Attributes.UId.ToString();

			while (true)
			{
				// A self-closing Wire has no children. Read would leave the element, so the loop
				// stops here and the count check below rejects the wire.
				if (xmlReader.IsEmptyElement && xmlReader.Name == "Wire")
				{
					break;
				}

				// The reader is a subtree reader, so Read returns false at the end of this Wire.
				if (!xmlReader.Read())
				{
					break;
				}
					
				// Every child element is treated as a connection, whatever its name.
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					if (!wireOpns.IsWireTypeDefined)
					{
						wireOpns.WireTypesList = new List<WireTypeOpns>();
						wireOpns.IsWireTypeDefined = true;
					}

					wireOpns.WireTypesList.Add(WireTypeOpns.Import(xmlReader, parentUId));
				}
			}

			// A wire needs at least two connections, for example one source and one target.
			if (!wireOpns.IsWireTypeDefined || wireOpns.WireTypesList.Count < 2)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotEnoughConnection", ((MultilingualText)parentUId));
			}

			// At least one connection must be a named connection (NameCon).
			var count = wireOpns.WireTypesList.Where(current => current.IsNameConDefined).Count();
			if (count == 0)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNameCon", ((MultilingualText)parentUId));
			}

            GeneralAttributesOpns.IsUIdCheckSuspended = false;
                
			return wireOpns;
		}

		/// <summary>
		/// Creates the specified wire opns.
		/// </summary>
		/// <param name="wireOpns">The wire opns.</param>
		/// <param name="eomNetWriter">The eom net writer.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Specified argument is null: " + wireOpns
		/// or
		/// Specified argument is null: " + eomNetWriter
		/// </exception>
		internal static void Create(WireOpns wireOpns, IExchangeNetEOM eomNetWriter)
		{
			if (wireOpns == null)
			{
				throw new ArgumentNullException("wireOpns");
			}

			if (eomNetWriter == null)
			{
				throw new ArgumentNullException("eomNetWriter");
			}

			//Add a new wire in network
			IExchangeWireEOM newWire = eomNetWriter.AddWire();

			//Create the UID
			newWire.AddUId(wireOpns.Attributes.UId);

			//Create the attributes
			WireAttributeOpns.Create(wireOpns.Attributes, newWire);

			//Convert all wireTypes opns to lines
			if (wireOpns.IsWireTypeDefined)
			{
				foreach (WireTypeOpns wireType in wireOpns.WireTypesList)
				{
					WireTypeOpns.Create(wireType, newWire);
				}

                // Runs only when connections exist. Any connection to the power rail marks the
                // whole wire as a power line.
                SetPowerlineState(wireOpns, newWire);
			}
        }

        /// <summary>
        /// Sets the power line state.
        /// </summary>
        /// <param name="wireOpns">The wire opns.</param>
        /// <param name="newWire">The new wire.</param>
        private static void SetPowerlineState(WireOpns wireOpns, IExchangeWireEOM newWire)
        {
            // Check if the wire is located on the left power line of the network.
            bool isPowerline = wireOpns.WireTypesList.Any(c => c.IsPowerrailDefined);

            // Set the power line state of the wire.
            newWire.AddIsPowerline(isPowerline);
        }

		/// <summary>
		/// Exports the Wire.
		/// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
		/// <param name="flags">The compile unit export flags.</param>
		/// <param name="wire">The wire.</param>
		/// <param name="language">The programming language.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Specified argument is null: " + xmlWriter
		/// or
		/// Specified argument is null: " + wire
		/// </exception>
		public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, WireOpns wire, ProgrammingLanguage language = ProgrammingLanguage.LAD)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (wire == null)
			{
				throw new ArgumentNullException("wire");
			}

			xmlWriter.WriteStartElement("Wire");

			//Attributes
			WireAttributeOpns.Export(xmlWriter, wire.Attributes);

			//Wire types
            foreach (WireTypeOpns wireType in wire.WireTypesList)
            {
                WireTypeOpns.Export(xmlWriter, flags, wireType);
            }

			xmlWriter.WriteEndElement();
		}
	}
}
