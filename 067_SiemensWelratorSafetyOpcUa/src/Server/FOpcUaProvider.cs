/*
 * Wraps a failsafe OPC UA safety provider core object and exposes its settings as typed
 * properties. Most attributes live in an attribute set that is fetched from ServerModel.BaseModel
 * on every access. Structured values go through Serializer and Core.Blob on write, and through
 * Core.Unblob and Serializer on read. Links to UDTs, blocks and the server interface are read and
 * written through link helpers on the core object. InitProvider copies a complete IProviderData
 * snapshot into storage, and GetAllSafetyRelatedCoreObjects collects the core objects the provider
 * depends on.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    /// <summary>
    /// The debugger shows the text built by DebugString, and nq drops the surrounding quotes.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    internal class FOpcUaProvider : FailsafeObjectBase, IFOpcUaProvider
    {
        /// <summary>
        /// Only the three provider-specific dependencies are null-checked here; coreObject and
        /// failsafeObjectFactory are handed to the base constructor unchanged.
        /// </summary>
        public FOpcUaProvider(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IProviderObjectMapping objectMapping, IFOpcSerializer serializer, IServerModel serverModel)
            : base(coreObject, failsafeObjectFactory)
        {
            ObjectMapping = objectMapping ?? throw new ArgumentNullException(nameof(objectMapping));
            Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            ServerModel = serverModel ?? throw new ArgumentNullException(nameof(serverModel));
        }

        /// <summary>
        /// This is resolved through ServerModel on every use rather than cached, so every attribute
        /// and link access goes through the current BaseModel.
        /// </summary>
        private IBaseModel Core => ServerModel.BaseModel;

        /// <summary>
        /// InitProvider copies mapping strings into this instance field by field rather than
        /// replacing it, so callers holding this object see the new values. The public setter has
        /// no null check, unlike the constructor.
        /// </summary>
        public IProviderObjectMapping ObjectMapping { get; set; }
        public IFOpcSerializer Serializer { get; private set; }
        private IServerModel ServerModel { get; set; }

        /// <summary>
        /// BaseId and BaseIdActive both receive the same newly calculated Guid. The version must be
        /// written last because the BaseId setter resets it to 0. For example, with a calculator
        /// whose Version is 1, this order leaves BaseIdIsGenerated true; writing the version first
        /// would end with 0 and false.
        /// </summary>
        public void SetGenerateBaseId(IBaseIdCalculator baseIdCalculator)
        {
            BaseId = baseIdCalculator.CalculateNewBaseId();
            BaseIdActive = BaseId;
            BaseIdGeneratorVersion = baseIdCalculator.Version;
        }
        /// <summary>
        /// The CPU is looked up from the core object on each access; TryParentGetBlock uses it to
        /// reach the failsafe program.
        /// </summary>
        public IFCpu FCpu => Core.GetFCpu(CoreObject);

        /// <summary>
        /// These two types select which attribute set Core.AttributeSet returns for this core
        /// object.
        /// </summary>
        private Type UnifiedType => typeof(IUaSafetyProviderUaData);
        private Type SpecificType => typeof(IUaSafetyProviderSpecificData);
        /// <summary>
        /// The set is fetched and cast on every property access. If the returned object does not
        /// implement the interface, the direct cast throws InvalidCastException.
        /// </summary>
        private IUaSafetyProviderUaData UnifiedData => (IUaSafetyProviderUaData)Core.AttributeSet(CoreObject, UnifiedType);
        private IUaSafetyProviderSpecificData SpecificData => (IUaSafetyProviderSpecificData)Core.AttributeSet(CoreObject, SpecificType);

        /// <summary>
        /// Each property is written through its own setter, so each write performs that setter's
        /// disposal check and serialization. An exception partway through leaves the earlier values
        /// already stored.
        /// </summary>
        public void InitProvider(IProviderData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            Status = data.Status;
            // BrowseName is stored as the base object's Name, so this renames the provider.
            BrowseName = data.BrowseName;
            NamespaceUri = data.NamespaceUri;
            UaNodeId = data.UaNodeId;
            GlobalNamespaceIndex = data.GlobalNamespaceIndex;
            // The ServerInterface setter first removes the existing link, so a null value here
            // clears the link.
            ServerInterface = data.ServerInterface;
            DiagnosticSafetyDataType = data.DiagnosticSafetyDataType;
            DiagnosticNonSafetyDataType = data.DiagnosticNonSafetyDataType;
            SafetyDataType = data.SafetyDataType;
            NonSafetyDataType = data.NonSafetyDataType;
            IsNonSafetyDataPlaceholderUsed = data.IsNonSafetyDataPlaceholderUsed;
            // The six mapping strings are copied into this provider's own mapping object;
            // data.ObjectMapping itself is not kept.
            ObjectMapping.SafetyData = data.ObjectMapping.SafetyData;
            ObjectMapping.InputSignals = data.ObjectMapping.InputSignals;
            ObjectMapping.NonSafetyData = data.ObjectMapping.NonSafetyData;
            ObjectMapping.OutputSignals = data.ObjectMapping.OutputSignals;
            ObjectMapping.SafetyProviderId = data.ObjectMapping.SafetyProviderId;
            ObjectMapping.SafetyBaseId = data.ObjectMapping.SafetyBaseId;
            ProviderId = data.ProviderId;
            ProviderIdActive = data.ProviderIdActive;
            // BaseId has to be assigned before BaseIdGeneratorVersion, because its setter zeroes
            // the version. If data carries version 1 and the order were swapped, the stored
            // version would end up 0.
            BaseId = data.BaseId;
            BaseIdGeneratorVersion = data.BaseIdGeneratorVersion;
            // BaseIdActive is copied independently, so it may differ from BaseId after
            // initialisation.
            BaseIdActive = data.BaseIdActive;
            ProviderLevel = data.ProviderLevel;
            StructureSignature = data.StructureSignature;
            StructureSignatureImplicit = data.StructureSignatureImplicit;
            StructureSignatureVersion = data.StructureSignatureVersion;
            StructureIdentifier = data.StructureIdentifier;
            StructureIdentifierImplicit = data.StructureIdentifierImplicit;
            ProviderDelay = data.ProviderDelay;
            ServerImplemented = data.ServerImplemented;
            PubSubImplemented = data.PubSubImplemented;
        }

        #region Attributes

        /// <summary>
        /// The status is kept as a serialized blob. Reads unblob and deserialize it, and writes
        /// serialize and blob the value in the reverse order.
        /// </summary>
        public IProviderStatus Status
        {
            get
            {
                CheckForDisposed();
                var status = Core.Unblob(UnifiedData.DataStatus);
                return Serializer.DeserializeStatus(status);
            }
            set
            {
                CheckForDisposed();
                UnifiedData.DataStatus = Core.Blob(Serializer.SerializeStatus(value));
            }
        }

        public uint ProviderId
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.ProviderId;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.ProviderId = value;
            }
        }

        public uint ProviderIdActive
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.ProviderIdActive;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.ProviderIdActive = value;
            }
        }

        /// <summary>
        /// Any direct assignment here marks the BaseId as not generated; only SetGenerateBaseId
        /// restores a non-zero generator version afterwards.
        /// </summary>
        public Guid BaseId
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.BaseId;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.BaseId = value;
                // Set it only after the BaseId value because an uninitialized or overwritten value shows a generated BaseId, otherwise not
                BaseIdGeneratorVersion = 0;
            }
        }

        /// <summary>
        /// True only when the stored version is exactly 1. A value of 0, which the BaseId setter
        /// writes, or any other number yields false.
        /// </summary>
        public bool BaseIdIsGenerated
        {
            get
            {
                CheckForDisposed();
                return BaseIdGeneratorVersion == 1u;
            }
        }

        /// <summary>
        /// Written by SetGenerateBaseId, by InitProvider and, as 0, by the BaseId setter.
        /// </summary>
        public uint BaseIdGeneratorVersion
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.BaseIdGeneratorVersion;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.BaseIdGeneratorVersion = value;
            }
        }

        /// <summary>
        /// Stored separately from BaseId, and setting it leaves BaseIdGeneratorVersion unchanged;
        /// only SetGenerateBaseId assigns both to the same value.
        /// </summary>
        public Guid BaseIdActive
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.BaseIdActive;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.BaseIdActive = value;
            }
        }

        /// <summary>
        /// There is no separate storage: it reads and writes the inherited Name, which DebugString
        /// also prints.
        /// </summary>
        public string BrowseName
        {
            get
            {
                CheckForDisposed();
                return Name;
            }
            set
            {
                CheckForDisposed();
                Name = value;
            }
        }

        public string NamespaceUri
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.NamespaceUri;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.NamespaceUri = value;
            }
        }

        /// <summary>
        /// The node id is stored as a blob in the GenericNodeId attribute, using the NodeIdBase
        /// serializer methods in both directions.
        /// </summary>
        public NodeId UaNodeId
        {
            get
            {
                CheckForDisposed();
                return Serializer.DeserializeNodeIdBase(Core.Unblob(UnifiedData.GenericNodeId));
            }
            set
            {
                CheckForDisposed();
                UnifiedData.GenericNodeId = Core.Blob(Serializer.SerializeNodeIdBase(value));
            }
        }

        /// <summary>
        /// This is the only property backed by the specific attribute set; all the others use the
        /// unified set.
        /// </summary>
        public int GlobalNamespaceIndex
        {
            get
            {
                CheckForDisposed();
                return SpecificData.GlobalNamespaceIndex;
            }
            set
            {
                CheckForDisposed();
                SpecificData.GlobalNamespaceIndex = value;
            }
        }

        /// <summary>
        /// Like the structure signatures, data types and implementation flags below, this has a
        /// private setter, so outside this class it changes only through InitProvider.
        /// </summary>
        public uint ProviderDelay
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.ProviderDelay;
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.ProviderDelay = value;
            }
        }

        /// <summary>
        /// The four structured data type properties share this pattern: each is kept as its own
        /// blob attribute and rebuilt through DeserializeStructure on every read.
        /// </summary>
        public OpcUaStructuredDataType SafetyDataType
        {
            get
            {
                CheckForDisposed();
                var serializedPlPrimitive = Core.Unblob(UnifiedData.SafetyDataType);
                return Serializer.DeserializeStructure(serializedPlPrimitive);
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.SafetyDataType = Core.Blob(Serializer.SerializeStructure(value));
            }
        }

        public uint StructureSignature
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.StructureSignature;
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.StructureSignature = value;
            }
        }

        public uint StructureSignatureImplicit
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.StructureSignatureImplicit;
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.StructureSignatureImplicit = value;
            }
        }

        /// <summary>
        /// Unlike StructureSignature, both structure identifiers have public setters and can be
        /// changed outside InitProvider.
        /// </summary>
        public string StructureIdentifier
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.StructureIdentifier;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.StructureIdentifier = value;
            }
        }

        public string StructureIdentifierImplicit
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.StructureIdentifierImplicit;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.StructureIdentifierImplicit = value;
            }
        }

        public bool PubSubImplemented
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.PubSubImplemented;
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.PubSubImplemented = value;
            }
        }

        public bool ServerImplemented
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.ServerImplemented;
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.ServerImplemented = value;
            }
        }

        public OpcUaStructuredDataType NonSafetyDataType
        {
            get
            {
                CheckForDisposed();
                var serializedPlPrimitive = Core.Unblob(UnifiedData.NonSafetyDataType);
                return Serializer.DeserializeStructure(serializedPlPrimitive);
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.NonSafetyDataType = Core.Blob(Serializer.SerializeStructure(value));
            }
        }

        public OpcUaStructuredDataType DiagnosticSafetyDataType
        {
            get
            {
                CheckForDisposed();
                var serializedPlPrimitive = Core.Unblob(UnifiedData.DiagnosticSafetyDataType);
                return Serializer.DeserializeStructure(serializedPlPrimitive);
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.DiagnosticSafetyDataType = Core.Blob(Serializer.SerializeStructure(value));
            }
        }

        public OpcUaStructuredDataType DiagnosticNonSafetyDataType
        {
            get
            {
                CheckForDisposed();
                var serializedPlPrimitive = Core.Unblob(UnifiedData.DiagnosticNonSafetyDataType);
                return Serializer.DeserializeStructure(serializedPlPrimitive);
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.DiagnosticNonSafetyDataType = Core.Blob(Serializer.SerializeStructure(value));
            }
        }

        public bool IsNonSafetyDataPlaceholderUsed
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.IsNonSafetyDataPlaceholderUsed;
            }
            private set
            {
                CheckForDisposed();
                UnifiedData.IsNonSafetyDataPlaceholderUsed = value;
            }
        }

        /// <summary>
        /// The signature version is stored as a ushort in the unified attribute set, next to the
        /// uint StructureSignature values.
        /// </summary>
        public ushort StructureSignatureVersion
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.StructureSignatureVersion;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.StructureSignatureVersion = value;
            }
        }


        public byte ProviderLevel
        {
            get
            {
                CheckForDisposed();
                return UnifiedData.ProviderLevel;
            }
            set
            {
                CheckForDisposed();
                UnifiedData.ProviderLevel = value;
            }
        }
        #endregion

        #region Links
        // UserSafetyData
        public bool HasSafetyDataUdt => TryGetSafetyDataUdt(out _);
        /// <summary>
        /// The getter ignores the bool result and returns whatever TryGetSafetyDataUdt leaves in
        /// its out value. The setter hands the value straight to SetLinkedObject under the same
        /// link name.
        /// </summary>
        public IUdt SafetyDataUdt
        {
            get
            {
                CheckForDisposed();
                TryGetSafetyDataUdt(out var udt);
                return udt;
            }
            set
            {
                CheckForDisposed();
                Core.SetLinkedObject(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToUserTypeData, value);
            }
        }

        //  InputSignals
        public bool HasInputSignalsUdt => TryGetInputSignalsDataUdt(out _);
        /// <summary>
        /// This follows the same pattern as SafetyDataUdt but uses the ProviderToInputSignalsUdt
        /// link.
        /// </summary>
        public IUdt InputSignalsUdt
        {
            get
            {
                CheckForDisposed();
                TryGetInputSignalsDataUdt(out var udt);
                return udt;
            }
            set
            {
                CheckForDisposed();
                Core.SetLinkedObject(CoreObject, SafetyOverOpcUaProvider.ProviderToInputSignalsUdt, value);
            }
        }

        // UserNonSafetyData
        public bool HasNonSafetyDataUdt => TryGetNonSafetyDataUdt(out _);
        /// <summary>
        /// This uses the SafetyOverOpcUaProviderToNonSafetyUserTypeData link; DebugString reads it
        /// together with SafetyDataUdt to form the schema selector.
        /// </summary>
        public IUdt NonSafetyDataUdt
        {
            get
            {
                CheckForDisposed();
                TryGetNonSafetyDataUdt(out var udt);
                return udt;
            }
            set
            {
                CheckForDisposed();
                Core.SetLinkedObject(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToNonSafetyUserTypeData, value);
            }
        }

        // OutputSignals
        public bool HasOutputSignalsUdt => TryGetOutputSignalsUdt(out _);
        /// <summary>
        /// This is read and written through the ProviderToOutputSignalsUdt link.
        /// </summary>
        public IUdt OutputSignalsDataUdt
        {
            get
            {
                CheckForDisposed();
                TryGetOutputSignalsUdt(out var udt);
                return udt;
            }
            set
            {
                CheckForDisposed();
                Core.SetLinkedObject(CoreObject, SafetyOverOpcUaProvider.ProviderToOutputSignalsUdt, value);
            }
        }

        /// <summary>
        /// The four helpers differ only in the link name they pass. Both the Has properties and the
        /// UDT getters are built on them.
        /// </summary>
        private bool TryGetSafetyDataUdt(out IUdt udt)
        {
            return Core.TryGetLinkedObject(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToUserTypeData, out udt);
        }
        private bool TryGetInputSignalsDataUdt(out IUdt udt)
        {
            return Core.TryGetLinkedObject(CoreObject, SafetyOverOpcUaProvider.ProviderToInputSignalsUdt, out udt);
        }
        private bool TryGetNonSafetyDataUdt(out IUdt udt)
        {
            return Core.TryGetLinkedObject(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToNonSafetyUserTypeData, out udt);
        }
        private bool TryGetOutputSignalsUdt(out IUdt udt)
        {
            return Core.TryGetLinkedObject(CoreObject, SafetyOverOpcUaProvider.ProviderToOutputSignalsUdt, out udt);
        }

        /// <summary>
        /// These checks look for a linked object of the given block type under each link name; the
        /// matching properties below fetch the same links wrapped as schema or instance interfaces.
        /// </summary>
        public bool HasSchema => Core.HasLinkedObject<IFFunctionBlock>(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverFunctionBlock);
        public bool HasDiagnosticSchema => Core.HasLinkedObject<IFFunctionBlock>(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToDiagnosticFunctionBlock);
        public bool HasInstance => Core.HasLinkedObject<IFInstanceDataBlock>(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverInstanceDataBlock);

        /// <summary>
        /// The function block behind the cover link is returned as an IFOpcUaProviderSchema; the
        /// diagnostic schema and the instance use their own link names.
        /// </summary>
        public IFOpcUaProviderSchema Schema => Core.GetLinkedBlock<IFOpcUaProviderSchema, IFFunctionBlock>(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverFunctionBlock);
        public IFOpcUaDiagnosticProviderSchema DiagnosticSchema => Core.GetLinkedBlock<IFOpcUaDiagnosticProviderSchema, IFFunctionBlock>(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToDiagnosticFunctionBlock);
        public IFOpcUaProviderInstance Instance => Core.GetLinkedBlock<IFOpcUaProviderInstance, IFInstanceDataBlock>(CoreObject, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverInstanceDataBlock);

        //  ServerInterface
        public bool HasServerInterface => TryGetServerInterface(out _);
        /// <summary>
        /// The getter returns null when no server interface is linked, because
        /// TryGetServerInterface reports success only for a non-null object.
        /// </summary>
        public ICoreObject ServerInterface
        {
            get
            {
                CheckForDisposed();
                TryGetServerInterface(out var coreObject);
                return coreObject;
            }
            set
            {
                CheckForDisposed();
                // Remove the link to keep the 1:0..1 multiplicity
                CoreObject.RemoveLinks(SafetyOverOpcUaProvider.ProviderToServerInterface);
                // A null value leaves the provider with no server interface link, since the old
                // one was already removed.
                if (value != null)
                {
                    CoreObject.AddLink(SafetyOverOpcUaProvider.ProviderToServerInterface, value);
                }
            }
        }
        #endregion

        #region ISchemaProperties

        /// <summary>
        /// Unlike the attributes above, this is a plain auto-property. It is not written to the
        /// attribute sets and InitProvider does not set it, so its value lives only in this wrapper
        /// instance.
        /// </summary>
        public bool IsSafetyDataDirectlyDerivedFromSafetyDataStructure { get; set; }

        #endregion

        #region ServerInterface

        /// <summary>
        /// This calls GetLinkedObject on the core object directly, not a Core helper, and treats
        /// any non-null result as success.
        /// </summary>
        private bool TryGetServerInterface(out Siemens.Automation.ObjectFrame.ICoreObject coreObject)
        {
            coreObject = CoreObject.GetLinkedObject(SafetyOverOpcUaProvider.ProviderToServerInterface);
            return coreObject != null;
        }

        #endregion

        #region IRelatedFOjects

        /// <summary>
        ///   Gets all CoreObjects that are related to this FOpcUaProvider because they are referenced by any of its UDTs
        /// </summary>
        /// <returns>
        ///   all CoreObjects that are related to this FOpcUaProvider (contained in any of its UDTs)
        /// </returns>
        public IEnumerable<ICoreObject> GetAllSafetyRelatedCoreObjects()
        {
            // The set removes duplicates. For example, if the safety and non-safety UDTs wrap the
            // same core object, it appears once.
            var coreObjects = new HashSet<ICoreObject>();
            // UDT getters for missing links can yield null, and those entries are filtered out
            // before extraction.
            var userTypeObjects = new IUdt[] { SafetyDataUdt, NonSafetyDataUdt, InputSignalsUdt, OutputSignalsDataUdt};

            foreach(var udt in userTypeObjects.Where(u => u!=null))
            {
                coreObjects.Add(udt.ExtractEncapsulatedCoreObject());
            }
            // All six mapping strings are resolved, including the base id and provider id
            // mappings. Null or empty strings are skipped, and strings that do not resolve to a
            // block are dropped without error.
            var mappingStrings = new[] { ObjectMapping.SafetyData, ObjectMapping.NonSafetyData, ObjectMapping.InputSignals, ObjectMapping.OutputSignals, ObjectMapping.SafetyBaseId, ObjectMapping.SafetyProviderId };

            foreach(var mapping in mappingStrings.Where(m => !string.IsNullOrEmpty(m)))
            {
                if (TryParentGetBlock(mapping, out var parentForMapping))
                {
                    coreObjects.Add(parentForMapping);
                }
            }
            // The provider's own core object is always added, so the result is never empty even
            // when no UDT or mapping resolves.
            coreObjects.Add(CoreObject);

            return coreObjects;
        }

        /// <summary>
        /// The mapping string is looked up as a data member of the failsafe program, and the result
        /// is the block that holds that member, not the member itself. It returns false with a null
        /// coreObject when the member is not found or has no block.
        /// </summary>
        private bool TryParentGetBlock(string mappingString, out ICoreObject coreObject)
        {
            coreObject = null;
            // FCpu and its program are resolved again for every mapping string passed in.
            if (FCpu.FailsafeProgram.TryFindDataMember(mappingString, out var idm) && idm.HasBlock)
            {
                coreObject = idm.Block.ExtractEncapsulatedCoreObject();
            }
            return coreObject != null;
        }
        #endregion

        /// <summary>
        /// Missing UDTs print as "--". The schema selector joins both UDT instance ids with an
        /// underscore, and a missing side prints as empty text; for example, ids 5 and none give
        /// "SchemaSelector=5_".
        /// </summary>
        protected override string DebugString()
        {
            var sb = new StringBuilder();
            sb.Append(GetType().GetCompactName());
            sb.Append(" Name=" + Name);
            sb.Append(" SafetyData=" + (SafetyDataUdt?.Name ?? "--"));
            sb.Append(" NonSafetyData=" + (NonSafetyDataUdt?.Name ?? "--"));
            sb.Append($" SchemaSelector={SafetyDataUdt?.InstanceId}_{NonSafetyDataUdt?.InstanceId}");
            sb.Append($" InstanceId={InstanceId}");
            // Each display deserializes the stored node id blob again through UaNodeId.
            sb.Append($" NodeId={UaNodeId}");
            return sb.ToString();
        }

    }
}
