/*
 * Exports the supervision definitions of a block, a user data type, a data block or a tag table as
 * indented XML strings, and imports them back from XML. On export, the lazily loaded supervision
 * manager or the object's instance container supplies the supervisions, and a chain of static
 * writer helpers writes each one. On import, the whole string is first validated against an
 * embedded schema chosen by its root namespace. A forward-only reader then walks the string and
 * hands each element's subtree to a matching setter that fills a newly created supervision.
 * Instance supervisions take two calls in order: SetInstanceSupervisionsToImportOnFinalizer parses
 * and stores recreation data, and FinalizeInstanceSupervisionImport later has the importer rebuild
 * them, calling back into this class to raise errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using BlockInterfaceUtilities = Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// OpnsSupervisionHandling
    /// </summary>
    internal sealed class OpnsSupervisionHandling : IOpnsSupervisionHandling, IInstSupervisionRecreationErrorHandler
    {
        /// <summary>
        /// The working context of the object passed to the constructor; every lazily resolved
        /// service below is looked up through it.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// The next three fields stay null until their properties are first read, and then hold the
        /// resolved service for the rest of this handler's life.
        /// </summary>
        private ISupervisionManager m_SupervisionManagerDlc;
        private ISupervisionSyntaxCheckFactory m_SupervisionSyntaxCheckFactory;
        private IOpnsProDiagInstSupervisionImporter m_OpnsProDiagInstSupervisionImporter;

        private IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        /// <summary>
        /// Loads the manager by its type name through LoadDlc on first access and stores it, so
        /// later reads reuse the same instance as long as the load returned non-null.
        /// </summary>
        private ISupervisionManager SupervisionManager
        {
            get
            {
                return m_SupervisionManagerDlc ?? (m_SupervisionManagerDlc = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<ISupervisionManager>(WorkingContext, "Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionManager"));
            }
        }

        private IOpnsProDiagInstSupervisionImporter OpnsProDiagInstSupervisionImporter
        {
            get
            {
                // Resolved from the context's DlcResolver on first access and cached in the same
                // way as the supervision manager.
                return m_OpnsProDiagInstSupervisionImporter ?? (m_OpnsProDiagInstSupervisionImporter = WorkingContext.DlcResolver.Get<IOpnsProDiagInstSupervisionImporter>());
            }
        }

        private ISupervisionSyntaxCheckFactory SupervisionSyntaxCheckFactory
        {
            get
            {
                return m_SupervisionSyntaxCheckFactory ?? (m_SupervisionSyntaxCheckFactory = WorkingContext.DlcResolver.Get<ISupervisionSyntaxCheckFactory>());
            }
        }

        /// <summary>
        /// Unlike the other services, the syntax check is not cached: each access asks the factory
        /// again for a check bound to the current working context.
        /// </summary>
        private ISupervisionSyntaxCheck SupervisionSyntaxCheck
        {
            get { return SupervisionSyntaxCheckFactory.GetSuperVisionSyntaxCheck(WorkingContext); }
        }

        /// <summary>
        /// Rejects a null object and any object whose target lacks supervision support before
        /// capturing its working context, so the lazy service lookups resolve against that object's
        /// context.
        /// </summary>
        public OpnsSupervisionHandling(ICoreObject blockOrTagTable)
        {
            if (blockOrTagTable == null)
            {
                throw new ArgumentNullException("blockOrTagTable");
            }
            if (!IsProDiagAvailableOnTarget(blockOrTagTable))
            {
                throw new BlockLogicException("OpnsSupervisionHandling does not supported this blockOrTagTable!");
            }

            m_WorkingContext = blockOrTagTable.GetWorkingContext();
        }

        /// <summary>
        /// Static so callers can test support before constructing a handler; it throws on a null
        /// block rather than returning false.
        /// </summary>
        public static bool IsProDiagAvailableOnTarget(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            return ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(block);
        }

        /// <summary>
        /// Gets the instance supervisions for the <paramref name="tagTableCoreObject"/>.
        /// </summary>
        /// <param name="tagTableCoreObject">The tag table core.</param>
        /// <returns></returns>
        public string GetInstanceSupervisions(ICoreObject tagTableCoreObject)
        {
            // The tag table's UDT instance container is passed to the shared writer below, which
            // accepts it as an IInstSupervisionContainer.
            IUdtInstSupervisionContainer udtInstSupervisionContainer = tagTableCoreObject.GetUdtInstSupervisionContainer();
            return GetInstanceSupervisions(udtInstSupervisionContainer);
        }

        /// <summary>
        /// Gets the instance supervisions for the <paramref name="dataBlock"/>.
        /// </summary>
        /// <param name="dataBlock">The db core.</param>
        /// <returns></returns>
        public string GetInstanceSupervisions(IDataBlock dataBlock)
        {
            IInstSupervisionContainer instSupervisionContainer = dataBlock.GetInstSupervisionContainer();
            return GetInstanceSupervisions(instSupervisionContainer);
        }

        /// <summary>
        /// Builds the instance export. A container with HasCopyFlag set raises a feedback error
        /// instead of producing XML. Otherwise one InstSupervision element is written per
        /// supervision across all aggregated groups, flattened in group order, inside a single
        /// namespaced root.
        /// </summary>
        private string GetInstanceSupervisions(IInstSupervisionContainer instSupervisionContainer)
        {
            if (instSupervisionContainer.HasCopyFlag)
            {
                throw new UserException("FeedbackOpenness", "Openness_Fbk_SupervisionsNotRecreated");
            }
            else
            {
                // The output has no XML declaration and is indented; it is returned as a string
                // and never written to a file.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.CloseOutput = false;
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;

                StringBuilder exportString = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(exportString, settings))
                {
                    const string XmlNs = "http://www.siemens.com/automation/Openness/SW/InstanceSupervisions";
                    writer.WriteStartElement("InstSupervisions", XmlNs);
                    // SelectMany flattens the groups into one sequence, so a container with no
                    // supervisions still yields the empty root element, unlike the type exports,
                    // which return an empty string.
                    var allInstSupervisions = instSupervisionContainer.AggregatedInstSupervisionGroups.SelectMany(c => c.AssignedInstSupervisions);
                    foreach (IInstSupervision instSupervision in allInstSupervisions)
                    {
                        GetInstSupervisionDetails(instSupervision, writer);
                    }

                    writer.WriteEndElement();
                }

                // The builder is read only after the using block has disposed the writer, so all
                // buffered output has been flushed into it; Trim then drops any leading or
                // trailing whitespace.
                string exportXml = exportString.ToString();
                exportXml = exportXml.Trim();
                return exportXml;
            }
        }

        /// <summary>
        /// Writes one InstSupervision element whose child names match the cases read back by
        /// SetInstSupervisionRecreationInfo. InstancePath comes from the parent group. The operand
        /// and name fall back to empty strings when the base type supervision or its operand is
        /// missing, so those elements are written in every case.
        /// </summary>
        private static void GetInstSupervisionDetails(IInstSupervision instanceSupervision, XmlWriter writer)
        {
            writer.WriteStartElement("InstSupervision");
            writer.WriteElementString("InstancePath", instanceSupervision.ParentInstSupervisionGroup.InstanceAccess.FullyQualifiedName);
            writer.WriteElementString("SupervisedOperand", instanceSupervision.BaseTypeSupervision?.SupervisedOperand?.FullyQualifiedName ?? string.Empty);
            writer.WriteElementString("SupervisionName", instanceSupervision.BaseTypeSupervision?.SupervisionName ?? string.Empty);
            writer.WriteElementString("InstanceLabel", instanceSupervision.UserLabel);
            // StateStructName is optional and written only when non-empty; on import, an absent
            // element leaves the recreation info's StateStructName null.
            if (!string.IsNullOrEmpty(instanceSupervision.StateStruct))
            {
                writer.WriteElementString("StateStructName", instanceSupervision.StateStruct);
            }

            // A number of zero or less counts as unset and is left out; on import, a missing
            // SupervisionId leaves the recreation info at 0, while a present one must lie between
            // 1 and 10000.
            if (instanceSupervision.SupervisionNumber > 0)
            {
                writer.WriteElementString("SupervisionId", instanceSupervision.SupervisionNumber.ToString());
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets the block-type supervisions for a block.
        /// </summary>
        /// <param name="blockCoreObject">The block.</param>
        /// <returns>xml string (PLCSupervisions.xml)</returns>
        public string GetBlockTypeSupervisions(ICoreObject blockCoreObject)
        {
            // An empty string, with no root element at all, is the result when the manager returns
            // null or an empty sequence.
            string exportXml = string.Empty;

            IEnumerable<IBlockTypeSupervision> blockSupervisions = SupervisionManager.GetBlockTypeSupervisionsForBlock(blockCoreObject);
            if (blockSupervisions == null || blockSupervisions.Any() == false)
            {
                return exportXml;
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.CloseOutput = false;
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;

            StringBuilder exportString = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(exportString, settings))
            {
                // Exports use one fixed namespace, and it is among the block namespaces that
                // GetAndValidateSchemaOfImportXml accepts, so an exported string can be imported
                // again.
                const string XmlNs = "http://www.siemens.com/automation/Openness/SW/BlockTypeSupervisions/v4";
                writer.WriteStartElement("BlockTypeSupervisions", XmlNs);
                foreach (IBlockTypeSupervision supervision in blockSupervisions)
                {
                    GetSupervisionDetails(supervision, writer);
                }

                writer.WriteEndElement();
            }

            exportXml = exportString.ToString();
            exportXml = exportXml.Trim();
            return exportXml;
        }

        /// <summary>
        /// Creates one new block-type supervision per BlockTypeSupervision element and fills it
        /// from that element; a null object or an empty string does nothing. Validation runs over
        /// the whole document before anything is created. An error thrown later by a setter can
        /// still follow supervisions already created for earlier elements.
        /// </summary>
        public void SetBlockTypeSupervisions(ICoreObject blockCoreObject, object importObject)
        {
            // ToString lets callers pass any object that carries the XML text.
            string importXml = importObject?.ToString();
            if (string.IsNullOrEmpty(importXml))
            {
                return;
            }

            // validate xml for openness schema
            GetAndValidateSchemaOfImportXml(importXml);

            using (XmlReader xreader = CreateXmlReader(importXml))
            {
                // skipRead records that Skip has already moved the reader to the node after the
                // element. Without it, the loop's Read would pass over that node, and a directly
                // following BlockTypeSupervision sibling would be missed.
                bool skipRead = false;
                while (skipRead || xreader.Read())
                {
                    skipRead = false;
                    if (xreader.IsStartElement() && xreader.Name == "BlockTypeSupervision")
                    {
                        // ReadSubtree confines the setter to this element, so the setter's own
                        // read loop ends at the element's end tag instead of running into the next
                        // supervision; Skip then moves the outer reader past the whole element.
                        XmlReader reader = xreader.ReadSubtree();
                        reader.MoveToContent();

                        // A fresh supervision is created for each element before its content is
                        // read, so the XML never updates an existing supervision.
                        IBlockTypeSupervision blockSupervision = SupervisionManager.CreateEmptyBlockTypeSupervision(blockCoreObject, true);

                        SetTypeSupervision(reader, blockSupervision);
                        skipRead = true;
                        xreader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the UDT supervisions for a UDT.
        /// </summary>
        /// <param name="udtCoreObject">The UDT.</param>
        /// <returns>xml string (PLCSupervisions.xml)</returns>
        public string GetUdtTypeSupervisions(ICoreObject udtCoreObject)
        {
            // Mirrors the block export: an empty string is returned when the manager returns null
            // or no UDT supervisions.
            string exportXml = string.Empty;

            IEnumerable<IUdtTypeSupervision> udtSupervisions = SupervisionManager.GetUdtTypeSupervisionsForUdt(udtCoreObject);
            if (udtSupervisions == null || udtSupervisions.Any() == false)
            {
                return exportXml;
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.CloseOutput = false;
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;

            StringBuilder exportString = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(exportString, settings))
            {
                const string XmlNs = "http://www.siemens.com/automation/Openness/SW/PLCDataTypeSupervisions/v2";
                // Each supervision goes through the same GetSupervisionDetails used for blocks,
                // which names the element by the supervision's runtime type.
                writer.WriteStartElement("PLCDataTypeSupervisions", XmlNs);
                foreach (IUdtTypeSupervision supervision in udtSupervisions)
                {
                    GetSupervisionDetails(supervision, writer);
                }

                writer.WriteEndElement();
            }

            exportXml = exportString.ToString();
            exportXml = exportXml.Trim();
            return exportXml;
        }

        /// <summary>
        /// Same flow as SetBlockTypeSupervisions, but it looks for PLCDataTypeSupervision elements
        /// and creates UDT supervisions.
        /// </summary>
        public void SetUDtTypeSupervisions(ICoreObject udtCoreObject, object importObject)
        {
            string importXml = importObject?.ToString();
            if (string.IsNullOrEmpty(importXml))
            {
                return;
            }

            // validate xml for openness schema
            GetAndValidateSchemaOfImportXml(importXml);

            using (XmlReader xreader = CreateXmlReader(importXml))
            {
                bool skipRead = false;
                while (skipRead || xreader.Read())
                {
                    skipRead = false;
                    if (xreader.IsStartElement() && xreader.Name == "PLCDataTypeSupervision")
                    {
                        XmlReader reader = xreader.ReadSubtree();
                        reader.MoveToContent();

                        // The element's Name attribute becomes the start member path when the
                        // empty UDT supervision is created. Every import starts as
                        // SupervisionType.Standard, and SetTypeSupervision then replaces Type with
                        // the value of the Type attribute.
                        string startMemberFullPath = reader.GetAttribute("Name");
                        IUdtTypeSupervision supervision = SupervisionManager.CreateEmptyUdtTypeSupervision(udtCoreObject, SupervisionType.Standard, startMemberFullPath, true);
                        SetTypeSupervision(reader, supervision);
                        skipRead = true;
                        xreader.Skip();
                    }
                }
            }
        }

        /// <summary>
        /// The first of the two instance-import calls. It parses each InstSupervision element into
        /// a recreation info and hands the whole list to the importer for this object, creating no
        /// supervisions yet; FinalizeInstanceSupervisionImport must follow to rebuild them.
        /// </summary>
        public void SetInstanceSupervisionsToImportOnFinalizer(ICoreObject blockOrTagTableCoreObject, object importObject)
        {
            if (blockOrTagTableCoreObject == null)
            {
                throw new ArgumentNullException("blockOrTagTableCoreObject");
            }

            string importXml = importObject?.ToString();
            if (string.IsNullOrEmpty(importXml))
            {
                return;
            }

            // validate xml for openness schema
            string schemaName = GetAndValidateSchemaOfImportXml(importXml);
            // Block or data type documents pass the general validation but are rejected here. The
            // check compares the resource name returned by the validator, not the namespace
            // itself.
            if (schemaName != "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.InstSupervisions.xsd")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NamespaceError", "Not the expected schema.");
            }

            // Infos are collected in document order; a root element without any InstSupervision
            // children stores an empty list.
            List<IInstSupervisionRecreationInfo> instSupervisionRecreationInfoList = new List<IInstSupervisionRecreationInfo>();
            using (XmlReader xreader = CreateXmlReader(importXml))
            {
                bool skipRead = false;
                while (skipRead || xreader.Read())
                {
                    skipRead = false;
                    if (xreader.IsStartElement() && xreader.Name == "InstSupervision")
                    {
                        XmlReader reader = xreader.ReadSubtree();
                        reader.MoveToContent();

                        IInstSupervisionRecreationInfo instSupervisionRecreationInfo = SetInstSupervisionRecreationInfo(reader);
                        instSupervisionRecreationInfoList.Add(instSupervisionRecreationInfo);

                        skipRead = true;
                        xreader.Skip();
                    }
                }
            }

            OpnsInstSupervisionContainerRecreationInfo instSupervisionContainerRecreationInfo =
                new OpnsInstSupervisionContainerRecreationInfo { InstSupervisionRecreationInfos = instSupervisionRecreationInfoList };

            // Storage is keyed by the block or tag table object, which is why
            // FinalizeInstanceSupervisionImport needs to receive the same object.
            OpnsProDiagInstSupervisionImporter.StoreRecreationInfoForBlockOrTagTable(blockOrTagTableCoreObject, instSupervisionContainerRecreationInfo);
        }

        /// <summary>
        /// Reads the children of one InstSupervision subtree into a new info object. It validates
        /// the label, the state struct name and the number as it goes, and throws a feedback error
        /// at the first invalid value. Elements not named in the switch are read past. A missing
        /// element leaves its property at its default: null for the strings, 0 for the number.
        /// </summary>
        private IInstSupervisionRecreationInfo SetInstSupervisionRecreationInfo(XmlReader xmlReader)
        {
            var instSupervisionRecreationInfo = new OpnsInstSupervisionRecreationInfo();

            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                // Matches on Name without checking the node type. Each case reads the text with
                // ReadString, which stops at the markup ending the text, normally the end tag.
                // Skip then steps past that point, and skipRead keeps the loop's Read from
                // swallowing the next sibling.
                switch (xmlReader.Name)
                {
                    case "InstancePath":
                        instSupervisionRecreationInfo.InstanceAccess = xmlReader.ReadString();
                        skipRead = true;
                        xmlReader.Skip();
                        break;

                    case "SupervisedOperand":
                        instSupervisionRecreationInfo.SupervisedOperand = xmlReader.ReadString();
                        skipRead = true;
                        xmlReader.Skip();

                        break;
                    case "SupervisionName":
                        instSupervisionRecreationInfo.SupervisionName = xmlReader.ReadString();
                        skipRead = true;
                        xmlReader.Skip();

                        break;

                    case "InstanceLabel":
                        string userLabel = xmlReader.ReadString();
                        if (!string.IsNullOrEmpty(userLabel))
                        {
                            // The label is checked by the syntax check service; only
                            // ErrorState.Error aborts, so any other state lets the label through
                            // unchanged.
                            var errorInfo = SupervisionSyntaxCheck.CheckUserLabelCharacterConstraints(userLabel);
                            if (errorInfo.ErrorState == ErrorState.Error)
                            {
                                MultilingualText[] replace = { "InstanceLabel", userLabel, errorInfo.ErrorDescription };
                                throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value_Detailed_Exception", replace);
                            }
                        }

                        // Assigned even when empty, so an empty InstanceLabel element yields an
                        // empty label rather than null.
                        instSupervisionRecreationInfo.UserLabel = userLabel;
                        skipRead = true;
                        xmlReader.Skip();

                        break;

                    case "StateStructName":
                        string stateStructName = xmlReader.ReadString();
                        string stateStructNameLocal = stateStructName;

                        if (!string.IsNullOrEmpty(stateStructName))
                        {
                            // There are three ways to fail: invalid characters, ValidateName
                            // rejecting the name, or ValidateName accepting it only after changing
                            // the copy passed by ref. The last comparison turns any such
                            // adjustment into an error instead of importing a different name.
                            if (stateStructName.HasInvalidCharacters() || !BlockInterfaceUtilities.ValidateName(ref stateStructNameLocal) || stateStructName != stateStructNameLocal)
                            {
                                throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", "StateStructName", stateStructName);
                            }
                        }

                        instSupervisionRecreationInfo.StateStructName = stateStructName;
                        skipRead = true;
                        xmlReader.Skip();

                        break;

                    case "SupervisionId":
                        string supNumberString = xmlReader.ReadString();

                        // The accepted range is 1 to 10000 inclusive. For example, "10000" passes,
                        // while "0", "10001", text, or a value too large for int all throw, the
                        // last because TryParse fails.
                        if (!int.TryParse(supNumberString, out var supNumber) || supNumber > 10000 || supNumber < 1)
                        {
                            throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value", "SupervisionId", supNumberString);
                        }

                        instSupervisionRecreationInfo.SupervisionNumber = supNumber;

                        skipRead = true;
                        xmlReader.Skip();
                        break;
                }
            }

            return instSupervisionRecreationInfo;
        }

        /// <summary>
        /// The second instance-import call. The importer rebuilds supervisions from what
        /// SetInstanceSupervisionsToImportOnFinalizer stored for the same object, and receives this
        /// handler so that the error callbacks below turn recreation problems into feedback errors.
        /// </summary>
        public void FinalizeInstanceSupervisionImport(ICoreObject blockOrTagTableCoreObject)
        {
            if (blockOrTagTableCoreObject == null)
            {
                throw new ArgumentNullException("blockOrTagTableCoreObject");
            }

            OpnsProDiagInstSupervisionImporter.RecreateInstSupervisionsWithStoredInfo(blockOrTagTableCoreObject, this);
        }

        /// <summary>
        /// Gets and validates schema of import xml.
        /// </summary>
        /// <param name="importXml">The import XML.</param>
        /// <returns>resource name of the schema file</returns>
        private static string GetAndValidateSchemaOfImportXml(string importXml)
        {
            // Malformed XML becomes a feedback error without detail. The root element's namespace
            // selects one embedded schema resource name. Each block, instance and data type
            // version in the switch is accepted; an empty or unlisted namespace is rejected before
            // any schema is loaded.
            string resultSchemaPath = string.Empty;
            // The document is kept after loading because validation runs on this in-memory tree,
            // not on the raw string.
            SecureXmlDocument doc = new SecureXmlDocument();
            try
            {
                doc.LoadXml(importXml);
            }
            catch (XmlException)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidXML", (MultilingualText[])null);
            }

            string namespaceUri = doc.DocumentElement.NamespaceURI;
            bool supported = false;
            switch (namespaceUri)
            {
                case "http://www.siemens.com/automation/Openness/SW/BlockTypeSupervisions/v1":
                    resultSchemaPath = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.TypeSupervisions.xsd";
                    supported = true;
                    break;
                case "http://www.siemens.com/automation/Openness/SW/BlockTypeSupervisions/v2":
                    resultSchemaPath = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.TypeSupervisions_v2.xsd";
                    supported = true;
                    break;
                case "http://www.siemens.com/automation/Openness/SW/BlockTypeSupervisions/v3":
                    resultSchemaPath = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.TypeSupervisions_v3.xsd";
                    supported = true;
                    break;
                case "http://www.siemens.com/automation/Openness/SW/BlockTypeSupervisions/v4":
                    resultSchemaPath = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.TypeSupervisions_v4.xsd";
                    supported = true;
                    break;
                case "http://www.siemens.com/automation/Openness/SW/InstanceSupervisions":
                    resultSchemaPath = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.InstSupervisions.xsd";
                    supported = true;
                    break;
                case "http://www.siemens.com/automation/Openness/SW/PLCDataTypeSupervisions/v1":
                    resultSchemaPath = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.PLCDataTypeSupervisions.xsd";
                    supported = true;
                    break;
                case "http://www.siemens.com/automation/Openness/SW/PLCDataTypeSupervisions/v2":
                    resultSchemaPath = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.SW.PlcBlocks.PLCDataTypeSupervisions_v2.xsd";
                    supported = true;
                    break;
            }

            if (string.IsNullOrEmpty(namespaceUri) || supported == false)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NamespaceError", namespaceUri);
            }

            const string BlockLogicResourcesPrefix = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource";
            // The resolver is set on the schema set so that references from the chosen schema to
            // further schema files are resolved under the given resource prefix.
            OpnsSchemaResolver resolver = new OpnsSchemaResolver(BlockLogicResourcesPrefix);
            doc.Schemas.XmlResolver = resolver;

            // If the resolver found no assembly, or the named resource stream is missing, no
            // schema is added, and validation runs against whatever the set already holds.
            if (resolver.BlockLogicAssembly != null)
            {
                using (Stream stream = resolver.BlockLogicAssembly.GetManifestResourceStream(resultSchemaPath))
                {
                    if (stream != null)
                    {
                        doc.Schemas.Add(namespaceUri, SecureXmlReader.Create(stream));
                    }
                }
            }

            doc.Schemas.Compile();
            // The handler throws on the first event it receives without checking its severity, so
            // a warning aborts the import just as an error does; the message and the inner
            // exception are carried into the feedback.
            doc.Validate(delegate(object s, System.Xml.Schema.ValidationEventArgs e)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_SchemaValidationError", new MultilingualText[] { e.Message }, e.Exception);
            }, doc.DocumentElement);

            // Callers can use this name to tell which kind of document was validated;
            // SetInstanceSupervisionsToImportOnFinalizer compares it, while the type imports
            // ignore it.
            return resultSchemaPath;
        }

        /// <summary>
        /// Gets the supervision details.
        /// </summary>
        /// <param name="svn">The SVN.</param>
        /// <param name="writer">The writer.</param>
        private static void GetSupervisionDetails(ITypeSupervision svn, XmlWriter writer)
        {
            // The element name depends on the runtime type: UDT supervisions become
            // PLCDataTypeSupervision and all others BlockTypeSupervision, the two names the import
            // loops look for.
            if (svn is IUdtTypeSupervision)
            {
                writer.WriteStartElement("PLCDataTypeSupervision");
            }
            else
            {
                writer.WriteStartElement("BlockTypeSupervision");
            }

            // Number and Type are the two attributes SetTypeSupervision reads before walking the
            // children; Type is the enum member name, which Enum.TryParse maps back on import.
            writer.WriteAttributeString("Number", svn.SupervisionNumber.ToString().ToLowerInvariant());
            writer.WriteAttributeString("Type", svn.Type.ToString());

            // supervised operand
            GetSupervisionOperands(svn, writer);

            // The child elements are written in this fixed order, while the import side dispatches
            // them by name as they arrive.
            GetSupervisionConditions(svn, writer);

            GetSupervisionCategoryNumbers(svn, writer);

            GetSupervisionSpecificField(svn, writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// SupervisedOperand is written for every supervision, with an empty Name when there is no
        /// operand; on import, SetSupervisedOperand then receives that empty string.
        /// </summary>
        private static void GetSupervisionOperands(ITypeSupervision svn, XmlWriter writer)
        {
            writer.WriteStartElement("SupervisedOperand");
            writer.WriteAttributeString("Name", svn.SupervisedOperand?.DisplayString ?? string.Empty);
            writer.WriteEndElement();

            // SupervisionName is written only when the feature toggle is on and the name is
            // non-empty; the import checks the same toggle and skips the element when it is off.
            if (FeatureToggles.FeatureProDiag.IsNameOfSupervisionEnabled())
            {
                if (!string.IsNullOrEmpty(svn.SupervisionName))
                {
                    writer.WriteElementString("SupervisionName", svn.SupervisionName);
                }
            }

            // bool.ToString gives "True" or "False", and lowercasing yields "true" or "false",
            // which bool.TryParse reads back on import.
            writer.WriteElementString("SupervisedStatus", svn.SupervisedStatus.ToString().ToLowerInvariant());

            // Delay operand
            if (svn.Delay != null)
            {
                // DelayOperand is left out when there is no delay, so on import SetDelay is not
                // called and the new supervision keeps its own delay value.
                writer.WriteStartElement("DelayOperand");
                writer.WriteAttributeString("Name", svn.Delay.DisplayString);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Conditions is omitted when the list is null or empty. Each condition's Number attribute
        /// is its 1-based position found by IndexOf. For example, the third condition gets "3", and
        /// SetCondition subtracts one to reach the same slot.
        /// </summary>
        private static void GetSupervisionConditions(ITypeSupervision svn, XmlWriter writer)
        {
            // Condition operands
            if (svn.TriggerConditions != null && svn.TriggerConditions.Count > 0)
            {
                writer.WriteStartElement("Conditions");
                var condSupervisionBOs = svn.TriggerConditions;
                foreach (ITriggerCondition cSButton in condSupervisionBOs)
                {
                    writer.WriteStartElement("Condition");
                    writer.WriteStartElement("ConditionOperand");
                    writer.WriteAttributeString("Number", (svn.TriggerConditions.IndexOf(cSButton) + 1).ToString());
                    // A missing operand writes an empty Name, which SetCondition skips on import,
                    // leaving that slot's operand unset.
                    if (cSButton.ConditionOperand != null)
                    {
                        writer.WriteAttributeString("Name", cSButton.ConditionOperand.DisplayString); // write name
                    }
                    else
                    {
                        writer.WriteAttributeString("Name", string.Empty);
                    }

                    writer.WriteEndElement();
                    // Lowercased for the same reason as SupervisedStatus, so the status reads back
                    // through bool.TryParse.
                    writer.WriteElementString("TriggeringStatus", cSButton.TriggeringStatus.ToString().ToLowerInvariant());
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// CategoryNumber is always written. A sub category of -1 or less counts as absent and its
        /// element is dropped: with SubCategory1Number 2 and SubCategory2Number -1, only the first
        /// is written.
        /// </summary>
        private static void GetSupervisionCategoryNumbers(ITypeSupervision svn, XmlWriter writer)
        {
            writer.WriteElementString("CategoryNumber", svn.CategoryNumber.ToString().ToLowerInvariant());

            if (svn.SubCategory1Number > -1)
            {
                writer.WriteElementString("SubCategory1Number", svn.SubCategory1Number.ToString().ToLowerInvariant());
            }

            if (svn.SubCategory2Number > -1)
            {
                writer.WriteElementString("SubCategory2Number", svn.SubCategory2Number.ToString().ToLowerInvariant());
            }
        }

        /// <summary>
        /// SpecificField is opened only when at least one associated value has an operand or
        /// readable specific text exists. A supervision whose associated values all lack operands,
        /// and which has no text, writes nothing here.
        /// </summary>
        private static void GetSupervisionSpecificField(ITypeSupervision svn, XmlWriter writer)
        {
            if ((svn.AssociatedValues != null && svn.AssociatedValues.Count > 0) || svn.SpecificText != null)
            {
                // Values without an operand are dropped, but the Number written below is the
                // position in the unfiltered list. For values A, one without an operand, and C,
                // the numbers are 1 and 3, which keeps SetAssociatedValue pointing at the original
                // slots.
                List<IAssociatedValue> avs = svn.AssociatedValues?.Where(assocVal => assocVal.Operand != null).ToList();
                // SpecificFieldText below is written only when SpecificText is not null and its
                // cultures are available; the same check also decides whether SpecificField is
                // opened.
                bool textAvailable = svn.SpecificText != null && svn.SpecificText.CoreText.GetAllCultures() != null;
                if ((avs != null && avs.Count > 0) || textAvailable)
                {
                    writer.WriteStartElement("SpecificField");

                    if (avs != null && avs.Count > 0)
                    {
                        writer.WriteStartElement("AssociatedValues");
                        foreach (IAssociatedValue av in avs)
                        {
                            writer.WriteStartElement("AssociatedValue");
                            writer.WriteStartElement("AssociatedValueOperand");
                            if (av.Operand != null)
                            {
                                writer.WriteAttributeString("Number", (svn.AssociatedValues.IndexOf(av) + 1).ToString());
                                writer.WriteAttributeString("Name", av.Operand.DisplayString);
                            }

                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                    }

                    if (textAvailable)
                    {
                        writer.WriteStartElement("SpecificFieldText");
                        // One MultiLanguageText is written per culture; Lang holds the culture
                        // name, which SetSpecificFieldText passes to the CultureInfo constructor
                        // on import.
                        foreach (CultureInfo cult in svn.SpecificText.CoreText.GetAllCultures())
                        {
                            writer.WriteStartElement("MultiLanguageText");
                            writer.WriteAttributeString("Lang", cult.ToString());
                            writer.WriteValue(svn.SpecificText.CoreText[cult]);
                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Applies the Number and Type attributes of the supervision element, then feeds each
        /// following node to SetSupervisionDetails until the subtree ends. A missing or non-numeric
        /// Number leaves the supervision's number unchanged, while an unparsable Type aborts with a
        /// feedback error before any child is applied.
        /// </summary>
        private void SetTypeSupervision(XmlReader xmlReader, ITypeSupervision typeSupervision)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (typeSupervision == null)
            {
                throw new ArgumentNullException("typeSupervision");
            }

            if (int.TryParse(xmlReader.GetAttribute("Number"), out int number))
            {
                typeSupervision.SupervisionNumber = number;
            }

            string attrValue = xmlReader.GetAttribute("Type");
            if (Enum.TryParse(attrValue, out SupervisionType type))
            {
                typeSupervision.Type = type;
            }
            else
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_SupervisionTypeError", attrValue);
            }

            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                // The return value says whether the reader was already moved past the element,
                // which tells the loop not to Read again.
                skipRead = SetSupervisionDetails(xmlReader, typeSupervision);
            }
        }

        /// <summary>
        /// Dispatches one node by name to the matching property of the supervision. Each handled
        /// case moves the reader beyond the element and returns true; unhandled nodes return false
        /// so that the caller's Read advances.
        /// </summary>
        private bool SetSupervisionDetails(XmlReader xmlReader, ITypeSupervision svn)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (svn == null)
            {
                throw new ArgumentNullException("svn");
            }

            bool skipRead = false;
            switch (xmlReader.Name)
            {
                case "SupervisedOperand":
                    // The Name attribute goes to SetSupervisedOperand as read, so the empty name
                    // written for a missing operand is passed on unchanged.
                    svn.SetSupervisedOperand(xmlReader.GetAttribute("Name"));
                    skipRead = true;
                    xmlReader.Skip();
                    break;
                case "SupervisionName":
                    if (FeatureToggles.FeatureProDiag.IsNameOfSupervisionEnabled())
                    {
                        // Only non-empty names are checked and assigned; an empty element leaves
                        // the current name in place, and the element is skipped either way.
                        string supervisionNameString = xmlReader.ReadString();
                        if (!string.IsNullOrEmpty(supervisionNameString))
                        {
                            var errorInfo = SupervisionSyntaxCheck.CheckSupervisionNameCharacterConstraints(supervisionNameString);
                            if (errorInfo.ErrorState == ErrorState.Error)
                            {
                                MultilingualText[] replace = { "SupervisionName", supervisionNameString, errorInfo.ErrorDescription };
                                throw new UserException("FeedbackOpenness", "Openness_Fbk_Invalid_Property_Value_Detailed_Exception", replace);
                            }

                            svn.SupervisionName = supervisionNameString;
                        }
                    }

                    skipRead = true;
                    xmlReader.Skip();
                    break;
                case "SupervisedStatus":
                    string attrValue = xmlReader.ReadString();
                    // Text that does not parse as a boolean is ignored, and the supervised status
                    // keeps its previous value.
                    if (bool.TryParse(attrValue, out bool stat))
                    {
                        svn.SupervisedStatus = stat;
                    }

                    skipRead = true;
                    xmlReader.Skip();
                    break;
                case "DelayOperand":
                    svn.SetDelay(xmlReader.GetAttribute("Name"));
                    skipRead = true;
                    xmlReader.Skip();
                    break;
                case "Conditions":
                    // Conditions and SpecificField are passed to their own readers through
                    // ReadSubtree, so each nested loop stops at its element's end tag.
                    XmlReader reader = xmlReader.ReadSubtree();
                    reader.MoveToContent();

                    SetConditions(reader, svn);

                    skipRead = true;
                    xmlReader.Skip();
                    break;
                case "CategoryNumber":
                    string categoryNumAttrValue = xmlReader.ReadString();
                    // Category values that fail to parse are ignored and keep their previous
                    // value; unlike the instance SupervisionId, no range check is applied here.
                    if (int.TryParse(categoryNumAttrValue, out int categoryNumber))
                    {
                        svn.CategoryNumber = categoryNumber;
                    }

                    skipRead = true;
                    xmlReader.Skip();
                    break;
                case "SubCategory1Number":
                    string subCategoryNum1AttrValue = xmlReader.ReadString();
                    if (int.TryParse(subCategoryNum1AttrValue, out int subCategory1Number))
                    {
                        svn.SubCategory1Number = subCategory1Number;
                    }

                    skipRead = true;
                    xmlReader.Skip();
                    break;
                case "SubCategory2Number":
                    string subCategoryNum2AttrValue = xmlReader.ReadString();
                    if (int.TryParse(subCategoryNum2AttrValue, out int subCategory2Number))
                    {
                        svn.SubCategory2Number = subCategory2Number;
                    }

                    skipRead = true;
                    xmlReader.Skip();
                    break;
                case "SpecificField":
                    XmlReader reader2 = xmlReader.ReadSubtree();
                    reader2.MoveToContent();

                    SetSpecificField(reader2, svn);

                    skipRead = true;
                    xmlReader.Skip();

                    break;
            }

            return skipRead;
        }

        /// <summary>
        /// Visits each Condition element inside Conditions and lets SetCondition fill the existing
        /// trigger condition it names. No condition is added here, so the list must already hold a
        /// slot for each number in the XML.
        /// </summary>
        private void SetConditions(XmlReader xmlReader, ITypeSupervision typeSupervision)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (typeSupervision == null)
            {
                throw new ArgumentNullException("typeSupervision");
            }

            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                if (xmlReader.IsStartElement() && xmlReader.Name == "Condition")
                {
                    XmlReader reader = xmlReader.ReadSubtree();
                    reader.MoveToContent();

                    SetCondition(reader, typeSupervision);

                    skipRead = true;
                    xmlReader.Skip();
                }
            }
        }

        /// <summary>
        /// number holds the 0-based slot from the last ConditionOperand read, and TriggeringStatus
        /// then writes to that slot. ConditionOperand therefore has to come first within a
        /// Condition; a TriggeringStatus with no operand before it goes to slot 0. A non-numeric
        /// Number or non-boolean status text raises a feedback error.
        /// </summary>
        private void SetCondition(XmlReader xmlReader, ITypeSupervision typeSupervision)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (typeSupervision == null)
            {
                throw new ArgumentNullException("typeSupervision");
            }

            bool skipRead = false;
            int number = 0;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                if (xmlReader.IsStartElement())
                {
                    switch (xmlReader.Name)
                    {
                        case "ConditionOperand":
                            if (int.TryParse(xmlReader.GetAttribute("Number"), out number))
                            {
                                // A Number of "1" in the XML maps to index 0, matching the 1-based
                                // numbers written by GetSupervisionConditions.
                                number -= 1;
                                string operandWithDeclaration = xmlReader.GetAttribute("Name");
                                if (!string.IsNullOrEmpty(operandWithDeclaration))
                                {
                                    typeSupervision.TriggerConditions[number].SetConditionOperand(operandWithDeclaration);
                                }

                                skipRead = true;
                                xmlReader.Skip();
                            }
                            else
                            {
                                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "ConditionOperand's number");
                            }

                            break;
                        case "TriggeringStatus":
                            string attrValue = xmlReader.ReadString();
                            if (bool.TryParse(attrValue, out bool stat))
                            {
                                typeSupervision.TriggerConditions[number].TriggeringStatus = stat;
                                skipRead = true;
                                xmlReader.Skip();
                            }
                            else
                            {
                                throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "Triggering status");
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Routes the AssociatedValues and SpecificFieldText subtrees to their own readers; any
        /// other child is read past.
        /// </summary>
        private void SetSpecificField(XmlReader xmlReader, ITypeSupervision typeSupervision)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (typeSupervision == null)
            {
                throw new ArgumentNullException("typeSupervision");
            }

            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                if (xmlReader.IsStartElement())
                {
                    switch (xmlReader.Name)
                    {
                        case "AssociatedValues":
                            XmlReader reader = xmlReader.ReadSubtree();
                            reader.MoveToContent();

                            SetAssociatedValues(reader, typeSupervision);

                            skipRead = true;
                            xmlReader.Skip();
                            break;
                        case "SpecificFieldText":
                            XmlReader reader2 = xmlReader.ReadSubtree();
                            reader2.MoveToContent();

                            SetSpecificFieldText(reader2, typeSupervision);

                            skipRead = true;
                            xmlReader.Skip();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Visits each AssociatedValue element and hands its subtree to SetAssociatedValue, which
        /// fills an existing slot rather than adding one.
        /// </summary>
        private void SetAssociatedValues(XmlReader xmlReader, ITypeSupervision typeSupervision)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (typeSupervision == null)
            {
                throw new ArgumentNullException("typeSupervision");
            }

            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                if (xmlReader.IsStartElement() && xmlReader.Name == "AssociatedValue")
                {
                    XmlReader reader = xmlReader.ReadSubtree();
                    reader.MoveToContent();

                    SetAssociatedValue(reader, typeSupervision);

                    skipRead = true;
                    xmlReader.Skip();
                }
            }
        }

        /// <summary>
        /// Sets the operand of the existing associated value at Number minus one, so "3" fills
        /// index 2. The Name is passed on as read, even when the attribute is absent. A non-numeric
        /// Number raises a feedback error.
        /// </summary>
        private void SetAssociatedValue(XmlReader xmlReader, ITypeSupervision typeSupervision)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (typeSupervision == null)
            {
                throw new ArgumentNullException("typeSupervision");
            }

            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                if (xmlReader.IsStartElement() && xmlReader.Name == "AssociatedValueOperand")
                {
                    if (int.TryParse(xmlReader.GetAttribute("Number"), out int number))
                    {
                        number -= 1;
                        string operandWithDeclaration = xmlReader.GetAttribute("Name");
                        typeSupervision.AssociatedValues[number].SetOperand(operandWithDeclaration);
                    }
                    else
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "AssociatedValueOperand's number");
                    }

                    skipRead = true;
                    xmlReader.Skip();
                }
            }
        }

        /// <summary>
        /// Adds one text per MultiLanguageText, keyed by the culture built from Lang; a missing
        /// Lang makes the CultureInfo constructor throw.
        /// </summary>
        private void SetSpecificFieldText(XmlReader xmlReader, ITypeSupervision typeSupervision)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (typeSupervision == null)
            {
                throw new ArgumentNullException("typeSupervision");
            }

            bool skipRead = false;
            while (skipRead || xmlReader.Read())
            {
                skipRead = false;
                if (xmlReader.IsStartElement() && xmlReader.Name == "MultiLanguageText")
                {
                    CultureInfo culture = new CultureInfo(xmlReader.GetAttribute("Lang"));
                    // ReadElementString consumes the whole element and leaves the reader on the
                    // next node, which is why skipRead is set here without a Skip.
                    string text = xmlReader.ReadElementString();
                    typeSupervision.SetSpecificText(text, culture);
                    skipRead = true;
                }
            }
        }

        /// <summary>
        /// Creates the XML reader.
        /// </summary>
        /// <param name="importString">The import string.</param>
        /// <returns>XMLReader reader</returns>
        private XmlReader CreateXmlReader(string importString)
        {
            // Starts from SecureXmlReaderSettings and then changes only whitespace handling,
            // conformance level and input closing.
            XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();

            // get rid of whitespace
            settings.IgnoreWhitespace = true;

            // trees of XML elements to fully formed XML documents
            settings.ConformanceLevel = ConformanceLevel.Fragment;

            // don't close stream on done, may import more than one string
            settings.CloseInput = false;

            // The string is encoded as UTF-8 bytes in a memory stream, from which the reader
            // decodes the same text back.
            byte[] bytes = Encoding.UTF8.GetBytes(importString);
            MemoryStream stream = new MemoryStream(bytes);

            return XmlReader.Create(stream, settings);
        }

        /// <summary>
        /// Determines whether the specified block has block-type supervisions.
        /// </summary>
        /// <param name="blockCoreObject">The block.</param>
        /// <returns>
        /// <c>true</c> if the specified block has block-type supervisions; otherwise, <c>false</c>.
        /// </returns>
        public bool HasBlockTypeSupervisions(ICoreObject blockCoreObject)
        {
            // Runs the same query as GetBlockTypeSupervisions, so it is true exactly when that
            // export would return a non-empty string.
            bool hasSvns = false;
            IEnumerable<IBlockTypeSupervision> blockSupervisions = SupervisionManager.GetBlockTypeSupervisionsForBlock(blockCoreObject);
            if (blockSupervisions != null && blockSupervisions.Any())
            {
                hasSvns = true;
            }

            return hasSvns;
        }

        /// <summary>
        /// Determines whether the specified UDT has udt-type supervision.
        /// </summary>
        /// <param name="udtCoreObject">The udt.</param>
        /// <returns>
        /// <c>true</c> if the specified UDT has udt-type supervision; otherwise, <c>false</c>.
        /// </returns>
        public bool HasUdtTypeSupervision(ICoreObject udtCoreObject)
        {
            // Runs the same query as GetUdtTypeSupervisions, so it is true exactly when that
            // export would return a non-empty string.
            bool hasSvns = false;
            IEnumerable<IUdtTypeSupervision> udtSupervisions = SupervisionManager.GetUdtTypeSupervisionsForUdt(udtCoreObject);
            if (udtSupervisions != null && udtSupervisions.Any())
            {
                hasSvns = true;
            }

            return hasSvns;
        }

        /// <summary>
        /// Determines whether the specified DataBlock has instance supervision.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <returns>
        /// <c>true</c> if the specified DataBlock has instance supervision; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">dataBlock</exception>
        public bool HasInstanceSupervisions(IDataBlock dataBlock)
        {
            if (dataBlock == null)
            {
                throw new ArgumentNullException("dataBlock");
            }

            // Asks the manager's container provider; a data block without a container yields
            // false. It counts groups, not supervisions, so a container with one empty group still
            // yields true.
            IInstSupervisionContainer container = ((IProDiagServiceProvider)SupervisionManager).SupervisionContainerProvider.GetInstSupervisionContainer(dataBlock);

            if (container != null
                && container.AggregatedInstSupervisionGroups.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified tagtable has instance supervision.
        /// </summary>
        /// <param name="tagTable">The tag table.</param>
        /// <returns>
        /// <c>true</c> if the specified tagtable has instance supervision; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">tagTable</exception>
        public bool HasInstanceSupervisions(ICoreObject tagTable)
        {
            if (tagTable == null)
            {
                throw new ArgumentNullException("tagTable");
            }

            // Same check for a tag table's UDT instance container; here too, any group counts,
            // even one with no supervisions.
            IUdtInstSupervisionContainer container = ((IProDiagServiceProvider)SupervisionManager).SupervisionContainerProvider.GetUdtInstSupervisionContainer(tagTable);

            if (container != null
                && container.AggregatedInstSupervisionGroups.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called back by the importer during FinalizeInstanceSupervisionImport; it throws a
        /// feedback error naming the type, the operand and the supervision name instead of
        /// returning.
        /// </summary>
        void IInstSupervisionRecreationErrorHandler.MissingUniqueTypeSupervision(string typeName, string supervisedOperand, string supervisionName)
        {
            throw new UserException("FeedbackOpenness", "Openness_Fbk_MissingUniqueTypeSupervision", typeName, supervisedOperand, supervisionName);
        }

        /// <summary>
        /// Also called back during recreation; it throws a feedback error naming the instance path,
        /// the operand and the supervision name.
        /// </summary>
        void IInstSupervisionRecreationErrorHandler.NonUniqueRecreationInfo(string instancePath, string supervisedOperand, string supervisionName)
        {
            throw new UserException("FeedbackOpenness", "Openness_Fbk_NonUniqueRecreationInfo", instancePath, supervisedOperand, supervisionName);
        }

        #region private classes
        /// <summary>
        /// Plain settable data filled by SetInstSupervisionRecreationInfo; properties whose
        /// elements were missing keep their defaults.
        /// </summary>
        private class OpnsInstSupervisionRecreationInfo : IInstSupervisionRecreationInfo
        {
            public string InstanceAccess { get; set; }
            public string SupervisedOperand { get; set; }
            public string SupervisionName { get; set; }
            public int SupervisionNumber { get; set; }
            public string StateStructName { get; set; }
            public string UserLabel { get; set; }
        }

        /// <summary>
        /// Wraps the parsed list so the importer can store it for a block or tag table until the
        /// finalize call.
        /// </summary>
        private class OpnsInstSupervisionContainerRecreationInfo : IInstSupervisionContainerRecreationInfo
        {
            public IEnumerable<IInstSupervisionRecreationInfo> InstSupervisionRecreationInfos { get; set; }
        }

        /// <summary>
        /// A minimal holder that exposes one ICoreText through a get and set property.
        /// </summary>
        private sealed class TextContainer : ITextContainer
        {
            private ICoreText m_CoreText;

            public ICoreText CoreText
            {
                get { return m_CoreText; }

                set { m_CoreText = value; }
            }
        }
        #endregion
    }
}
