#region using
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
    /// <summary>
    /// Class encapsulating different types of parts.
    /// </summary>
    internal class PartsOpns {
        /// <summary>
        /// Gets or sets the list of parts.
        /// </summary>
        public IList<PartsTypeOpns> PartsTypesList { get; set; }

        /// <summary>
        /// Whether the parts Type is defined or not.
        /// </summary>
        public bool IsPartsTypesDefined { get; set; }

        /// <summary>
        /// Imports the parts in Opns.
        /// </summary>
        /// <param name="xmlReader">Xml reader</param>
        /// <param name="language">Programming language</param>
        /// <param name="parentUId">Parent UId</param>
        /// <returns>
        /// Returns the imported object.
        /// </returns>
        internal static PartsOpns Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId) {
            if(xmlReader == null) {
                throw new ArgumentNullException("xmlReader");
            }
            PartsOpns obj = new PartsOpns();
            bool isTyprReadNotRequired = false;
            // The loop stops at an empty Parts element. After Skip the reader already sits on the
            // next sibling, so the flag prevents a Read that would skip it.
            while((!(xmlReader.IsEmptyElement && xmlReader.Name == "Parts")) && (isTyprReadNotRequired || xmlReader.Read())) {
                isTyprReadNotRequired = false;
                if(xmlReader.NodeType == XmlNodeType.Element) {
                    if(!obj.IsPartsTypesDefined) {
                        obj.PartsTypesList = new List<PartsTypeOpns>();
                        obj.IsPartsTypesDefined = true;
                    }
                    // Each child is read through its own subtree reader so that it cannot read
                    // past its own end.
                    XmlReader subTreeReader = xmlReader.ReadSubtree();
                    subTreeReader.MoveToContent();
                    obj.PartsTypesList.Add(PartsTypeOpns.Import(subTreeReader, language, parentUId));
                    // Skip moves the outer reader past the whole child, however far the subtree
                    // reader got.
                    xmlReader.Skip();
                    isTyprReadNotRequired = true;
                }
            }
            return obj;
        }

        /// <summary>
        /// Creates the parts.
        /// </summary>
        /// <param name="createDependency">Create dependency object</param>
        /// <param name="partsOpns">Parts Opns object</param>
        /// <param name="eomNetWriter">Net eom writer</param>
        internal static void Create(CreateDependency createDependency, PartsOpns partsOpns, IExchangeNetEOM eomNetWriter) {
            if(createDependency == null) {
                throw new ArgumentNullException("createDependency");
            }
            if(partsOpns == null) {
                throw new ArgumentNullException("partsOpns");
            }
            if(eomNetWriter == null) {
                throw new ArgumentNullException("eomNetWriter");
            }
            if(partsOpns.IsPartsTypesDefined) {
                foreach(PartsTypeOpns item in partsOpns.PartsTypesList) {
                    PartsTypeOpns.Create(createDependency, item, eomNetWriter);
                }
            }
        }

        /// <summary>
        /// Exports the list of parts
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="flags">Export flags</param>
        /// <param name="partsOpns">Parts Opns object</param>
        /// <param name="language">Programming language</param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, PartsOpns partsOpns, ProgrammingLanguage language = default(ProgrammingLanguage)) {
            if(writer == null) {
                throw new ArgumentNullException("writer");
            }
            if(partsOpns == null) {
                throw new ArgumentNullException("partsOpns");
            }
            writer.WriteStartElement("Parts");
            // A list from an empty Parts element is null; then no parts are written.
            if(partsOpns.PartsTypesList != null) {
                foreach(PartsTypeOpns item in partsOpns.PartsTypesList) {
                    PartsTypeOpns.Export(writer, flags, item, language);
                }
            }
            writer.WriteEndElement();
        }

		/// <summary>
		/// Checks parts on Opns Import
		/// </summary>
		/// <param name="partsOpns">Parts Opns object</param>
		internal static void CheckOnOpnsImport(PartsOpns partsOpns) {
			if(partsOpns == null) {
				throw new ArgumentNullException("partsOpns");
			}

			if(partsOpns.IsPartsTypesDefined) {
				foreach(PartsTypeOpns item in partsOpns.PartsTypesList) {
					PartsTypeOpns.CheckOnOpnsImport(item);
				}
			}
		}
    }
}
