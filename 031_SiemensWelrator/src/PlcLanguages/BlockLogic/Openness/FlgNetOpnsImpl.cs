#pragma warning disable SA1309

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Hwcn.Api.ExternalSourceFile;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.Dlc;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Logger;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicApi;
    using Siemens.Welrator.PlcLanguages.BlockLogic.EPCL;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FromEOM;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Merker;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD;
    using Siemens.Welrator.PlcLanguages.BlockLogic.PkgLDStructure;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Symbol;
    using Siemens.Welrator.PlcLanguages.BlockLogic.WLDiagram;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Represents high-level class description used during export/import of a whole network via XML.
    /// </summary>
    internal class FlgNetOpnsImpl : FlgNetOpns
    {
        /// <summary>
        /// Gets or sets the description of labels.
        /// </summary>
        public LabelsOpns Labels { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether label declarations are defined.
        /// </summary>
        public bool IsLabelsDefined { get; set; }

        /// <summary>
        /// Gets or sets the description of used parts (elements) in a network.
        /// </summary>
        public PartsOpns Parts { get; set; }

        /// <summary>
        /// Gets or sets interconnections between parts (elements) in a network.
        /// </summary>
        public WiresOpns Wires { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether source wires are defined.
        /// </summary>
        public bool IsWiresDefined { get; set; }

        /// <summary>
        /// Imports the state of current instance from the given DOM description.
        /// </summary>
        /// <param name="xmlReader">XmlReader created from DOM description, see the function "ExportToXmlDocument("/code&gt;"/></param>
        /// <param name="parentUId">Since this FlgNetOpns is exported by the owning component and maybe needed in the later, the uid is transferred through parentUId</param>
        /// <param name="language">the programming language used in network header</param>
        public void ImportFromOpnsXml(XmlReader xmlReader, string parentUId = "", ProgrammingLanguage language = ProgrammingLanguage.Unspecified)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            bool isReadSkipped = false;

            // Loop stops once the reader sits on a self-closing FlgNet element or input ends.
            // After a Skip the reader already rests on the next node, so isReadSkipped suppresses
            // the extra Read that would otherwise pass over a sibling.
            while ((xmlReader.IsEmptyElement == false || xmlReader.Name != "FlgNet") && (isReadSkipped == true || xmlReader.Read()))
            {
                isReadSkipped = false;

                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        case "Labels":
                            {
                                // ReadSubtree confines the sub-importer to the Labels element.
                                // Skip then moves the outer reader past its end tag.
                                XmlReader labelsXmlReader = xmlReader.ReadSubtree();
                                labelsXmlReader.MoveToContent();
                                this.Labels = LabelsOpns.Import(labelsXmlReader, language, parentUId);
                                // Label declarations count as defined only if the sub-importer
                                // found them, not merely because a Labels element was present.
                                this.IsLabelsDefined = this.Labels.IsLabelDeclarationsDefined;
                                // Skip leaves the reader on the following node, which must be
                                // examined in the next iteration without another Read.
                                xmlReader.Skip();
                                isReadSkipped = true;
                            }

                            break;

                        case "Parts":
                            {
                                XmlReader partsXmlReader = xmlReader.ReadSubtree();
                                partsXmlReader.MoveToContent();
                                // A Parts element is noted only by a non-null Parts. There is no
                                // separate defined flag as for labels and wires.
                                this.Parts = PartsOpns.Import(partsXmlReader, language, parentUId);
                                xmlReader.Skip();
                                isReadSkipped = true;
                            }

                            break;

                        case "Wires":
                            {
                                XmlReader elementsXmlReader = xmlReader.ReadSubtree();
                                elementsXmlReader.MoveToContent();
                                this.Wires = WiresOpns.Import(elementsXmlReader, parentUId);
                                // Any Wires element marks wires as defined, even an empty one, so
                                // they are checked, created and exported later.
                                this.IsWiresDefined = true;
                                xmlReader.Skip();
                                isReadSkipped = true;
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Exports the current OPNS data into the given <see cref="ICompileUnit"/>.
        /// </summary>
        /// <param name="compileUnit">The target compile unit.</param>
        /// <param name="refId">The RefID of source net.</param>
        /// <param name="uid">The ID of description.</param>
        public void ExportToCompileUnit(ICompileUnit compileUnit, int? refId = null, int? uid = null)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            // An instance with no labels, no wires and no part types writes nothing into the
            // compile unit.
            if (!this.IsEmpty())
            {
                // Validation runs before the net is opened for writing, so a failed check leaves
                // the compile unit untouched.
                this.CheckOnOpnsImport();
                IFLDEOMNet fldEomNet = GetNewFLDEOMNet(compileUnit);
                IChangeLogEOM changes = this.CopyDataFromOpnsToFLD(compileUnit, refId, uid, fldEomNet);
                // The change log from the content write is passed on so that write errors can be
                // reported against it.
                this.WriteFLDToCompileUnit(fldEomNet, changes);
            }
        }

        private void CheckOnOpnsImport()
        {
            // These guards mirror those in CopyDataFromOpnsToFLD, so only sections that will be
            // created are checked.
            if (this.IsLabelsDefined == true)
            {
                LabelsOpns.CheckOnOpnsImport(this.Labels);
            }

            if (this.Parts != null)
            {
                PartsOpns.CheckOnOpnsImport(this.Parts);
            }

            if (this.IsWiresDefined == true)
            {
                WiresOpns.CheckOnOpnsImport(this.Wires);
            }
        }

        private IChangeLogEOM CopyDataFromOpnsToFLD(ICompileUnit compileUnit, int? refId, int? uid, IFLDEOMNet fldEomNet)
        {
            IChangeLogEOM changeLog;
            // The write session has to be closed with Done before any of the added data takes
            // effect.
            IExchangeFLDContentEOM writeContent = fldEomNet.WriteEOM(OpnsStaticHelper2.SWImportOptions);
            IExchangeNetEOM netData = writeContent.AddNet();
            netData.AddLang(compileUnit.ProgrammingLanguage);
            // RefId and UId are written only when the caller supplies them. Otherwise the net
            // carries neither.
            if (refId != null)
            {
                netData.AddRefId(refId.Value);
            }

            if (uid != null)
            {
                netData.AddUId(uid.Value);
            }

            CreateDependency dependency = GetNewDependencyObject(compileUnit);

            if (this.IsLabelsDefined == true)
            {
                LabelsOpns.Create(dependency, this.Labels, netData);
            }

            if (this.Parts != null)
            {
                PartsOpns.Create(dependency, this.Parts, netData);
            }

            if (this.IsWiresDefined == true)
            {
                WiresOpns.Create(this.Wires, netData);
            }

            // Done may return null, so the change log may be null as well.
            IDoneResultEOM doneFLD = writeContent.Done();
            changeLog = doneFLD?.ChangeLog;

            // Throws when Done reported errors, so no content is written afterwards.
            FLDNetErrorOpns.ThrowExceptionForFLDNetError(doneFLD, this);

            return changeLog;
        }

        private static CreateDependency GetNewDependencyObject(ICompileUnit compileUnit)
        {
            return new CreateDependency
            {
                CompileUnit = compileUnit,
                IdentManager = CreateDependency.GetIdentManager(compileUnit),
                WorkingContext = CreateDependency.GetWorkingContext(compileUnit),
                FactoryForIdentData = CreateDependency.GetFactoryForIdentData(compileUnit),
                parentUId = string.Empty
            };
        }

        private void WriteFLDToCompileUnit(IFLDEOMNet fldEomNet, IChangeLogEOM changeLog)
        {
            var resultWriting = fldEomNet.TryWriteXmlToCompileUnit();
            if ((resultWriting == null) || (resultWriting.Success == false))
            {
                // Errors are raised with their messages where messages exist. A failure without
                // messages gets a generic nothing-imported error.
                if (resultWriting != null && resultWriting.ErrorMessages != null && resultWriting.ErrorMessages.Any())
                {
                    FLDNetErrorOpns.ThrowExceptionForFLDNetError(resultWriting.ErrorMessages, changeLog);
                }
                else
                {
                    // probably an internal error (e.g. NullReferenceException) not caught neither by layer nor by API
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_NothingIsImported",
                        (MultilingualText)string.Empty,
                        (MultilingualText)string.Empty);
                }
            }
        }

        /// <summary>
        /// Checks <see cref="IFLDEOMNet"/> after Export for inconsistency in Xml structure.
        /// </summary>
        /// <param name="fldEomNet">The <see cref="IFLDEOMNet"/>.</param>
        public void CheckCompileUnit(IFLDEOMNet fldEomNet)
        {
            if (!fldEomNet.TryReadXmlFromCompileUnit())
            {
                // probably an internal error (e.g. NullReferenceException) not caught neither by layer nor by API
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_ExportingNotConsistent");
            }
        }

        /// <summary>
        /// Imports the state of current instance from the given <see cref="ICompileUnit"/>.
        /// </summary>
        /// <param name="compileUnit">The source compile unit.</param>
        public void ImportFromCompileUnit(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            if (!compileUnit.IsEmpty)
            {
                IFLDEOMNet fldEomNet = GetNewFLDEOMNet(compileUnit);
                // Reading the stored XML back first makes sure the export starts from a consistent
                // compile unit.
                this.CheckCompileUnit(fldEomNet);
                if (!fldEomNet.IsEmpty())
                {
                    CreateDependency dependency = GetNewDependencyObject(compileUnit);
                    FLDFromFLD convertToOpns = new FLDFromFLD(dependency, fldEomNet, this);
                    // Filling this instance from the net goes through FLDFromFLD, which receives
                    // this object as its target.
                    if (!fldEomNet.WriteFLD(convertToOpns))
                    {
                        // probably an internal error (e.g. NullReferenceException) not caught neither by layer nor by API
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_ExportingNotConsistent");
                    }

                    // normalize after import, because for uids like d1s1b10 not all references are known
                    // id wouldn't be able to normalize them at import
                    NormalizeUIds normalizer = new NormalizeUIds(this);
                    // Normalization has to follow the full fill, because it needs every UId
                    // reference to be present.
                    if (!normalizer.Normalize())
                    {
                        // probably an internal error (e.g. NullReferenceException) not caught neither by layer nor by API
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_ExportingNotConsistent");
                    }
                }
            }
        }

        /// <summary>
        /// Exports the state of current instance to the given XML writer.
        /// </summary>
        /// <param name="writer">Destination XML writer.</param>
        /// <param name="flags">Export flags, e.g 'IncludingBrokenInterConnections'.</param>
        /// <param name="language">Export language.</param>
        /// <param name="requiresNamespaceInFlgNetNode">Flag whether to include the namespace into the FlgNet</param>
        public void ExportToOpnsXml(XmlWriter writer, CompileUnitExportFlags flags, ProgrammingLanguage language, bool requiresNamespaceInFlgNetNode)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // An empty network writes no FlgNet element at all, not even an empty one.
            if (!this.IsEmpty())
            {
                XmlTextWriter textWriter = writer as XmlTextWriter;
                if (textWriter != null)
                {
                    // Indentation is applied only when the writer is an XmlTextWriter. Other
                    // writers keep their own settings.
                    textWriter.Formatting = Formatting.Indented;
                }

                // for databases only include the namespace when adding the flgNet to the database (everything else already includes the namespace)
                if (requiresNamespaceInFlgNetNode)
                {
                    writer.WriteStartElement("FlgNet", FlgNetOpnsImpl.GetLatestValidSchemaVersion());
                }
                else
                {
                    writer.WriteStartElement("FlgNet");
                }

                if (this.IsLabelsDefined == true)
                {
                    LabelsOpns.Export(writer, flags, this.Labels, language);
                }

                // Parts are exported without a defined check, unlike labels and wires, so the
                // Parts exporter receives null when no Parts were imported.
                PartsOpns.Export(writer, flags, this.Parts, language);

                if (this.IsWiresDefined == true)
                {
                    WiresOpns.Export(writer, flags, this.Wires, language);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Retrieves, whether a network contains the specified gate.
        /// </summary>
        /// <param name="gateName">The gate name.</param>
        /// <param name="stringComparison">Comparison condition.</param>
        /// <returns>The result.</returns>
        public bool ContainsAtLeastOnePartWithGate(string gateName, StringComparison stringComparison = StringComparison.InvariantCultureIgnoreCase)
        {
            bool ret = false;
            // Parts whose type list is undefined count as containing no gate.
            if (this.Parts != null && this.Parts.IsPartsTypesDefined)
            {
                foreach (PartsTypeOpns partType in this.Parts.PartsTypesList)
                {
                    var part = partType.Part;
                    // Comparison defaults to ignoring case under the invariant culture, so "AND"
                    // matches "and".
                    if (partType.IsPartDefined && part.Attributes.IsNameDefined && string.Equals(gateName, part.Attributes.Name, stringComparison))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        private bool IsEmpty()
        {
            if (this.IsLabelsDefined || this.IsWiresDefined || (this.Parts != null && this.Parts.IsPartsTypesDefined))
            {
                return false;
            }

            return true;
        }

        internal static string GetLatestValidSchemaVersion()
        {
            // This namespace is written only when requiresNamespaceInFlgNetNode is set.
            return "http://www.plc-openness.example/automation/Openness/SW/NetworkSource/FlgNet/v5";
        }

        private IFLDEOMNet GetNewFLDEOMNet(ICompileUnit compileUnit)
        {
            IFLDEOMNet ret = null;
            if (compileUnit != null)
            {
                var dlc = GetFLDEOMDlc(compileUnit);
                if (dlc != null)
                {
                    ret = dlc.GetNewFLDEOMNet(compileUnit);
                }
            }

            // Both a missing compile unit and an unloadable service provider end in this
            // exception, never in a null return.
            if (ret == null)
            {
                throw new BlockLogicException("Can't load '" + nameof(IFLDEOMDlc) + "'-Dlc.");
            }

            return ret;
        }

        private static Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.Dlc.IFLDEOMDlc GetFLDEOMDlc(ICompileUnit compileUnit)
        {
            Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.Dlc.IFLDEOMDlc ret = null;
            if (compileUnit != null)
            {
                // The FLD service provider is loaded through the DLC locator of the compile unit's
                // parent.
                ret = compileUnit.Parent.DlcLocater().TryLoadDlc<IFLDEOMDlc>(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc);
            }

            return ret;
        }
    }
}
