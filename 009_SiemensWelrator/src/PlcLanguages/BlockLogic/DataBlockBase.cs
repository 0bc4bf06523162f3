using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using ChangeState = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Security;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic.Hidden;
using Siemens.Automation.ObjectFrame.Extensions.MetaData;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Transaction;
using Siemens.Automation.ObjectFrame.Transaction.Hidden;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.UI.Controls.Interfaces;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.AnonymousType;
using Siemens.Welrator.PlcLanguages.BlockLogic.Documents;
using Siemens.Welrator.PlcLanguages.IndirectAddressing;
using PlcToolbox = Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.BlockHandling.DOL;
using Siemens.Welrator.Lang.Texts;
using Siemens.Welrator.Lang.Types.DOL;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Types.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.CrossReference;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Types;
using Siemens.Welrator.Lang.Openness.DOL;
using Siemens.Welrator.Lang.ProgUnit;
using Siemens.Welrator.Lang.ProgUnit.DOL;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.SoftwareBlocks;
using Siemens.Welrator.Lang.Xml;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic.Documents.DocumentItemCollections;
using Siemens.Welrator.PlcLanguages.BlockLogic.ObFactory;
using Siemens.Welrator.PlcLanguages.Documents;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.PLCLibrary.Instructions;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Access;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Opns.Mapper.PlcLanguages;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Library.USI.DOL;
using Siemens.Automation.Opns.Mapper.PlcLanguages.Attributes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ExternalDatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ModelDatablockType = Siemens.Welrator.Lang.Model.Blocks.DatablockType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    ///  Provides the basic functionality of an external data block other than
    ///  user-defined data types.
    /// </summary>
    internal abstract class DataBlockBase : Block, IDataBlockInternal, IRelinkTextualReferenceHook, IStructureItemFeature
    {
        public const string RetentiveMemoryLength = "RetentiveMemoryLength";

        protected IGeneralDataBlockSourceData GeneralDatablockSourceData
        {
            get { return m_GeneralDataBlockSourceData ?? (m_GeneralDataBlockSourceData = CoreObject.GetAttributeSet<IGeneralDataBlockSourceData>()); }
        }

        public DatablockTypeStructure DatablockType
        {
            get
            {
                // Undef doubles as "not loaded yet": the type is read from the attribute set once
                // and then served from m_DatablockTypeStructure until something resets it to
                // Undef.
                if (m_DatablockTypeStructure.Type == ExternalDatablockType.Undef)
                {
                    m_DatablockTypeStructure.Type = GeneralDatablockSourceData.Type.ToBlockHandlingDatablockType();
                }

                // sharedDB with existing instanceDB relation
                // avoids to overwrite m_DatablockTypeStructure.OfType.Name because m_DatablockTypeStructure.OfType.Name could
                // be the source type of the IDB and not !GeneralDatablockSourceData.OfName!
                string instanceDbName = string.Empty;
                // A shared DB has no source block, so the name stays empty and OfType is rebuilt
                // from the attribute set with an empty name.
                if (m_DatablockTypeStructure.Type != ExternalDatablockType.SharedDB)
                {
                    instanceDbName = (this.CoreObject.GetSourceOfIDB()?.GetName()) ?? string.Empty;
                }

                // OfType is rebuilt only when the source name differs from the cached one. Class
                // and number are always taken from the attribute set, so a change to OfNumber
                // alone is not picked up here; FireWriteNotification handles that case for
                // "OfNumber".
                if (instanceDbName != m_DatablockTypeStructure.OfType?.Name)
                {
                    m_DatablockTypeStructure.OfType = new BlockId(GeneralDatablockSourceData.OfType.ToBlockClass(), GeneralDatablockSourceData.OfNumber, instanceDbName);
                }

                return m_DatablockTypeStructure;
            }
            set
            {
                // This read runs the getter, so the cache is filled before the comparison. Setting
                // the same type again returns at once, even when OfType differs.
                ExternalDatablockType sourceDatablockType = DatablockType.Type;

                if (sourceDatablockType == value.Type)
                {
                    return;
                }

                // The type can be written only once. After it leaves Undef, any different type
                // throws.
                if (sourceDatablockType != ExternalDatablockType.Undef)
                {
                    throw new BlockLogicException("It's not allowed to change data block type");
                }

                if (value.Type == ExternalDatablockType.Undef)
                {
                    throw new BlockLogicException("It's not allowed to set data block type to Undef");
                }

                // The Undef test is always true at this point, because Undef was rejected just
                // above. For non-shared types, a value whose class and number equal the current
                // OfType is dropped without storing the new Type.
                if (value.Type != ExternalDatablockType.SharedDB && value.Type != ExternalDatablockType.Undef)
                {
                    if (DatablockType.OfType.BlockClass == value.OfType.BlockClass && DatablockType.OfType.Number == value.OfType.Number)
                    {
                        return;
                    }
                }

                // The cache and the attribute set are written together so that the getter and the
                // persisted data agree.
                m_DatablockTypeStructure = value;

                GeneralDatablockSourceData.Type = value.Type.ToModelDatablockType();

                GeneralDatablockSourceData.OfType = value.OfType.BlockClass.ToBlockType();
                GeneralDatablockSourceData.OfNumber = value.OfType.Number;

                // Update link to source type if DB is IDB or create link if DB is AVL based on "missing" type to keep RELATION
                IIECPLObject sourceObject = null;
                if (value.Type != ExternalDatablockType.SharedDB)
                {
                    // With no name given, the source is looked up by class and number, and exactly
                    // one hit is required. Zero hits or an ambiguous address both throw before any
                    // link is made.
                    if(string.IsNullOrEmpty(value.OfType.Name))
                    {
                        List<IIECPLObject> lst = this.PLC.Lookup.FindBlocksByAddress(value.OfType.BlockClass, value.OfType.Number);
                        if (lst.Count != 1)
                        {
                            throw new BlockLogicException("expected to find one block instead of " + lst.Count + " for " + value.OfType.BlockClass + " " + value.OfType.Number);
                        }

                        sourceObject = lst[0];
                    }
                    else
                    {
                        sourceObject = this.PLC.Lookup.FindBlockByName(null, value.OfType.Name, value.OfType.BlockClass);
                        if (sourceObject == null)
                        {
                            throw new BlockLogicException(string.Format("expected to find block for {0} {1}", value.OfType.BlockClass, value.OfType.Name));
                        }
                    }

                    // The relation used for the link depends on the kind of source: code blocks
                    // get the functional-object relation, and everything else, such as data types,
                    // gets the data-type relation.
                    RelationId relationId = sourceObject is ICodeBlock
                    ? Siemens.Automation.DomainModel.FunctionalObjectData.GeneratedByThis 
                    : Siemens.Welrator.Lang.Model.Blocks.DataTypeData.GeneratedByThis;

                    sourceObject.CoreObject.AddLink(
                        relationId,
                        CoreObject);

                    ICoreTypeObjectAttributes source = sourceObject.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                    ICoreTypeObjectAttributes destination = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();

                    // Copying the type and version ids onto this DB lets OnRelinkTextualReference
                    // match it back to its source later.
                    destination.VersionId = source.VersionId;
                    destination.TypeObjectId = source.TypeObjectId;

                    InstanceDBUtil.MoveToSystemblocksFolder(sourceObject.CoreObject, CoreObject);

                    SetBlockAttribute(BlockAttribute.SystemBlock, sourceObject.IsSystem);
                }

                // This runs for every new type. A shared DB passes a null source and gets an
                // interface with no source block.
                BlockInterface.Initialize(sourceObject?.CoreObject, null);
            }
        }

        /// <summary>
        /// A result of -1 means the size is not computed here; derived blocks override this.
        /// </summary>
        public virtual long CalculateWorkMemoryLength()
        {
            return -1;
        }

        public virtual long CalculateLoadMemoryLength()
        {
            return -1;
        }

        public bool IsIDB
        {
            get
            {
                // Only the instance kinds count as IDB. Shared, array and still-undefined DBs all
                // return false.
                ExternalDatablockType type = DatablockType.Type;
                switch (type)
                {
                    case ExternalDatablockType.SharedDB:
                    case ExternalDatablockType.ArrayDB:
                        return false;
                }

                return type != ExternalDatablockType.Undef;
            }
        }

        public IIECPLObject SourceObject
        {
            get
            {
                ICoreObject coreObject = CoreObject.GetSourceOfIDB();
                if (coreObject == null)
                {
                    return null;
                }

                // A TRef source is wrapped in a null object instead of being resolved, so callers
                // still get a non-null placeholder for a reference that cannot be resolved.
                if (coreObject.IsTRef)
                {
                    IIECPLObject nullObject = NullIecplObject.Create(coreObject);
                    return nullObject;
                }

                return IecplUtilities.GetIECPLObject(coreObject);
            }
        }

        public VelvoTroLibraryInfo SourceLibraryInfo
        {
            get
            {
                return PlcLibraryInfo.CreateForIDB(CoreObject);
            }
        }

        public Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology Technology
        {
            get
            {
                return GeneralDatablockSourceData.Technology.ToBlockHandlingTechnology();
            }
            set
            {
                GeneralDatablockSourceData.Technology = value.ToModelTechnology();
            }
        }

        public Guid ForceDownloadWithReInitID
        {
            get
            {
                // A missing or unparsable attribute leaves result at Guid.Empty, because
                // TryParse's failure is ignored.
                Guid result;
                Guid.TryParse((string)GetExpandoBlockAttribute("ForceDownloadWithReInitID"), out result);
                return result;
            }
            set
            {
                // Any new id, including an equal one, touches the configuration timestamp.
                SetExpandoBlockAttribute("ForceDownloadWithReInitID", value.ToString());
                TriggerTimestamp(TimestampType.ConfigurationModified);
            }
        }

        public void ForceDownloadWithReInitialization()
        {
            // A fresh GUID always differs from the stored one, which is what forces the
            // reinitialising download.
            ForceDownloadWithReInitID = Guid.NewGuid();
        }

        public override string SyntacticalText
        {
            get
            {
                var doc = new Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider.BlockSyntacticalTextProviderForDataBlockBase(this);
                return doc.SyntacticalText;
            }
        }

        public override void SetBlockAttribute(BlockAttribute attribute, bool newValue)
        {
            base.SetBlockAttribute(attribute, newValue);

            // Only NonRetain changes touch the general timestamp. Other attributes rely on the
            // base behaviour alone.
            if (attribute == BlockAttribute.NonRetain)
            {
                TriggerTimestamp(TimestampType.GeneralModified);
            }
        }

        protected override void SetValueWithoutCommand(string attribute, object newValue)
        {
            // A null value is ignored for every attribute, including ones passed on to the base
            // class.
            if (newValue == null)
            {
                return;
            }

            switch (attribute)
            {
                case "Unlinked":
                    bool isUnlinked;
                    // A value that cannot be read as a bool is dropped without any effect.
                    if (!EvalToBool(newValue, out isUnlinked))
                    {
                        return;
                    }

                    // "Unlinked" is stored as the GenerationSource block attribute. An unchanged
                    // value returns early, so no fingerprint or timestamp churn occurs.
                    bool unlinkedOld = GetBlockAttribute(BlockAttribute.GenerationSource);
                    if (isUnlinked == unlinkedOld)
                    {
                        return;
                    }

                    // The general fingerprint is invalidated before the attribute flips, so any
                    // recomputation sees the new state.
                    CoreObject.InvalidateFingerprint(FingerprintId.General);

                    SetBlockAttribute(BlockAttribute.GenerationSource, isUnlinked);

                    if (PLC.IsPlusPLC)
                    {
                        // On Plus PLCs the UnlinkedChanged stamp is cleared to MinValue first.
                        // TriggerTimestamp below then sets it.
                        TimeStamps.Set(Timestamps.UnlinkedChanged, DateTime.MinValue);
                    }
                    SetMakeBlock(false);
                    TriggerTimestamp(TimestampType.UnlinkedChanged);
                    break;

                case "NonRetain":
                    bool isNonRetain;
                    if (EvalToBool(newValue, out isNonRetain))
                    {
                        SetBlockAttribute(BlockAttribute.NonRetain, isNonRetain);
                    }
                    break;

                case "Password":
                    // Passwords apply only where AllowKnowHowProtection holds, which is shared DBs
                    // by default. Empty or non-SecureString values are ignored.
                    if (AllowKnowHowProtection)
                    {
                        SecureString password = newValue as SecureString;
                        if (password != null && password.Length > 0)
                        {
                            // The same call toggles protection: a protected block is unlocked with
                            // the password, and an unprotected one is locked. Other protection
                            // modes are left unchanged.
                            if (CoreAttributes.Protection == ProtectionMode.Protected)
                            {
                                DisableKnowHowProtection(password, true);
                            }
                            else if (CoreAttributes.Protection == ProtectionMode.Unprotected)
                            {
                                EnableKnowHowProtection(password);
                            }
                        }
                    }
                    break;

                default:
                    base.SetValueWithoutCommand(attribute, newValue);
                    break;
            }
        }

        protected DataBlockBase(ICoreObject coreObject, int serviceCookie, bool isOnlineObject = false)
            : base(coreObject, BlockClass.InstanceDataBlock, serviceCookie, isOnlineObject)
        {
        }

        /// <summary>
        /// Returns the number of bytes in the global datablock that are retentive.
        /// -1 is returned, if the retentive length can not be determined due to syntactic errors.
        /// </summary>
        public override long GetRetentiveMemoryLength()
        {
            // This guards against a memory-values client calling back into this method while
            // GetRetentiveMemory below is running.
            if (m_CallClientMemoryValues)
            {
                throw new BlockLogicException("Reeantrance error: Don't call GetLoadMemoryLength in your IMemoryValues implementation");
            }

            // Unlinked blocks (GenerationSource set) have no runtime data, so they report 0
            // retentive bytes.
            if (!IsRuntimerelevant())
            {
                return 0;
            }

            IGenericAttributeSet expando = CoreObject.GetIECPLExpandoData();
            // The cached value is written only inside an action or operation context, so that
            // reads outside one do not modify the object.
            bool storeInAttributeSet = ActionContext.Current != null || GlobalContext.CurrentContext != OperationContext.None;
            bool canStoreInAttributeSet = expando != null && storeInAttributeSet;

            if (CurrentChangeState != ChangeState.Clean)
            {
                // cache can not be used since type changes can change the retentive memory length
                if (canStoreInAttributeSet)
                {
                    expando.SetAttribute(RetentiveMemoryLength, null);
                }

                // A dirty block reports -1 and drops any cached size, because pending type changes
                // may shift the layout.
                return -1;
            }

            // uint.MaxValue means "nothing cached", so a real size of uint.MaxValue bytes cannot
            // be cached.
            uint retentiveSize = expando.GetAttribute(RetentiveMemoryLength, uint.MaxValue);
            if (retentiveSize != uint.MaxValue)
            {
                return retentiveSize;
            }

            IBlockMemoryLayout memoryLayout = BlockInterface.BlockMemoryLayout;
            if (memoryLayout.Block is null)
            {
                return -1;
            }

            // Area sizes are in bits. Each is rounded up to a whole byte before dividing, for
            // example 13 bits becomes 16 bits, which is 2 bytes.
            long retentiveBytes = TypeDataUtilities.RoundUpByte(memoryLayout.Block.RetainAreaSize) / 8;
            // When the block is not NonRetain, the classic area counts as retentive too. The
            // retain area always counts.
            if (!GetBlockAttribute(BlockAttribute.NonRetain))
            {
                retentiveBytes += TypeDataUtilities.RoundUpByte(memoryLayout.Block.ClassicAreaSize) / 8;
            }

            IMemoryValues memoryValues = GetLanguageService<IMemoryValues>();
            if (memoryValues != null)
            {
                // The flag stays set only for the duration of the client call. If
                // GetRetentiveMemory throws, the flag is not reset, and later calls raise the
                // reentrance error.
                m_CallClientMemoryValues = true;
                retentiveBytes = memoryValues.GetRetentiveMemory(this, retentiveBytes);
                m_CallClientMemoryValues = false;
            }

            if (canStoreInAttributeSet)
            {
                // This cast assumes the result is non-negative and below uint.MaxValue. A client
                // returning -1 would be stored as uint.MaxValue, which reads back as "nothing
                // cached".
                expando.SetAttribute(RetentiveMemoryLength, (uint)retentiveBytes);
            }

            return retentiveBytes;
        }

        protected override void FireWriteNotification(IAttributeChange attributeChange)
        {
            if (attributeChange == null)
            {
                throw new ArgumentNullException(nameof(attributeChange));
            }

            TimestampType tt = TimestampType.None;
            switch (attributeChange.AttributeName)
            {
                // Name and HasNamespace fall through to the timestamp overload below. The other
                // cases return after the base notification.
                case "Name":
                    tt = OnBlockNameChangedWrite();
                    FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "NameExtension");
                    break;

                case "HasNamespace":
                    tt = OnBlockNameChangedWrite();
                    break;

                // OfType.Name is kept from the cache, and only the class and number are refreshed
                // from the attribute set.
                case "OfNumber":
                    // workaround: datablockType.OfType.Name of DatablockTypeStructure is a write through only attribute so
                    // m_DatablockTypeStructure.OfType.Name is the old value and NOT the current one and a BlockId can not
                    // be updated!
                    string name = m_DatablockTypeStructure.OfType.Name;
                    m_DatablockTypeStructure.OfType = new BlockId(GeneralDatablockSourceData.OfType.ToBlockClass(), GeneralDatablockSourceData.OfNumber, name);
                    break;

                // A retain change and an offset-relevant change both make the cached retentive
                // length stale, so it is cleared before the base notification.
                case "NonRetain":
                    BlockInterface.NotifyGlobalRemanenceChanged(false);
                    CoreObject.SetIECPLExpandoData(RetentiveMemoryLength, null);
                    base.FireWriteNotification(attributeChange);
                    return;

                case "OffsetRelevantModified":
                    CoreObject.SetIECPLExpandoData(RetentiveMemoryLength, null);
                    base.FireWriteNotification(attributeChange);
                    return;

                default:
                    base.FireWriteNotification(attributeChange);
                    return;
            }

            FireWriteNotification(attributeChange, tt);
        }

        /// <summary>
        /// Derived blocks can choose a different timestamp for a name change.
        /// </summary>
        protected virtual TimestampType OnBlockNameChangedWrite()
        {
            return TimestampType.Name;
        }

        protected override void FireUpdateBLNotification(IAttributeChange attributeChange)
        {
            if (attributeChange == null)
            {
                throw new ArgumentNullException(nameof(attributeChange));
            }

            // Only NonRetain gets special handling here. The interface is told that remanence
            // changed, and a property-changed event is raised instead of the base handling.
            if (attributeChange.AttributeName == "NonRetain")
            {
                BlockInterface.NotifyGlobalRemanenceChanged(true);
            }
            else
            {
                base.FireUpdateBLNotification(attributeChange);
                return;
            }

            FirePropertyChangedEvent(attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);
        }

        protected override void ChangeNumber(int newNumber, int oldNumber)
        {
            base.ChangeNumber(newNumber, oldNumber);
            // The root tag tracks the DB number, so it is synchronised after the base renumbering.
            InstanceDBUtil.SynchronizeRootTag(this);
        }

        public bool OnRelinkTextualReference(ICoreObject tref, ICoreObject closingObject, ICoreObject linkedObject, RelationId linkingRelationId)
        {
            if (closingObject == null)
            {
                throw new ArgumentNullException(nameof(closingObject));
            }

            if (linkedObject == null)
            {
                throw new ArgumentNullException(nameof(linkedObject));
            }

            ICoreTypeObjectAttributes closingType = closingObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            ICoreTypeObjectAttributes linkedType = linkedObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            // A relink is accepted only when both objects carry the same library type id. Objects
            // with no type id both hold Guid.Empty and therefore match each other.
            if (linkedType.TypeObjectId.Equals(closingType.TypeObjectId))
            {
                return true;
            }

            return false;
        }

        #region IStructureItemFeature

        bool IStructureItemFeature.HasFeature(string feature)
        {
            // An ordinal compare gives 0 only for an exact, case-sensitive match of the feature
            // name. Every other feature is unsupported.
            switch (string.CompareOrdinal(feature, "Siemens.Simatic.PlcLanguages.IsGraphInstanceDb"))
            {
                case 0:
                    // is this an instance DB with the source block is a "Graph" language?
                    ICodeBlock sourceObject = SourceObject as ICodeBlock;
                    if (sourceObject != null)
                    {
                        // Both Graph and Lit sources count as the Graph feature. A non-code
                        // source, or no source at all, gives false.
                        return sourceObject.Language.ToModelLanguage() == ProgrammingLanguage.Graph || sourceObject.Language.ToModelLanguage() == ProgrammingLanguage.Lit;
                    }
                    break;

                default:
                    return false;
            }
            return false;
        }
        #endregion

        protected bool IsRuntimerelevant()
        {
            return !GetBlockAttribute(BlockAttribute.GenerationSource);
        }

        private IGeneralDataBlockSourceData m_GeneralDataBlockSourceData;
        protected DatablockTypeStructure m_DatablockTypeStructure;
        protected bool m_CallClientMemoryValues;

        #region Export

        protected void BaseExportXML(XmlWriter xw, ExportFlags flags)
        {
            if (xw == null)
            {
                throw new ArgumentNullException(nameof(xw));
            }

            // Folder exports leave out the HTML title and comment.
            if (flags != ExportFlags.FolderExport)
            {
                // export title in html format
                Header.ExportTitleAndComment(xw);
            }

            // Only portable exports carry the project version element.
            if (flags == ExportFlags.PortableExport)
            {
                ExportCurrentProjectVersion(xw);
            }

            // HEADER
            xw.WriteStartElement("HEADER");

            ExportHeader(xw);

            xw.WriteEndElement();

            Header.ExportExtendedHeader(xw);

            // DATABLOCKTYPE
            xw.WriteStartElement("DATABLOCKTYPE");

            ExportDatablockTypeInformation(xw);

            xw.WriteEndElement();

            XmlExportBlockInterface(xw, flags);
            ExportCompileUnits(xw);

            // ADDITIONALDATA
            xw.WriteStartElement("AdditionalData");

            ExportAdditionalData(xw, flags);

            // Additional data end
            xw.WriteEndElement();

            ExportLoadableBinary(xw);
        }

        protected virtual void ExportHeader(XmlWriter writer)
        {
            writer.WriteAttributeString("Type", InternalUtilities.AsString(Blocktype));
            writer.WriteAttributeString("Technology", GeneralDatablockSourceData.Technology.ToString());
            writer.WriteAttributeString("Subtype", Subtype);
            writer.WriteAttributeString("Number", Number.ToString());
            writer.WriteAttributeString("AutoNumber", AutoNumber.ToString());
            // The signature mode is always written with portable-export semantics, whatever flags
            // the caller passed.
            ExportSignatureMode(writer, ExportFlags.PortableExport);
            writer.WriteAttributeString("Language", ((int)Language).ToString());
            writer.WriteAttributeString("InterfaceModified", XmlConvert.ToString(TimestampData.InterfaceModified, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("ParameterModified", XmlConvert.ToString(TimestampData.ParameterModified, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("StructureModified", XmlConvert.ToString(TimestampData.StructureModified, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("CodeModified", XmlConvert.ToString(TimestampData.CodeModified, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("OMSpTypeModified", XmlConvert.ToString(TimestampData.OMSpTypeModified, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("Know_How_Protection", ICoreAttributes.Protection.ToString());
            // The stored password attribute value is written out as it is held in the core
            // attributes.
            writer.WriteAttributeString("Password", ICoreAttributes.Password);
            writer.WriteAttributeString("LowLatency", LowLatency.ToString());
        }

        protected virtual void ExportAdditionalData(XmlWriter writer, ExportFlags flags)
        {
            var data = GetExpandoBlockAttribute("TargetFamily");
            if (data != null && !string.IsNullOrEmpty(data.ToString()))
            {
                writer.WriteAttributeString("TargetFamily", data.ToString());
            }

            // Levels equal to "0" are treated as unset and are not written.
            if (GetExpandoBlockAttribute("ESFunctionalityLevel") != null && GetExpandoBlockAttribute("ESFunctionalityLevel").ToString() != "0")
            {
                writer.WriteAttributeString("ESFunctionalityLevel", GetExpandoBlockAttribute("ESFunctionalityLevel").ToString());
            }

            if (GetExpandoBlockAttribute("ESLanguageLevel") != null && GetExpandoBlockAttribute("ESLanguageLevel").ToString() != "0")
            {
                writer.WriteAttributeString("ESLanguageLevel", GetExpandoBlockAttribute("ESLanguageLevel").ToString());
            }

            // Special attributes for unlinked instance DBs
            writer.WriteAttributeString(BlockAttribute.GenerationSource.ToString(), GetBlockAttribute(BlockAttribute.GenerationSource).ToString());
            writer.WriteAttributeString(BlockAttribute.OnlyStoredInLoadMemory.ToString(), GetBlockAttribute(BlockAttribute.OnlyStoredInLoadMemory).ToString());

            object connPointGuid = GetExpandoBlockAttribute("ConnPointGuid");
            // An empty GUID counts as "no connection point" and is not written.
            if (!(connPointGuid is null) && connPointGuid.ToString() != Guid.Empty.ToString())
            {
                writer.WriteAttributeString("ConnPointGuid", connPointGuid.ToString());
            }

            object connPointGuidPartner = GetExpandoBlockAttribute("ConnPointGuidPartner");
            if (!(connPointGuidPartner is null) && connPointGuidPartner.ToString() != Guid.Empty.ToString())
            {
                writer.WriteAttributeString("ConnPointGuidPartner", connPointGuidPartner.ToString());
            }
        }

        protected virtual void ExportDatablockTypeInformation(XmlWriter writer)
        {
            writer.WriteAttributeString("Type", GeneralDatablockSourceData.Type.ToString());
            int ofNumber = GeneralDatablockSourceData.OfNumber;
            // IDBFreeAccess is written only if the expando attribute exists, which keeps an unset
            // state distinct from false.
            object isIdbInstance = CoreObject.GetIECPLExpandoData().GetAttribute(InternalUtilities.AsString(BlockAttribute.IDBFreeAccess));
            if (isIdbInstance != null)
            {
                writer.WriteAttributeString(InternalUtilities.AsString(BlockAttribute.IDBFreeAccess), isIdbInstance.ToString());
            }

            writer.WriteAttributeString("OfNumber", ofNumber.ToString());

            IIECPLObject iecplObject = SourceObject;
            // For library sources, apart from program system blocks, the export records the
            // library block's own number and part number, so that import can rebuild the library
            // dependency. Otherwise both fall back to OfNumber.
            if (iecplObject != null && iecplObject.Kind == BlockKind.LibraryBlock && DatablockType.Type != ExternalDatablockType.ProgramSystemBlock)
            {
                // This helps to reconstruct the library dependencies.
                writer.WriteAttributeString("ExportTimeLibBlockNumber", iecplObject.Number.ToString());
                writer.WriteAttributeString("ExportTimeLibBlockPnvName", iecplObject.Name);
                writer.WriteAttributeString("LibraryOriginalPartNumber", iecplObject.PlcLibraryInfo.OriginalPartNumber.ToString());
            }
            else
            {
                writer.WriteAttributeString("ExportTimeLibBlockNumber", ofNumber.ToString());
                if (iecplObject != null)
                {
                    writer.WriteAttributeString("ExportTimeLibBlockPnvName", iecplObject.Name);
                }
                writer.WriteAttributeString("LibraryOriginalPartNumber", ofNumber.ToString());
            }

            if (IsIDB)
            {
                writer.WriteAttributeString("OfName", GeneralDatablockSourceData.OfName);

                // additional guids are needed to identify library elements
                ICoreTypeObjectAttributes typeAttributes = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                // The library GUIDs are written only when both are set, because import uses them
                // only as a pair.
                if (typeAttributes.TypeObjectId != Guid.Empty && typeAttributes.VersionId != Guid.Empty)
                {
                    writer.WriteAttributeString("LibraryTypeGuid", typeAttributes.TypeObjectId.ToString());
                    writer.WriteAttributeString("VersionGuid", typeAttributes.VersionId.ToString());
                }
            }
            else if (GeneralDatablockSourceData.Type.ToBlockHandlingDatablockType().IsArrayDB())
            {
                // An ArrayDB keeps its element type and bounds on the "THIS" member. Only the
                // first dimension's upper bound is exported, formatted invariantly.
                ITypeData typeData = BlockInterface.CreateStructuralView(ViewElements.Members | ViewElements.Types).Children["THIS"].TypeData;
                writer.WriteAttributeString("ArrayDBUpperBound", typeData.ArrayDimensions[0].UpperBound.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("ArrayDBTypeName", typeData.ElementType.DisplayName);
            }
        }

        protected virtual void ExportCompileUnits(XmlWriter writer)
        {
            foreach (ICompileUnitInternal cu in CompileUnits)
            {
                writer.WriteStartElement("CompileUnit");
                writer.WriteAttributeString("Lang", cu.ProgrammingLanguage.ToString());
                writer.WriteAttributeString("Title", cu.Title);
                writer.WriteAttributeString("Comment", cu.Comment);
                writer.WriteAttributeString("ProgrammingContext", cu.ProgrammingContext);

                ICoreAttributes attributes = cu.CoreObject.GetCoreAttributes();
                // The protection flag is written as the inverse of IsUnprotected, so it exports as
                // "True" or "False" for ImportCompileUnit to read.
                writer.WriteAttributeString("Know_How_Protection", (!cu.IsUnprotected).ToString());
                writer.WriteAttributeString("Password", attributes.Password);

                cu.WriteExternalXml(writer);

                writer.WriteEndElement(); //CompileUnit
            }
        }

        /// <summary>
        /// By default this is a NoOp, derivations will override it, if they have a binary format
        /// (e.g. an ECommBlock).
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected virtual void ExportLoadableBinary(XmlWriter writer)
        {
        }

        #endregion

        #region Import

        protected void BaseImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
        {
            #region compatibility patches after format modification in V9
            // Titles and Comments elements come only from non-S7p sources. Each loop advances
            // until its end element and then steps past it.
            if (flags != ImportFlags.S7pImport)
            {
                if (XmlNodeType.Element == reader.NodeType && reader.Name == "Titles")
                {
                    CoreTextAttribute comments = ICoreAttributes.Comment;
                    while (!(XmlNodeType.EndElement == reader.NodeType && "Titles" == reader.Name))
                    {
                        if ("Title" == reader.Name)
                        {
                            ICoreObject category = comments.GetCategory(CoreObject);
                            if (category == null)
                            {
                                // The comment text needs a category before cultures can be
                                // assigned. One is created on demand.
                                category = CommentUtilities.GetOrCreateCategory(CoreObject.Context, false, null);
                                comments.UseCategory(category);
                            }

                            comments[new CultureInfo(reader.GetAttribute("CultureName"))] = reader.GetAttribute("Text");
                        }
                        reader.Read();
                    }
                    reader.Read();
                    ICoreAttributes.Comment = comments;
                }

                if (XmlNodeType.Element == reader.NodeType && reader.Name == "Comments")
                {
                    // Comments replace any existing comment with a fresh categorised text, and
                    // only non-empty lines are added.
                    GeneralBlockSourceData.Comment = CommentUtilities.CreateCategorizedCoreText(CoreObject, true, new RelationId(), null);

                    ICultureManager cultureManager = CommentUtilities.GetCultureManager(CoreObject.Context);
                    while (!(XmlNodeType.EndElement == reader.NodeType && "Comments" == reader.Name))
                    {
                        if ("Comment" == reader.Name)
                        {
                            var culture = new CultureInfo(reader.GetAttribute("CultureName"));
                            // The culture of the comments has to be known by the project.
                            if (!cultureManager.IsUsedCulture(culture))
                            {
                                cultureManager.AddUsedCulture(culture);
                            }
                            // Only add non-empty lines
                            if (!String.IsNullOrEmpty(reader.GetAttribute("Text")))
                            {
                                GeneralBlockSourceData.Comment[culture] = reader.GetAttribute("Text");
                            }
                        }
                        reader.Read();
                    }
                    reader.Read();
                }
            }
            #endregion

            string localVersion;
            Version parsedVersion = null;
            if (XmlNodeType.Element == reader.NodeType && ("ExportVersion" == reader.Name))
            {
                string imVersion = reader.ReadElementContentAsString();
                // Version checks apply only to default imports. Other import flags accept any
                // version, or none.
                if (flags == ImportFlags.Default && !IecplObjectBase.ValidateAssemblyVersion(imVersion, out localVersion))
                {
                    throw new InvalidOperationException("XML file with version " + imVersion + " can't be imported with assembly version " + localVersion + ".");
                }

                // An empty version string leaves parsedVersion null for the post-import step.
                if (!String.IsNullOrEmpty(imVersion))
                {
                    parsedVersion = BlockUtil.TransformXmlExportVersion(imVersion);
                }
            }
            else if (flags == ImportFlags.Default && !IecplObjectBase.ValidateAssemblyVersion("", out localVersion))
            {
                throw new InvalidOperationException("XML files without export version can only be imported with V11.0 increment 6. Current is " + localVersion);
            }

            if (XmlNodeType.Element == reader.NodeType && ("HEADER" == reader.Name))
            {
                ImportHeader(reader, flags);
                reader.Read();   // HEADER
            }

            // The extended header is read without an extra Read here; its importer is expected to
            // leave the reader past the element.
            if (XmlNodeType.Element == reader.NodeType && ("EXTENDED_HEADER" == reader.Name))
            {
                Header.ImportExtendedHeader(reader, flags);
            }

            if (XmlNodeType.Element == reader.NodeType && ("DATABLOCKTYPE" == reader.Name))
            {
                // The type information must be read before the interface, because initialising the
                // interface depends on the source block it resolves.
                ImportDatablockTypeInformation(reader, flags);
                reader.Read();  // DATABLOCKTYPE
            }

            // The interface, compile units and additional data all import under a replacing ident
            // registration, which is disposed at the end of the using block.
            using (IdentManager.Register(IdentManagerRegisterMode.Replace))
            {
                if (XmlNodeType.Element == reader.NodeType && ("Interface" == reader.Name))
                {
                    XmlImportBlockInterface(reader.ReadSubtree(), flags, version, schemaValid, log);
                    reader.Read();   // INTERFACE
                }

                // This deprecated way was used before V9 and to import s7p files
                if ("CompileUnit" == reader.Name)
                {
                    if (XmlNodeType.Element == reader.NodeType && ("CompileUnit" == reader.Name))
                    {
                        ImportCompileUnits(reader, flags);
                        reader.Read();   // COMPILE UNIT
                    }

                    if (XmlNodeType.Element == reader.NodeType && ("AdditionalData" == reader.Name))
                    {
                        ImportAdditionalData(reader, flags);
                        reader.Read();   // ADDITIONALDATA
                    }
                }
                else if ("AdditionalData" == reader.Name)
                {
                    if (XmlNodeType.Element == reader.NodeType && ("AdditionalData" == reader.Name))
                    {
                        ImportAdditionalData(reader, flags);
                        reader.Read();   // ADDITIONALDATA
                    }

                    if (XmlNodeType.Element == reader.NodeType && ("CompileUnit" == reader.Name))
                    {
                        ImportCompileUnits(reader, flags);
                        reader.Read();   // COMPILE UNIT
                    }
                }

                if (XmlNodeType.Element == reader.NodeType && ("LoadableBinary" == reader.Name))
                {
                    ImportLoadableBinary(reader, flags);
                    reader.Read();   // LOADABLE BINARY
                }
            }

            // Post-processing and the system-folder move run only after every part is read, so the
            // resolved source block is available to them.
            PostOperationsAfterImportXml(flags, parsedVersion);

            InstanceDBUtil.MoveToSystemblocksFolder(CoreObject);
            InstanceDBUtil.SynchronizeRootTag(this);
        }

        protected virtual void ImportHeader(XmlReader reader, ImportFlags flags)
        {
            // These extended-type codes map to technology values. Any other code, or one that does
            // not parse, leaves Standard.
            const int technologicalExtendedType = 259;
            const int openControllerExtendedType = 260;

            if (reader.MoveToAttribute("Type"))
            {
                BlockClass bc = (BlockClass)Enum.Parse(typeof(BlockClass), reader.Value);
                SetBlockType(bc);
                ICoreAttributes.Subtype = InternalUtilities.AsString(Blocktype);
            }

            // Technology is reset first, so ExtendedType, then the object kind, then an explicit
            // Technology attribute can each override it in that order of precedence.
            GeneralDatablockSourceData.Technology = DataBlockTechnology.Standard;
            if (reader.MoveToAttribute("ExtendedType"))
            {
                int extendedType;
                int.TryParse(reader.Value, out extendedType);
                if (extendedType == technologicalExtendedType)
                {
                    GeneralDatablockSourceData.Technology = DataBlockTechnology.Technological;
                }
                else if (extendedType == openControllerExtendedType)
                {
                    GeneralDatablockSourceData.Technology = DataBlockTechnology.OpenController;
                }
            }
            else if (CoreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData.FullName))
            {
                GeneralDatablockSourceData.Technology = DataBlockTechnology.Technological;
            }

            // Overwrite technology if it is defined explicitly
            if (reader.MoveToAttribute("Technology"))
            {
                GeneralDatablockSourceData.Technology = (DataBlockTechnology)Enum.Parse(typeof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology), reader.Value);
            }

            ImportSubtype(reader, ImportFlags.Default);

            // Note: Number has to be set immediately as it is required in other import cases (e.g. herein the system objects)
            if (reader.MoveToAttribute("Number"))
            {
                Number = Convert.ToInt32(reader.Value, 10);
            }

            if (reader.MoveToAttribute("AutoNumber"))
            {
                AutoNumber = Convert.ToBoolean(reader.Value);
                if (AutoNumber)
                {
                    SetExpandoBlockAttribute("PreferablyRenumbered", true);
                }
            }
            else
            {
                // Without AutoNumber, converted imports get automatic numbering and others do not.
                AutoNumber = (flags & ImportFlags.ConvertFlag) == ImportFlags.ConvertFlag;
            }

            ImportSignatureMode(reader, flags);

            if (reader.MoveToAttribute("Language"))
            {
                GeneralBlockSourceData.BlockLanguage = (ProgrammingLanguage)Convert.ToInt32(reader.Value);
            }

            ImportTimestamps(reader, flags);

            if (reader.MoveToAttribute("Know_How_Protection") || reader.MoveToAttribute("KnowHowProtection"))
            {
                bool knowHowProtected;
                ProtectionMode protection = ProtectionMode.Protected;

                // Value can be Boolean (in library types & S7p or [Protected | MasterPasswordProtected | KnowHowProtected]
                if (!Boolean.TryParse(reader.Value, out knowHowProtected) && !String.IsNullOrEmpty(reader.Value))
                {
                    protection = (ProtectionMode)Enum.Parse(typeof(ProtectionMode), reader.Value);
                    if (protection == ProtectionMode.Protected || protection == ProtectionMode.MasterPasswordProtected || protection == ProtectionMode.KnowHowProtected)
                    {
                        knowHowProtected = true;
                    }
                }

                if (knowHowProtected)
                {
                    // Converted protected blocks are downgraded to master-password protection
                    // regardless of the mode that was read.
                    if ((flags & ImportFlags.ConvertFlag) == ImportFlags.ConvertFlag)
                    {
                        protection = ProtectionMode.MasterPasswordProtected;
                    }
                }
                else
                {
                    protection = ProtectionMode.Unprotected;
                }

                SetProtection(protection, null);
            }

            if (reader.MoveToAttribute("Password"))
            {
                ICoreAttributes.Password = reader.Value;
            }

            if (reader.MoveToAttribute("LowLatency"))
            {
                bool lowLatency;
                if (Boolean.TryParse(reader.Value.ToLower(CultureInfo.InvariantCulture), out lowLatency))
                {
                    bool isLowLatencyBlock = lowLatency;
                    // True is rejected on PLCs without jitter reduction, and a non-boolean value
                    // is rejected outright. False is always accepted.
                    if (isLowLatencyBlock && !IsLowLatencySupported())
                    {
                        throw new BlockLogicException("LowLatency: Setting this attribute to true is only allowed on PLCs supporting jitter reduction.");
                    }

                    LowLatency = isLowLatencyBlock;
                }
                else
                {
                    throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute LowLatency");
                }
            }
        }

        protected virtual void ImportDatablockTypeInformation(XmlReader reader, ImportFlags flags)
        {
            String ofName = String.Empty;
            string libraryTypeGuid = null;
            string libraryVersionGuid = null;

            // A missing or unparsable Type keeps the current type, and a missing OfNumber keeps
            // the current number.
            ModelDatablockType type = GeneralDatablockSourceData.Type;
            if (reader.MoveToAttribute("Type"))
            {
                if (Enum.TryParse<ModelDatablockType>(reader.Value, out var importedType))
                {
                    type = importedType;
                    GeneralDatablockSourceData.Type = importedType;
                }
            }

            if (reader.MoveToAttribute(InternalUtilities.AsString(BlockAttribute.IDBFreeAccess)))
            {
                if (bool.TryParse(reader.Value, out bool isFreeAccess))
                {
                    SetBlockAttribute(BlockAttribute.IDBFreeAccess, isFreeAccess);
                }
            }

            if (reader.MoveToAttribute("OfNumber"))
            {
                if (Int32.TryParse(reader.Value, out var number))
                {
                    GeneralDatablockSourceData.OfNumber = number;
                }
            }

            // alternative number, which is set really at the source, offNumber could be defaulted to 0 or -1
            int? libraryOriginalPartNumber = null;
            if (reader.MoveToAttribute("ExportTimeLibBlockNumber"))
            {
                string numberStr = reader.Value;
                int number = -1;
                if (Int32.TryParse(numberStr, out number))
                {
                    libraryOriginalPartNumber = number;
                }
            }

            // alternative name, which is set really at the source, ofName could be defaulted to String.Empty
            string libraryOriginalPartName = null;
            if (reader.MoveToAttribute("ExportTimeLibBlockPnvName"))
            {
                libraryOriginalPartName = reader.Value;
            }

            // LibraryOriginalPartNumber defaults to the OfNumber just imported, which matches what
            // the export writes for non-library sources.
            int originalPartNumber = GeneralDatablockSourceData.OfNumber;
            if (reader.MoveToAttribute("LibraryOriginalPartNumber"))
            {
                if (Int32.TryParse(reader.Value, out var number))
                {
                    originalPartNumber = number;
                }
            }

            if (reader.MoveToAttribute("OfName"))
            {
                ofName = reader.Value;
                GeneralDatablockSourceData.OfName = ofName;
            }
            if (reader.MoveToAttribute("LibraryTypeGuid"))
            {
                libraryTypeGuid = reader.Value;
            }
            if (reader.MoveToAttribute("VersionGuid"))
            {
                libraryVersionGuid = reader.Value;
            }

            // ======================================================
            // ofType restricted versions of datablockType
            // ======================================================
            switch (type)
            {
                case ModelDatablockType.SystemDataTypeDB:
                    GeneralDatablockSourceData.OfType = IdentSet.BlockSystemDataType;
                    break;
                case ModelDatablockType.FunctionBlockDB:
                    GeneralDatablockSourceData.OfType = IdentSet.BlockFunctionBlock;
                    break;
                case ModelDatablockType.ProgramSystemBlock:
                    GeneralDatablockSourceData.OfType = IdentSet.BlockProgramSystemBlock;
                    break;
                case ModelDatablockType.ControllerSystemDragging:
                    GeneralDatablockSourceData.OfType = IdentSet.BlockControllerSystemDragging;
                    break;
                case ModelDatablockType.UserDataTypeDB:
                    GeneralDatablockSourceData.OfType = IdentSet.BlockUserDataType;
                    break;
                case ModelDatablockType.Undef:
                    throw new InvalidDataException("Import data block: Invalid type 'Undef'");
            }

            // ==============================
            // instance blocks
            // ==============================
            if (type.ToBlockHandlingDatablockType().IsInstance())
            {
                ICoreObject sourceObject = null;

                // A negative source number is rejected before any lookup.
                if (GeneralDatablockSourceData.OfNumber < 0)
                {
                    throw new InvalidDataException("Import data block: Invalid number");
                }

                if (!String.IsNullOrEmpty(libraryTypeGuid) && (!String.IsNullOrEmpty(libraryVersionGuid)))
                {
                    // The library ids are stored on this DB before the lookup, so they remain even
                    // if a different source is found later. Only the GUID path can throw
                    // InvalidDataException for a missing library type.
                    var typeAttributes = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                    typeAttributes.VersionId = new Guid(libraryVersionGuid);
                    typeAttributes.TypeObjectId = new Guid(libraryTypeGuid);

                    sourceObject = GetReferencedBlockFromLibrary(ofName, libraryTypeGuid, libraryVersionGuid, ControllerTarget);
                }

                if (sourceObject == null)
                {
                    ICoreObject[] sourceObjects = BlockFactory.FindBlockByAddress(CoreObject, GeneralDatablockSourceData.OfType.ToBlockClass(), GeneralDatablockSourceData.OfNumber);

                    if (sourceObjects == null || sourceObjects.Length == 0)
                    {
                        if (string.IsNullOrEmpty(ofName))
                        {
                            InvalidOperationException libBlockNotFoundException = new InvalidOperationException(string.Format("Import data block {0}: Couldn't find type block {1}{2}", Name, GeneralDatablockSourceData.OfType, GeneralDatablockSourceData.OfNumber));
                            // ContinueImport marks the missing type as recoverable. The caller may
                            // carry on, because library blocks can be imported after the DBs.
                            libBlockNotFoundException.Data.Add("ContinueImport", true);
                            throw libBlockNotFoundException;
                        }

                        // Try to find type in library.
                        sourceObject = PLCLibraryService.FindAndCopyLibraryType(ofName, ControllerTarget, LibraryElementNamespace.AutomationSystem, true);
                        if (sourceObject == null)
                        {
                            // Note: this exception is caught in ProModel.ImportXml and may be a false alaram if the library blocks are imported later than the DBs
                            InvalidOperationException libBlockNotFoundException = new InvalidOperationException("Import data block " + Name + ": Couldn't find type block " + ofName);
                            libBlockNotFoundException.Data.Add("ContinueImport", true);
                            throw libBlockNotFoundException;
                        }
                    }
                    else if (sourceObjects.Length > 1)
                    {
                        throw new InvalidOperationException(string.Format("Import data block: Multiple type blocks {0}{1} available.", GeneralDatablockSourceData.OfType, GeneralDatablockSourceData.OfNumber));
                    }
                    else
                    {
                        sourceObject = sourceObjects[0];
                    }
                }

                if (sourceObject == null)
                {
                    throw new InvalidOperationException("Import data block: Couldn't find type block " + ofName);
                }

                /* 1) If the block has been selected from a library the selected replicate is the datatype - no need to resolve the partof-relation.
                   2) Inside the library, the user defined data type is a partOf the IECPLInstructionProxy.
                   3) The user defined data type might be a partOf an IECPLInstruction, which in turn is a partOf an IECPLInstructionProxy. */
                ICoreObject solveReferenceSourceObject = null;
                // A proxy is swapped for its single derived instruction, and the proxy is kept for
                // the copy calls below. Zero or several derivations throw.
                if (sourceObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.FullName))
                {
                    using (ICoreObjectCollection partOfObjects = sourceObject.GetLinkedObjects(
                        Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.IsDerivedFrom,
                        GetLinkedObjectsFlags.ReturnNonCachedObjects))
                    {
                        if (partOfObjects.Count == 0 || partOfObjects.Count > 1)
                        {
                            throw new InvalidOperationException("Import data block: Couldn't find type block " + ofName);
                        }

                        solveReferenceSourceObject = sourceObject;
                        sourceObject = partOfObjects[0];
                    }
                }

                if (sourceObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionData.FullName))
                {
                    using (ICoreObjectCollection possibleTypeObjects = sourceObject.GetLinkedObjects(
                        Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionData.Parts,
                        GetLinkedObjectsFlags.ReturnNonCachedObjects))
                    {
                        if (possibleTypeObjects.Count == 0)
                        {
                            throw new InvalidOperationException("Import data block: Couldn't find type block " + ofName);
                        }

                        VELVOTROLibraryService libService = PLCLibraryService;
                        // Copying a library part needs the proxy. An instruction reached without
                        // one cannot be resolved.
                        if (solveReferenceSourceObject == null)
                        {
                            throw new BlockLogicException("Library type can't be found!");
                        }

                        // The first part matching type, part number, target and context is copied
                        // into the project and renumbered, and the search then stops.
                        foreach (ICoreObject possibleType in possibleTypeObjects)
                        {
                            if (possibleType == null)
                            {
                                continue;
                            }

                            if (!possibleType.MatchesImportInformation(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion.ToBlockHandlingDatablockType(GeneralDatablockSourceData.Type), originalPartNumber, TargetContext, ControllerTarget, libService))
                            {
                                continue;
                            }

                            sourceObject = libService.CopyLibraryPartToProject(possibleType, solveReferenceSourceObject, ControllerTarget, true);

                            PLCLibraryUtilities.RenumberAndRenameLibBlockDuringImport(sourceObject, libraryOriginalPartNumber, libraryOriginalPartName);

                            break;
                        }

                        // handle V10 naming scheme
                        if (sourceObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionData.FullName) && !string.IsNullOrEmpty(ofName))
                        {
                            ICoreObject typeObject = null;
                            // Prefixes of ofName are tried from longest to shortest, down to two
                            // characters, to match parts named by the older scheme. For example,
                            // "ABCD" tries "ABCD", "ABC", then "AB".
                            for (int i = ofName.Length; i > 1; i--)
                            {
                                typeObject = libService.GetPartFromIECPLInstruction(sourceObject, ofName.Substring(0, i), ControllerTarget);
                                if (typeObject != null)
                                {
                                    break;
                                }
                            }

                            if (typeObject != null && typeObject.MatchesImportInformation(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion.ToBlockHandlingDatablockType(GeneralDatablockSourceData.Type), originalPartNumber, TargetContext, ControllerTarget, libService))
                            {
                                sourceObject = libService.CopyLibraryPartToProject(typeObject, solveReferenceSourceObject, ControllerTarget, true);

                                PLCLibraryUtilities.RenumberAndRenameLibBlockDuringImport(sourceObject, libraryOriginalPartNumber, libraryOriginalPartName);
                            }
                        }
                    }
                    // sourceObject was already checked for null above, so this check only catches
                    // a copy call that returned null.
                    if (sourceObject == null)
                    {
                        throw new InvalidOperationException("Import data block: Couldn't find type block " + ofName);
                    }
                }

                var objectType = sourceObject.GetObjectType();
                // Only code blocks, user types, system types and FB templates can be DB sources.
                // Any other kind throws.
                if (objectType.Id == Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.TypeId)
                {
                    sourceObject.AddLink(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.GeneratedByThis, CoreObject);
                }
                else if (objectType.Id == UserTypeData.TypeId || objectType.Id == SystemDatatypeData.TypeId || objectType.Id == FunctionBlockTemplateData.TypeId)
                {
                    sourceObject.AddLink(Siemens.Welrator.Lang.Model.Blocks.DataTypeData.GeneratedByThis, CoreObject);
                    // Data-type sources are renamed but never renumbered, which is what the -1
                    // passes.
                    PLCLibraryUtilities.RenumberAndRenameLibBlockDuringImport(sourceObject, -1, libraryOriginalPartName);
                } 
                else
                {
                    throw new InvalidDataException("Can't create DB of type " + sourceObject.GetObjectType().Name);
                }

                BlockInterface.Initialize(sourceObject, null);

                // complaint attribute set (only here after type is initialized)
                SetBlockAttribute(BlockAttribute.SystemBlock, IecplUtilities.GetIECPLObject(sourceObject).IsSystem);
            }
            else if (type.ToBlockHandlingDatablockType().IsSharedDB())
            {
                BlockInterface.Initialize(null, null);
            }
            else if (type.ToBlockHandlingDatablockType().IsArrayDB())
            {
                // ArrayDBs need optimised access and PLC support. Both are checked before the
                // bound and type name are read.
                if (!OnlySymbolicAccess)
                {
                    throw new InvalidOperationException("Blocks of type ArrayDB are only supported with optimized access");
                }

                if (!InternalFeatureSet.IsArrayDBSupported())
                {
                    throw new InvalidOperationException("Blocks of type ArrayDB are not supported on this PLC");
                }

                int upperBound;
                if (reader.MoveToAttribute("ArrayDBUpperBound"))
                {
                    // int.Parse throws on a malformed bound instead of defaulting it.
                    upperBound = int.Parse(reader.Value);
                }
                else
                {
                    throw new InvalidOperationException("ArrayDB xml import: Missing attribute ArrayDBUpperBound");
                }

                string typename;
                if (reader.MoveToAttribute("ArrayDBTypeName"))
                {
                    typename = reader.Value;
                }
                else
                {
                    throw new InvalidOperationException("ArrayDB xml import: Missing attribute ArrayDBTypeName");
                }

                BlockInterface.InitializeArrayDB(typename, upperBound, false, false, false);
            }
        }

        protected virtual void ImportCompileUnits(XmlReader reader, ImportFlags flags)
        {
            // Sibling CompileUnit elements are read one after another. The loop stops at the first
            // node with another name.
            while (reader.Name == "CompileUnit")
            {
                ImportCompileUnit(reader);
                reader.Read();
            }
        }

        /// <summary>
        /// Imports loadable binary embedded in a block xml
        /// By default this is a NoOp, derivations will override it, if they have a binary format
        /// (e.g. ECommBlock).
        /// </summary>
        /// <param name="reader">The xml reader.</param>
        /// <param name="flags">The import flags.</param>
        protected virtual void ImportLoadableBinary(XmlReader reader, ImportFlags flags)
        {
        }

        protected virtual void ImportAdditionalData(XmlReader reader, ImportFlags flags)
        {
            if (reader["TargetFamily"] != null)
            {
                string targetFamily = reader["TargetFamily"];
                SetExpandoBlockAttribute("TargetFamily", targetFamily);
            }

            if (reader["ESFunctionalityLevel"] != null)
            {
                // Setting arbitary future value for LowLatency and JitterReduction on input (import) so we can set case is >= high
                if (long.TryParse(reader["ESFunctionalityLevel"], out long value))
                    SetExpandoBlockAttribute("ESFunctionalityLevel", 15L); 
            }

            if (reader["ESLanguageLevel"] != null)
            {
                // Setting arbitary future value for LowLatency and JitterReduction on input (import) so we can set case is >= high
                if (long.TryParse(reader["ESLanguageLevel"], out long value))
                    SetExpandoBlockAttribute("ESLanguageLevel", 15L);  
            }

            // Special attributes for instance blocks
            if (reader[BlockAttribute.GenerationSource.ToString()] != null)
            {
                if (Boolean.TryParse(reader[BlockAttribute.GenerationSource.ToString()], out bool generationSource))
                {
                    SetBlockAttribute(BlockAttribute.GenerationSource, generationSource);
                }
            }
            if (reader[BlockAttribute.OnlyStoredInLoadMemory.ToString()] != null)
            {
                if (Boolean.TryParse(reader[BlockAttribute.OnlyStoredInLoadMemory.ToString()], out bool onlyStoredInLoadMemory))
                {
                    SetBlockAttribute(BlockAttribute.OnlyStoredInLoadMemory, onlyStoredInLoadMemory);
                }
            }
            if (reader["ConnPointGuid"] != null)
            {
                if (Guid.TryParse(reader["ConnPointGuid"], out var connPointGuid))
                {
                    SetExpandoBlockAttribute("ConnPointGuid", connPointGuid.ToString());
                }
            }
            if (reader["ConnPointGuidPartner"] != null)
            {
                if (Guid.TryParse(reader["ConnPointGuidPartner"], out var connPointGuidPartner))
                {
                    SetExpandoBlockAttribute("ConnPointGuidPartner", connPointGuidPartner.ToString());
                }
            }
        }

        /// <summary>
        /// A library block in S7p is identified by its type-GUID and target system
        /// If the version-GUID differs from the version-GUID in the s7p, the found library block is returned.
        /// Returns null if there is no matching library block.
        /// </summary>
        /// <param name="typeName">Type name, for error detection.</param>
        /// <param name="libraryTypeGuid">The library type GUID string.</param>
        /// <param name="versionGuid">The library version guid.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>The referenced block.</returns>
        /// <exception cref="System.IO.InvalidDataException">Missing library type</exception>
        private ICoreObject GetReferencedBlockFromLibrary(string typeName, string libraryTypeGuid, string versionGuid, ICoreObject controllerTarget)
        {
            // A null type name is normalised only for the warning and error texts.
            if (string.IsNullOrEmpty(typeName))
            {
                typeName = string.Empty;
            }

            ICoreObject referencedBlock = null;
            var libService = PLCLibraryService;
            string versionGuidKey = "VGUID:" + versionGuid;
            string typeGuidKey = "GUID:" + libraryTypeGuid;
            // The exact version is looked up first, with the type GUID as fallback. A match only
            // by type copies that element and logs a version warning.
            VELVOTROLibraryElement plcLibraryElement = libService.FindPlcLibraryElement(versionGuidKey, ControllerTarget, LibraryElementNamespace.Public);
            if (plcLibraryElement == null)
            {
                plcLibraryElement = libService.FindPlcLibraryElement(typeGuidKey, ControllerTarget, LibraryElementNamespace.Public);
            }

            if (plcLibraryElement != null)
            {
                referencedBlock = libService.CopyPlcLibraryObjectToProject(plcLibraryElement, controllerTarget, true);
                ICoreTypeObjectAttributes attributes = plcLibraryElement.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                if (attributes.VersionId.CompareTo(new Guid(versionGuid)) != 0)
                {
                    // Add warning if the referenced library type has another version
                    string msg = string.Format(CultureInfo.InvariantCulture, "Wrong version {1} for library type {0} - libarary version {2}", typeName, versionGuid, attributes.VersionId);

                    IMessageCell messageCell = FeedbackContext?.LogDirect(MessageClass.Warning, 4711, 1147, new MultiLanguageString(msg), null, false, null);
                    if (messageCell != null)
                    {
                        messageCell.FlushDelayed(FeedbackContext, DisplayStrategy.CellText);
                    }
                }
            }

            // Throwing here rather than returning null means the caller's fallback to address
            // lookup is never reached on this path.
            if (plcLibraryElement == null)
            {
                throw new InvalidDataException("Missing library type " + typeName + " - " + typeGuidKey);
            }

            return referencedBlock;
        }

        private void ImportCompileUnit(XmlReader reader)
        {
            // Stl is the default when no Lang attribute is given. An unknown language name throws
            // from Enum.Parse.
            var language = ProgrammingLanguage.Stl;
            var commentString = String.Empty;
            var titleString = String.Empty;
            var programmingContext = String.Empty;
            int section = 0;
            var isProtected = false;
            var password = string.Empty;
            if (reader.MoveToAttribute("Lang"))
            {
                language = ((ProgrammingLanguage)Enum.Parse(typeof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage), reader.Value));
            }

            if (reader.MoveToAttribute("Title"))
            {
                titleString = reader.Value;
            }

            if (reader.MoveToAttribute("Comment"))
            {
                commentString = reader.Value;
            }

            if (reader.MoveToAttribute("ProgrammingContext"))
            {
                programmingContext = reader.Value;
            }

            // A RefId that does not parse skips this compile unit entirely. Without RefId, section
            // stays 0.
            if (reader.MoveToAttribute("RefId") && !Int32.TryParse(reader.Value, out section))
            {
                return;     // Check output (Invalid attribute)-> Section number expected
            }

            if (reader.MoveToAttribute("Know_How_Protection") && reader.Value.ToLower(CultureInfo.InvariantCulture) == "true")
            {
                isProtected = true;
            }

            if (reader.MoveToAttribute("Password"))
            {
                password = reader.Value;
            }

            // Read the additional xml into the string
            string rawAdditionalXml = string.Empty;
            // Only the first child element is kept as extra XML. The caller's following Read moves
            // on from where ReadOuterXml left the reader.
            reader.MoveToContent();
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                if (XmlNodeType.Element == reader.NodeType)
                {
                    rawAdditionalXml = reader.ReadOuterXml();
                }
            }

            ICompileUnit importData = ((Siemens.Welrator.Lang.Blocks.DOLInternal.ICompileUnitCollectionInternal)CompileUnits).GetBuilderForXmlImport(section)
                .SetTitle(titleString)
                .SetComment(commentString)
                .SetLanguage(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion.ToBlockHandlingLanguage(language))
                .SetProgrammingContext(programmingContext)
                .SetExternalXmlData(rawAdditionalXml)
                .Instance;

            // Units are appended at the end. If insertion is refused, the built core object is
            // deleted so no orphan remains, and protection is not applied.
            if (CompileUnits.InsertCompileUnitAt(CompileUnits.Count, importData))
            {
                Siemens.Automation.ObjectFrame.ProtectionMode protectionMode = isProtected ? ProtectionMode.Protected : ProtectionMode.Unprotected;
                InternalUtilities.SetProtection(importData.CoreObject, protectionMode, password);
            }
            else
            {
                importData.CoreObject.Delete();
            }
        }

        protected virtual bool AllowKnowHowProtection
        {
            get
            {
                // Only shared DBs allow know-how protection by default. Instance and array DBs
                // inherit protection from their source.
                return DatablockType.Type == ExternalDatablockType.SharedDB;
            }
        }

        #endregion
    }
}
