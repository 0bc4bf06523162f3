/*
 * Builds ident XML for export and reads it back on import. Every export path ends in
 * WriteXmlForIdent, which writes one Ident element with its attributes, a Version, CrossRefInfo
 * and an Access body. Import cuts the input into single Ident strings with ReadIdentElements and
 * passes each one to GetIdentRefIdUidForXml inside one manager transaction. The creation overrides
 * CreateAccessFromXml and CreateEmbeddedIdentFromXml both go through CreateIdentFromXml, which
 * picks a creation path from the exported item kind. The three regeneration helpers are created on
 * first use and then reused for the rest of the object's life.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport;
using Siemens.Welrator.PlcLanguages.PLInterface;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using PlcXmlConvert = Siemens.Welrator.PlcLanguages.XmlUtilities.XmlConvert;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Ident XML export and import of a persistent ident manager. Export writes each ident as an
    /// Ident element (attributes, CrossRefInfo, Access) inside an IdentContainer; import reads the
    /// same layout back and creates the idents through the manager's ident factory, or, for an
    /// online target, rebuilds them from the exported data.
    /// </summary>
    internal class IdentManagerXml : GeneralIdentManagerXml, IIdentManagerExportImportInternal
    {
        /// <summary>
        /// Used only during export: its Repository is handed to ExternalIdentXmlWriter.WriteXml to
        /// write each Access body.
        /// </summary>
        private readonly IIMTagServiceSubsystem m_TagSubsystem;
        /// <summary>
        /// These three stay null until their property is first read, so a pure export never creates
        /// them.
        /// </summary>
        private OnlineRegenerationFromXml m_OnlineRegenerationFromXml;
        private AufDbRegeneration m_AufDbRegeneration;
        private InstructionRegeneration m_InstructionRegeneration;

        /// <summary>
        /// The same manager goes to the base class and into ParentIdentManager, so both work on one
        /// ident set.
        /// </summary>
        internal IdentManagerXml(Workflow.IdentManager identManager, IIMTagServiceSubsystem tagSubsystem)
            : base(identManager)
        {
            ParentIdentManager = identManager;
            m_TagSubsystem = tagSubsystem;
        }

        internal Workflow.IdentManager ParentIdentManager { get; }

        /// <summary>
        /// Internal, not private, and built with this instance, so the regeneration helper can call
        /// back into the reader; the same instance is returned on every later read.
        /// </summary>
        internal OnlineRegenerationFromXml OnlineRegenerationFromXml =>
            m_OnlineRegenerationFromXml ?? (m_OnlineRegenerationFromXml = new OnlineRegenerationFromXml(ParentIdentManager, this));

        private AufDbRegeneration AufDbRegeneration => m_AufDbRegeneration ?? (m_AufDbRegeneration = new AufDbRegeneration(this));

        private InstructionRegeneration InstructionRegeneration =>
            m_InstructionRegeneration ?? (m_InstructionRegeneration = new InstructionRegeneration(ParentIdentManager));

        #region Export

        /// <summary>
        /// compileUnitId is passed on as the net id, so only locations in that net are written; the
        /// default uId of -1 keeps every node.
        /// </summary>
        public void GetXmlForIdent(XmlWriter writer, int refId, int compileUnitId, int uId = -1, ImportExportFlags flags = ImportExportFlags.None)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            // A refId the manager does not know writes nothing and raises no error, so the writer
            // may be left without any element.
            IIdent ident = ParentIdentManager.Get(refId);
            if (ident != null)
            {
                WriteXmlForIdent(writer, ident, compileUnitId, uId, flags, null);
            }
        }

        /// <summary>
        /// A null list writes every persistent ident, dependent objects first.
        /// </summary>
        public void GetXmlForIdents(XmlWriter writer, List<int> refIds)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            // With an explicit list the caller's order is kept; ids that Get cannot resolve come
            // back as null and WriteIdentContainer skips them.
            IEnumerable<IIdent> idents = refIds == null
                ? ParentIdentManager.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(true)
                : refIds.Select(ParentIdentManager.Get);
            // The container element is written even when no ident qualifies, giving an empty
            // IdentContainer.
            WriteIdentContainer(writer, idents);
        }

        public void GetXmlForIdentsOnline(XmlWriter writer)
        {
            GetXmlForIdents(writer, null);
        }

        /// <summary>
        /// Only the block interface infos, each with its type operand nested inside.
        /// </summary>
        public void GetXmlForBisIdentsOnline(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            WriteIdentContainer(writer, ParentIdentManager.GetEnumeratorForFindBlockInterfaceInfo(false));
        }

        public void GetIdentXmlForLocations(XmlWriter writer, IEnumerable<int> refIds, IEnumerable<NetLocations> locations)
        {
            new XmlContainerWriting(ParentIdentManager.Get, WriteXmlForIdent).WriteIdentXmlForLocations(writer, refIds, locations);
        }

        private void WriteIdentContainer(XmlWriter writer, IEnumerable<IIdent> idents)
        {
            // Each ident is written with net and node id -1, so all of its locations go into the
            // output.
            writer.WriteStartElement("IdentContainer");
            foreach (IIdent ident in idents)
            {
                if (ident != null)
                {
                    WriteXmlForIdent(writer, ident, -1, -1, ImportExportFlags.None, null);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A negative netId or uId selects the locations of every net or node. The usage info of
        /// one node is handed to the writer only for a positive netId and uId.
        /// </summary>
        private void WriteXmlForIdent(XmlWriter writer, IIdent ident, int netId, int uId, ImportExportFlags flags, ICollection<CrossRefLocation> locations)
        {
            // An ident that does not implement IIdentPrivate is skipped without writing even an
            // empty Ident element.
            var identPrivate = ident as IIdentPrivate;
            if (identPrivate == null)
            {
                return;
            }

            writer.WriteStartElement("Ident");
            ExternalIdentXmlWriter.WriteIdentAttributes(identPrivate, writer);
            // The version comes from GetXmlVersion, so every Ident element carries the format
            // version of this writer.
            writer.WriteAttributeString("Version", GetXmlVersion().ToString());
            // Locations passed in by the caller are used as they are; otherwise the filter
            // applies. Example: netId 3 and uId -1 keep every location with NetId 3, whatever its
            // UId.
            WriteCrossRefInfo(writer, locations ?? ident.Locations.Where(l => (netId < 0 || l.NetId == netId) && (uId < 0 || l.UId == uId)).ToList());
            writer.WriteStartElement("Access");
            var usageInfo = new IdentUsageInfo(netId, uId);
            ExternalIdentXmlWriter.WriteXml(identPrivate, writer, m_TagSubsystem.Repository, TypeSerializerFactory, usageInfo.HasValue() ? usageInfo : null);
            // The first end tag closes Access and the second closes Ident; swapping the two writes
            // would nest the output wrongly.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The attributes <see cref="GeneralIdentManagerXml.ReadCrossRefInfos"/> reads back.
        /// </summary>
        private static void WriteCrossRefInfo(XmlWriter writer, ICollection<CrossRefLocation> locations)
        {
            // An empty collection writes no CrossRefInfo element at all, so a missing element on
            // import means the ident had no locations.
            if (locations.Count == 0)
            {
                return;
            }

            writer.WriteStartElement("CrossRefInfo");
            foreach (CrossRefLocation location in locations)
            {
                writer.WriteStartElement("XRefItem");
                // XmlConvert formats the numbers culture-independently, so the reader gets the
                // same text on any machine.
                writer.WriteAttributeString("UId", XmlConvert.ToString(location.UId));
                writer.WriteAttributeString("LineNo", XmlConvert.ToString(location.LineNo));
                // Usage is written as the enum member's name, not its number.
                writer.WriteAttributeString("Usage", location.AccessKind.ToString());
                writer.WriteAttributeString("Instruction", XmlConvert.ToString(location.OperationId));
                writer.WriteAttributeString("NetId", XmlConvert.ToString(location.NetId));
                // XRefHidden and Name are written only when set, so a missing attribute stands for
                // not hidden or no name.
                if (location.Hidden)
                {
                    writer.WriteAttributeString("XRefHidden", XmlConvert.ToString(location.Hidden));
                }

                if (!string.IsNullOrEmpty(location.Name))
                {
                    writer.WriteAttributeString("Name", location.Name);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        #endregion

        #region Import

        public void GetIdentRefIdUidForXml(XmlReader reader, int compileUnitRefId, int uIdOffset, out int refId, out int uId, ImportExportFlags flags)
        {
            // Same as the full overload, with the operand update info thrown away.
            GetIdentRefIdUidForXml(reader, compileUnitRefId, uIdOffset, out refId, out uId, out OperandUpdateInfo? _, flags);
        }

        public IList<int> GetIdentsForXml(string externalXml, ImportExportFlags flags)
        {
            return ImportIdents(externalXml, flags, null);
        }

        /// <summary>
        /// Every imported ident gets an update info: the one the creation reported, or "new
        /// created by import" when it kept its RefId.
        /// </summary>
        public IList<int> GetIdentsForXmlOnline(string externalXml, out IList<OperandUpdateInfo> updateInfos, ImportExportFlags flags = ImportExportFlags.None)
        {
            // The list the caller receives is the one ImportIdents fills, and the online-target
            // flag is added to whatever flags the caller passed.
            var infos = new List<OperandUpdateInfo>();
            updateInfos = infos;
            return ImportIdents(externalXml, flags | ImportExportFlags.FRegenerationContextIsOnlineTarget, infos);
        }

        /// <summary>
        /// The path of an ident is the name its export wrote (the legacy display for accesses).
        /// </summary>
        public IList<string> GetIdentPathsForXml(string externalXml)
        {
            if (externalXml == null)
            {
                throw new ArgumentNullException(nameof(externalXml));
            }

            // Each element string is parsed again as an XElement; a missing Name attribute becomes
            // an empty string before DecodeName runs.
            return ReadIdentElements(externalXml)
                .Select(identXml => PlcXmlConvert.Instance.DecodeName((string)XElement.Parse(identXml).Attribute("Name") ?? string.Empty))
                .ToList();
        }

        private IList<int> ImportIdents(string externalXml, ImportExportFlags flags, List<OperandUpdateInfo> updateInfos)
        {
            if (externalXml == null)
            {
                throw new ArgumentNullException(nameof(externalXml));
            }

            var refIds = new List<int>();
            // All idents of one import are created inside a single manager transaction.
            using (ParentIdentManager.Transaction())
            {
                foreach (string identXml in ReadIdentElements(externalXml))
                {
                    // Each Ident string gets its own fresh reader with the class's
                    // XmlReaderSetting, so the base reader starts at that element.
                    XmlReader reader = XmlReader.Create(new StringReader(identXml), XmlReaderSetting);
                    // A compile unit id of 0 and a uId offset of 0 are passed, so the exported ids
                    // go to the base reader unchanged.
                    GetIdentRefIdUidForXml(reader, 0, 0, out int refId, out int _, out OperandUpdateInfo? updateInfo, flags);
                    // One refId is added per Ident element, in document order; repeated ids are
                    // kept.
                    refIds.Add(refId);
                    if (updateInfos != null)
                    {
                        // Example: an ident that kept RefId 42 is reported as
                        // NewCreatedByImportFile for 42 with no change types.
                        OperandUpdateInfo info = updateInfo ?? new OperandUpdateInfo(SyntaxCheckReason.NewCreatedByImportFile, refId, IdentChangeTypes.None, ExtendedIdentChangeTypes.None);
                        // Equal infos, as OperandUpdateInfo's own equality decides, are added only
                        // once even when several Ident elements produce them.
                        if (!updateInfos.Contains(info))
                        {
                            updateInfos.Add(info);
                        }
                    }
                }
            }

            return refIds;
        }

        /// <summary>
        /// The outer XML of each Ident element directly inside an IdentContainer, in document order
        /// (the idents <see cref="GeneralIdentManagerXml.GetNumberofIdentsForXml"/> counts).
        /// </summary>
        private List<string> ReadIdentElements(string externalXml)
        {
            var identElements = new List<string>();
            using (XmlReader reader = XmlReader.Create(new StringReader(externalXml), XmlReaderSetting))
            {
                // Every IdentContainer in the input is visited, so idents from several containers
                // end up in one list.
                while (reader.ReadToFollowing("IdentContainer"))
                {
                    // On false the reader rests on the container's end tag, and the next
                    // ReadToFollowing carries on from there.
                    if (!reader.ReadToDescendant("Ident"))
                    {
                        continue;
                    }

                    // ReadOuterXml leaves the reader on the next sibling or on the container's end.
                    while (reader.NodeType == XmlNodeType.Element && reader.Name == "Ident")
                    {
                        // The loop stops at the first node that is not an Ident element, such as
                        // the container's end tag.
                        identElements.Add(reader.ReadOuterXml());
                    }
                }
            }

            return identElements;
        }

        /// <summary>
        /// A created ident with another RefId than the exported one is reported as replaced.
        /// </summary>
        protected override IIdent CreateAccessFromXml(out OperandUpdateInfo? updateInfo, ImportExportFlags flags, IdentXmlType identData)
        {
            // When creation fails the ident is null and no update info is reported.
            IIdent ident = CreateIdentFromXml(identData, flags);
            updateInfo = null;
            if (ident != null && ident.RefId != identData.RefId)
            {
                // Example: exported RefId 17 recreated as 42 gives ReplacedByTargetLocal from 17
                // to 42 with ChangedRefId.
                updateInfo = new OperandUpdateInfo(SyntaxCheckReason.ReplacedByTargetLocal, identData.RefId, ident.RefId,
                    IdentChangeTypes.ReplacedByTargetLocal, ExtendedIdentChangeTypes.ChangedRefId);
            }

            return ident;
        }

        protected override void CreateEmbeddedIdentFromXml(out int refId, ImportExportFlags flags, IdentXmlType embeddedIdentData, bool isIndex = false)
        {
            IIdent ident = CreateIdentFromXml(embeddedIdentData, flags);
            // If creation returns null, the exported RefId is passed back unchanged.
            refId = ident?.RefId ?? embeddedIdentData.RefId;
        }

        /// <summary>
        /// Blocks, tags and named values of an online target are rebuilt from the exported data;
        /// offline, each kind is created again through the ident factory, from the project's
        /// objects that the exported name or number designates.
        /// </summary>
        private IIdent CreateIdentFromXml(IdentXmlType identData, ImportExportFlags flags)
        {
            // This flag set by GetIdentsForXmlOnline chooses regeneration from exported data over
            // creation from project objects in several cases below.
            bool online = flags.HasFlag(ImportExportFlags.FRegenerationContextIsOnlineTarget);
            // Only the first exported location is used for the new ident; the others are not
            // passed to the factory.
            CrossRefLocation? location = identData.XRefLocations != null && identData.XRefLocations.Count > 0
                ? identData.XRefLocations[0]
                : (CrossRefLocation?)null;
            var factory = ParentIdentManager.MyIdentFactory;
            object item = identData.Access?.Item;

            // An ident without an Access element falls through to the default case as Undef.
            switch (identData.Access?.ItemBL ?? IdentXmlTypes.Undef)
            {
                case IdentXmlTypes.Instruction:
                    return InstructionRegeneration.CreateInstructionFromXml(identData, flags);
                case IdentXmlTypes.AufDBBlock:
                    return AufDbRegeneration.GetRegeneratedIdent(identData, flags);
                case IdentXmlTypes.FBBlock:
                case IdentXmlTypes.FCBlock:
                case IdentXmlTypes.OBBlock:
                case IdentXmlTypes.DepDBBlock:
                case IdentXmlTypes.DataTypeBlock:
                    // Only these five block kinds depend on the online flag; CB and MTH blocks are
                    // always created offline, and FBT blocks are always regenerated.
                    return online ? OnlineRegenerationFromXml.RegenerateBlockIdent(identData) : CreateBlockIdentOffline(identData, location);
                case IdentXmlTypes.CBBlock:
                case IdentXmlTypes.MTHBlock:
                    return CreateBlockIdentOffline(identData, location);
                case IdentXmlTypes.FBTBlock:
                    return OnlineRegenerationFromXml.RegenerateFbtIdent(identData);
                case IdentXmlTypes.BlockInterfaceInfo:
                    return CreateBlockInterfaceInfoFromXml(identData, (BlockInterfaceInfoXmlType)item, location, flags);
                case IdentXmlTypes.SimpleAccess:
                    // A simple access without a name cannot be resolved by name, so it is
                    // regenerated even offline.
                    if (online || string.IsNullOrEmpty(identData.Name))
                    {
                        return OnlineRegenerationFromXml.RegenerateSimpleAccess(identData);
                    }

                    return factory.Impl.CreateIdent(location, identData.Name, identData.Scope, ((SimpleAccessXmlType)item).AccessModifier);
                case IdentXmlTypes.StructuredTagAccess:
                    if (online)
                    {
                        return OnlineRegenerationFromXml.CreateStructuredTagAccessFromXml(identData, flags);
                    }

                    return factory.Impl.CreateIdent(location, identData.Name, identData.Scope, ((StructuredTagAccessXmlType)item).AccessModifier);
                case IdentXmlTypes.ReferenceOperand:
                    return OnlineRegenerationFromXml.RegenerateReferenceOperand(identData);
                case IdentXmlTypes.NamedValueType:
                    return OnlineRegenerationFromXml.RegenerateNamedValueTypeIdent(identData);
                case IdentXmlTypes.NamedValue:
                    return OnlineRegenerationFromXml.RegenerateNamedValueIdent(identData);
                case IdentXmlTypes.Constant:
                    // Named constants (local and permanent ones) are exported by name, literals by
                    // their display and value.
                    var constant = (ConstantXmlType)item;
                    if (identData.Scope == OperandScope.Local || identData.Scope == OperandScope.Permanent || constant.Value == null)
                    {
                        return factory.Impl.CreateIdent(location, identData.Name, identData.Scope, AccessModifier.Nonspecific);
                    }

                    // A literal without a ValueString falls back to the ident's name as its
                    // display.
                    return factory.Impl.CreateConstant(location, constant.ValueString ?? identData.Name, constant.Value, constant.FormatFlags);
                case IdentXmlTypes.Label:
                    return factory.Impl.CreateLabel(location, identData.Name, identData.Scope);
                case IdentXmlTypes.Expression:
                    return factory.Impl.CreateExpression(location, ((ExpressionXmlType)item).BRIVOBEX_UId);
                case IdentXmlTypes.Address:
                    // The nested storage ident is created first; its RefId, or the exported one if
                    // creation failed, becomes the address target.
                    CreateEmbeddedIdentFromXml(out int storageRefId, flags, ((AddressXmlType)item).Ident);
                    return factory.Impl.CreateAddressIdent(location, storageRefId);
                case IdentXmlTypes.Alarm:
                    var alarm = (AlarmXmlType)item;
                    // The nested DB ident is created before the location is checked, so without a
                    // location it may exist even though no alarm ident is returned; a nested ident
                    // that is not an IDBBlock is passed as null.
                    var dbIdent = alarm.Ident == null ? null : CreateIdentFromXml(alarm.Ident, flags) as IDBBlock;
                    return location.HasValue ? factory.Impl.CreateAlarmIdent(location.Value, dbIdent, alarm.BlockParameterInfoName) : null;
                case IdentXmlTypes.ThisBlock:
                    return factory.BlockSubsystem.CreateThisBlock(location);
                default:
                    // Storages and accesses (global, interface, multi-instance, data type,
                    // indirect DB) and plain idents: their exported name is the access path.
                    var storage = item as SimaticStorageXmlType;
                    return factory.Impl.CreateIdent(location, identData.Name, identData.Scope, storage?.AccessModifier ?? AccessModifier.Nonspecific);
            }
        }

        /// <summary>
        /// As for an instance DB (<see cref="AufDbRegeneration"/>): a block of the project found by
        /// its name, else a reference by name, else by block type and number.
        /// </summary>
        private IIdent CreateBlockIdentOffline(IdentXmlType identData, CrossRefLocation? location)
        {
            var typeOperand = (TypeOperandXmlType)identData.Access.Item;
            if (!string.IsNullOrEmpty(identData.Name))
            {
                // The name search runs in the manager's context object and is limited to the
                // exported block type.
                var found = ((Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Interfaces.IBlockLookup)new Siemens.Welrator.Lang.IdentManager.DOL.Utilities.BlockLookup(ParentIdentManager.ExternalContext.ContextObject))
                    .FindBlockByFullyQualifiedName(identData.Name, typeOperand.BlockType);
                ICoreObject block = ((Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)found.Block)?.CoreObject;
                // A found block without a location cannot become a located type operand, so it
                // falls through to the block-number check.
                if (block != null && location.HasValue)
                {
                    return ParentIdentManager.MyIdentFactory.BlockSubsystem.CreateTypeOperand(location.Value, block);
                }

                if (typeOperand.BlockNumber == -1)
                {
                    // Block number -1 means the export has no number, so the block is referenced
                    // by name in global scope.
                    return ParentIdentManager.MyIdentFactory.Impl.CreateIdent(location, identData.Name, OperandScope.Global, AccessModifier.CNone);
                }
            }

            // An empty name, or a named block not found that has a number, is created from block
            // type and number.
            return ParentIdentManager.MyIdentFactory.BlockSubsystem.CreateTypeOperand(location, typeOperand.BlockType, typeOperand.BlockNumber);
        }

        /// <summary>
        /// The type operand exported inside the interface info is imported first.
        /// </summary>
        private IIdent CreateBlockInterfaceInfoFromXml(IdentXmlType identData, BlockInterfaceInfoXmlType xmlData, CrossRefLocation? location, ImportExportFlags flags)
        {
            // The nested type operand is created with the same flags; if it is not an
            // ITypeOperand, no interface info is created.
            var typeOperand = CreateIdentFromXml(xmlData.Ident, flags) as ITypeOperand;
            if (typeOperand == null)
            {
                return null;
            }

            if (flags.HasFlag(ImportExportFlags.FRegenerationContextIsOnlineTarget))
            {
                return OnlineRegenerationFromXml.RegenerateBlockInterfaceInfo(identData, typeOperand);
            }

            // Without a location the interface info is created only from the type operand's RefId.
            return location.HasValue
                ? ParentIdentManager.MyIdentFactory.BlockSubsystem.CreateBlockInterfaceInfo(location.Value, typeOperand.RefId)
                : ParentIdentManager.MyIdentFactory.BlockSubsystem.CreateBlockInterfaceInfo(typeOperand.RefId);
        }

        /// <summary>
        /// A block parameter as the export wrote it; its parent is set by the caller later.
        /// </summary>
        internal IBlockParameterInfo ReadParameter(ParameterXmlType paramData, IBlockInterfaceInfoPrivate parent)
        {
            // Name, section, type, area and interface flags come from the export; the remaining
            // arguments are fixed values.
            return new BlockParameterInfo(paramData.Name, string.Empty, paramData.Section, paramData.ImType, paramData.Area,
                false, paramData.InterfaceFlags, new uint[0], parent);
        }

        /// <summary>
        /// Under an online parent, a block is an instruction when an instruction ident of the same
        /// name is already there (imported with the online idents); it gains the location.
        /// </summary>
        internal IInstruction CheckWhetherOnlineBlockIsInstruction(CrossRefLocation xrefLocation, ICoreObject blockObject)
        {
            string name = blockObject?.GetName();
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // The search covers global scope only; a match that is not an IInstruction gives null.
            var instruction = ParentIdentManager.Get(ParentIdentManager.IdentRepository.FindIdentByName(name, OperandScope.GlobalOnly, IdentSearchMode.Search)) as IInstruction;
            // The location is added only when a matching instruction exists.
            instruction?.AddLocation(xrefLocation);
            return instruction;
        }

        #endregion
    }
}
