namespace Siemens.Welrator.Safety.OpcUa.Client
{
  using global::OpcUa.Itf.Interfaces.PublicDomainObjects;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.OpcUa.Base.Types;
  using Siemens.Welrator.Safety.Interface.Extensions;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Model;
  using Siemens.Welrator.Safety.OpcUa.Base;
  using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using System.Text;

  /// <summary>
  /// Instance of the FOpcUaConsumer class, inheriting the FailsafeObjectBase class.
  /// </summary>
  [DebuggerDisplay("{DebugString(),nq}")]
  internal class FOpcUaConsumer : FailsafeObjectBase, IFOpcUaConsumer
  {
    /// <summary>
    /// Gets the serializer.
    /// </summary>
    public IFOpcSerializer Serializer { get; private set; }

    /// <summary>
    /// The client model the current object belongs to.
    /// </summary>
    private IClientModel ClientModel { get; set; }

    /// <summary>
    /// Initializes a new instance of the FOpcUaConsumer class.
    /// </summary>
    public FOpcUaConsumer(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IFOpcSerializer serializer, IClientModel clientModel) : base(coreObject, failsafeObjectFactory)
    {
      // Both dependencies are required because nearly every property goes through the serializer
      // or the client model; failing here keeps a half-built consumer from existing.
      this.Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
      this.ClientModel = clientModel ?? throw new ArgumentNullException(nameof(clientModel));
    }

    /// <summary>
    /// Initializes base data.
    /// </summary>
    /// <param name="baseData">Data to initialize consumer.</param>
    /// <param name="listDataNodeName">Name of the list that is associated with this consumer.</param>
    /// <param name="list">List that is associated with this consumer.</param>
    public void InitConsumer(IBaseData baseData, string listDataNodeName, ICoreObject list)
    {
      // The null check must come before the cast below, which would otherwise throw a
      // NullReferenceException on the first member access.
      if (baseData == null)
      {
        throw new ArgumentNullException(nameof(baseData));
      }

      // This is a hard cast, so any base data that is not provider data fails with an
      // InvalidCastException before anything is written.
      IProviderData providerData = (IProviderData)baseData;

      // Origin data
      this.OriginNodeId = providerData.UaNodeId;
      this.OriginNamespaceUri = providerData.NamespaceUri;
      this.OriginStatus = providerData.Status;
      this.OriginServerImplemented = providerData.ServerImplemented;

      this.OriginSafetyDataType = providerData.SafetyDataType;
      this.OriginNonSafetyDataType = providerData.NonSafetyDataType;
      this.OriginDiagnosticSafetyDataType = providerData.DiagnosticSafetyDataType;
      this.OriginDiagnosticNonSafetyDataType = providerData.DiagnosticNonSafetyDataType;

      // The active provider and base IDs start equal to the configured ones. Only the setters
      // further down can make them differ.
      this.ProviderId = providerData.ProviderId;
      this.ProviderIdActive = providerData.ProviderId;
      this.BaseId = providerData.BaseId;
      this.BaseIdActive = providerData.BaseId;
      this.ProviderLevel = providerData.ProviderLevel;
      this.StructureSignature = providerData.StructureSignature;
      this.StructureSignatureVersion = providerData.StructureSignatureVersion;
      this.StructureIdentifier = providerData.StructureIdentifier;
      this.IsNonSafetyDataPlaceholderUsed = providerData.IsNonSafetyDataPlaceholderUsed;
      this.StructureIdentifierImplicit = providerData.StructureIdentifierImplicit;
      this.StructureSignatureImplicit = providerData.StructureSignatureImplicit;
      this.SafetyDataType = providerData.SafetyDataType;
      this.NonSafetyDataType = providerData.NonSafetyDataType;

      // These are the consumer's own defaults, not copied from the provider. ConsumerTimeout
      // 2,500,000 gives ConsumerTimeoutMillis 2,500. ErrorIntervalLimit 600 gives
      // ErrorIntervalLimitMillis 36,000,000.
      this.ConsumerTimeout = 2500000;
      this.OperatorAckNecessary = true;
      this.ErrorIntervalLimit = 600;
      this.ClientImplemented = true;
      this.PubSubImplemented = false;

      this.GlobalNamespaceIndex = providerData.GlobalNamespaceIndex;
      this.NamespaceUri = providerData.NamespaceUri;
      // A fresh random consumer ID is drawn on every InitConsumer call. It must be written before
      // ConsumerIdActive is set, because the next line reads it back from storage.
      this.ConsumerIdConfigured = InitConsumerIdConfigured();
      this.ConsumerIdActive = this.ConsumerIdConfigured;
      // List is assigned last. Its setter also links the client interface, taking it from the same
      // object.
      this.ListDataNodeName = listDataNodeName;
      this.List = list;
    }

    #region LINKED OBJECTS AND PARENTS

    /// <summary>
    /// Gets Base FB Model
    /// </summary>
    private IBaseModel BaseModel
    {
      // This is resolved through the client model on every access, so it always reflects the
      // model's current base model.
      get
      {
        return this.ClientModel.BaseModel;
      }
    }

    /// <summary>
    /// Gets FCpu object.
    /// </summary>
    public IFCpu FCpu
    {
      get
      {
        // The CPU is looked up from the core object each time, not cached.
        return this.BaseModel.GetFCpu(this.CoreObject);
      }
    }

    #endregion

    #region ATTRIBUTE SETS

    /// <summary>
    /// Gets unified data type.
    /// </summary>
    private Type UnifiedDataType
    {
      get
      {
        return typeof(IUaSafetyConsumerUaData);
      }
    }

    /// <summary>
    /// Gets specific data type.
    /// </summary>
    private Type SpecificDataType
    {
      get
      {
        return typeof(IUaSafetyConsumerSpecificData);
      }
    }

    /// <summary>
    /// Gets origin data type.
    /// </summary>
    private Type OriginDataType
    {
      get
      {
        return typeof(IUaSafetyProviderUaData);
      }
    }

    /// <summary>
    /// Gets unified data.
    /// </summary>
    private IUaSafetyConsumerUaData UnifiedData
    {
      get
      {
        // Each attribute-set property fetches the set afresh from the base model. Writes go
        // straight to the stored object and no local copy is kept.
        return (IUaSafetyConsumerUaData)this.BaseModel.AttributeSet(this.CoreObject, this.UnifiedDataType);
      }
    }

    /// <summary>
    /// Gets specific data.
    /// </summary>
    private IUaSafetyConsumerSpecificData SpecificData
    {
      get
      {
        return (IUaSafetyConsumerSpecificData)this.BaseModel.AttributeSet(this.CoreObject, this.SpecificDataType);
      }
    }

    /// <summary>
    /// Gets origin data.
    /// </summary>
    private IUaSafetyProviderUaData OriginData
    {
      get
      {
        // Origin data lives in a provider-typed attribute set on the consumer's own core object.
        return (IUaSafetyProviderUaData)this.BaseModel.AttributeSet(this.CoreObject, this.OriginDataType);
      }
    }

    /// <summary>
    /// Gets or sets GenericNodeId as NodeId structure.
    /// </summary>
    public NodeId OriginNodeId
    {
      get
      {
        this.CheckForDisposed();
        // Node IDs are stored as blobs. Reading unblobs and then deserializes, so each get returns
        // a newly built NodeId.
        return this.Serializer.DeserializeNodeIdBase(this.BaseModel.Unblob(this.OriginData.GenericNodeId));
      }
      private set
      {
        this.CheckForDisposed();
        // Writing serializes the value and then blobs it. This is the exact reverse of the getter.
        this.OriginData.GenericNodeId = this.BaseModel.Blob(this.Serializer.SerializeNodeIdBase(value));
      }
    }

    /// <summary>
    /// Gets or sets NamespaceUri as string.
    /// </summary>
    public string OriginNamespaceUri
    {
      get
      {
        this.CheckForDisposed();
        return this.OriginData.NamespaceUri;
      }
      set
      {
        this.CheckForDisposed();
        this.OriginData.NamespaceUri = value;
      }
    }

    /// <summary>
    /// Gets or sets Status as BaseData Status structure.
    /// </summary>
    public IProviderStatus OriginStatus
    {
      get
      {
        this.CheckForDisposed();
        // The status is stored as a serialized blob, like the node ID.
        return this.Serializer.DeserializeStatus(this.BaseModel.Unblob(this.OriginData.DataStatus));
      }
      set
      {
        this.CheckForDisposed();
        this.OriginData.DataStatus = this.BaseModel.Blob(this.Serializer.SerializeStatus(value));
      }
    }

    /// <summary>
    /// Gets or sets whether the server has implemented the provider.
    /// </summary>
    public bool OriginServerImplemented
    {
      get
      {
        this.CheckForDisposed();
        return this.OriginData.ServerImplemented;
      }
      set
      {
        this.CheckForDisposed();
        this.OriginData.ServerImplemented = value;
      }
    }

    /// <summary>
    /// Gets or sets global namespace index.
    /// </summary>
    public Int32 GlobalNamespaceIndex
    {
      get
      {
        this.CheckForDisposed();
        return this.SpecificData.GlobalNamespaceIndex;
      }
      set
      {
        this.CheckForDisposed();
        this.SpecificData.GlobalNamespaceIndex = value;
      }
    }

    /// <summary>
    /// Gets or sets unique ID of the provider.
    /// </summary>
    public UInt32 ProviderId
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.ProviderId;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.ProviderId = value;
      }
    }

    /// <summary>
    /// Gets or sets base version ID and global unique ID of this object.
    /// </summary>
    public Guid BaseId
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.BaseId;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.BaseId = value;
      }
    }

    /// <summary>
    /// Gets browse name as string.
    /// </summary>
    public string BrowseName
    {
      get
      {
        this.CheckForDisposed();
        // The browse name is the object's own name. It has no attribute of its own.
        return base.Name;
      }
    }

    /// <summary>
    /// Gets or sets node id namespace uri as string.
    /// </summary>
    public string NamespaceUri
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.NamespaceUri;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.NamespaceUri = value;
      }
    }

    /// <summary>
    /// Gets or sets name of the referenced instance.
    /// </summary>
    public string ConsumerIdbName
    {
      get
      {
        this.CheckForDisposed();
        // When no response instance is linked, the name is empty rather than null. All mapping
        // paths then start directly with the dot suffix.
        string idbName = string.Empty;
        if (this.HasResponseInstance)
        {
          idbName = this.ResponseInstance.Name;
        }

        return idbName;
      }
      set
      {
        this.CheckForDisposed();
        // When no response instance is linked, the value is silently dropped.
        if (this.HasResponseInstance)
        {
          this.ResponseInstance.Name = value;
        }
      }
    }

    /// <summary>
    /// Gets IsNonSafetyDataPlaceholderUsed.
    /// </summary>
    public bool IsNonSafetyDataPlaceholderUsed
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.IsNonSafetyDataPlaceholderUsed;
      }

      private set
      {
        this.CheckForDisposed();
        this.UnifiedData.IsNonSafetyDataPlaceholderUsed = value;
      }
    }

    /// <summary>
    /// Gets or sets structure identifier as string.
    /// </summary>
    public string StructureIdentifier
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.StructureIdentifier;
      }

      internal set
      {
        this.CheckForDisposed();
        this.UnifiedData.StructureIdentifier = value;
      }
    }

    /// <summary>
    /// Gets or sets implicit structure identifier as string.
    /// </summary>
    public string StructureIdentifierImplicit
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.StructureIdentifierImplicit;
      }

      private set
      {
        this.CheckForDisposed();
        this.UnifiedData.StructureIdentifierImplicit = value;
      }
    }

    /// <summary>
    /// Gets or sets the signature of the data as an integer. By checking the structure signatures, the consumer determines
    /// whether the provider can supply the safety data to be decoded.
    /// </summary>
    public UInt32 StructureSignature
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.StructureSignature;
      }

      internal set
      {
        this.CheckForDisposed();
        this.UnifiedData.StructureSignature = value;
      }
    }

    /// <summary>
    /// Gets or sets the signature implicit of the data as an integer.
    /// </summary>
    public UInt32 StructureSignatureImplicit
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.StructureSignatureImplicit;
      }

      private set
      {
        this.CheckForDisposed();
        this.UnifiedData.StructureSignatureImplicit = value;
      }
    }

    /// <summary>
    /// Gets or sets SafetyDataType as OpcUaStructuredDataType structure.
    /// </summary>
    public OpcUaStructuredDataType SafetyDataType
    {
      get
      {
        this.CheckForDisposed();
        // The data type structures round-trip through the serializer on every access. Changing a
        // returned structure does not change the stored one until it is set again.
        return this.Serializer.DeserializeStructure(this.BaseModel.Unblob(this.UnifiedData.SafetyDataType));
      }
      private set
      {
        this.CheckForDisposed();
        this.UnifiedData.SafetyDataType = this.BaseModel.Blob(this.Serializer.SerializeStructure(value));
      }
    }

    /// <summary>
    /// Gets or sets NonSafetyDataType as OpcUaStructuredDataType structure.
    /// </summary>
    public OpcUaStructuredDataType NonSafetyDataType
    {
      get
      {
        this.CheckForDisposed();
        return this.Serializer.DeserializeStructure(this.BaseModel.Unblob(this.UnifiedData.NonSafetyDataType));
      }
      private set
      {
        this.CheckForDisposed();
        this.UnifiedData.NonSafetyDataType = this.BaseModel.Blob(this.Serializer.SerializeStructure(value));
      }
    }

    #endregion

    #region IMPLICIT MAPPING

    /// <summary>
    /// Update UDT from Mapped IDBs
    /// </summary>
    public void UpdateMapping()
    {
      // The return values are ignored. When a lookup fails, the out UDT is null, so a missing or
      // non-UDT mapping results in null being passed to the setter below.
      this.TryGetUdt(this.FCpu, this.SafetyDataMapping, out IUdt safetydataUDT);
      this.TryGetUdt(this.FCpu, this.NonSafetyMapping, out IUdt nonSafetydataUDT);

      // The link is written only when the resolved UDT differs from the one already linked. This
      // avoids needless rewrites of an unchanged link.
      if (this.SafetyDataUdt != safetydataUDT)
      {
        this.SetSafetyDataUdt(safetydataUDT);
      }

      if (this.NonSafetyDataUdt != nonSafetydataUDT)
      {
        this.SetNonSafetyDataUdt(nonSafetydataUDT);
      }
    }

    /// <summary>
    /// Try get UDT from string mapping
    /// </summary>
    private bool TryGetUdt(IFCpu fCpu, string mapping, out IUdt udt)
    {
      // The out value is null on every path that returns false.
      udt = null;
      // The lookup needs a non-empty path, an existing member in the failsafe program, and a
      // member that is a UDT. Any miss yields false.
      if (!string.IsNullOrEmpty(mapping) && fCpu.FailsafeProgram.TryFindDataMember(mapping, out IFDataMember dataMember)
        && dataMember.IsUdt)
      {
        udt = dataMember?.Udt;
        return true;
      }

      return false;
    }

    #endregion

    #region Mapped IDBs

    /// <summary>
    /// Gets SafetyDataMapping.
    /// </summary>
    public string SafetyDataMapping
    {
      get
      {
        this.CheckForDisposed();
        // The mapping paths are built from the response instance name plus a fixed member name.
        // For example, an instance "Cons1" gives "Cons1.SAFETY_DATA".
        return this.ConsumerIdbName + ".SAFETY_DATA";
      }
    }

    /// <summary>
    /// Gets NonSafetyMapping.
    /// </summary>
    public string NonSafetyMapping
    {
      get
      {
        this.CheckForDisposed();
        return this.ConsumerIdbName + ".NON_SAFETY_DATA";
      }
    }

    /// <summary>
    /// Gets BaseIdMapping.
    /// </summary>
    public string BaseIdMapping
    {
      get
      {
        this.CheckForDisposed();
        return this.ConsumerIdbName + ".SAFETY_BASE_ID";
      }
    }

    /// <summary>
    /// Gets ProviderIdMapping.
    /// </summary>
    public string ProviderIdMapping
    {
      get
      {
        this.CheckForDisposed();
        return this.ConsumerIdbName + ".SAFETY_PROVIDER_ID";
      }
    }

    /// <summary>
    /// Gets EnableMapping.
    /// </summary>
    public string EnableMapping
    {
      get
      {
        this.CheckForDisposed();
        return this.ConsumerIdbName + ".ENABLE";
      }
    }

    #endregion //#region Mapped IDBs

    #region Link SafetyDataUdt and NonSafetyDataUdt

    /// <summary>
    /// Indicates whether the safety data user data type has been set.
    /// </summary>
    public bool HasSafetyDataUdt
    {
      get
      {
        this.CheckForDisposed();
        // Presence means only that a link exists under the safety user-type relation.
        return this.TryGetSafetyDataUdt(out IUdt _);
      }
    }

    /// <summary>
    /// Gets the SafetyDataUdt if set.
    /// </summary>
    public IUdt SafetyDataUdt
    {
      get
      {
        this.CheckForDisposed();
        // The result of the lookup is ignored, so the getter returns null when no link exists.
        this.TryGetSafetyDataUdt(out IUdt udt);
        return udt;
      }
    }

    /// <summary>
    /// Sets the SafetyDataUdt.
    /// </summary>
    /// <param name="udt">The udt to set.</param>
    public void SetSafetyDataUdt(IUdt udt)
    {
      this.CheckForDisposed();
      // The cast to IFObject lets the base model store the link. The UDT passed in must therefore
      // also be an IFObject, or the cast throws.
      this.BaseModel.SetLinkedObject(this.CoreObject, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToUserTypeData, udt);
    }

    /// <summary>
    /// Indicates whether the non safety data user data type has been set.
    /// </summary>
    public bool HasNonSafetyDataUdt
    {
      get
      {
        this.CheckForDisposed();
        return this.TryGetNonSafetyDataUdt(out IUdt _);
      }
    }

    /// <summary>
    /// Gets the NonSafetyDataUdt if set.
    /// </summary>
    public IUdt NonSafetyDataUdt
    {
      get
      {
        this.CheckForDisposed();
        this.TryGetNonSafetyDataUdt(out IUdt udt);
        return udt;
      }
    }

    /// <summary>
    /// Sets the NonSafetyDataUdt.
    /// </summary>
    /// <param name="udt">The udt to set.</param>
    public void SetNonSafetyDataUdt(IUdt udt)
    {
      this.CheckForDisposed();
      // This is the same pattern as the safety UDT, but it uses the non-safety relation.
      this.BaseModel.SetLinkedObject(this.CoreObject, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToNonSafetyUserTypeData, udt);
    }

    #endregion //#region Link SafetyDataUdt and NonSafetyDataUdt

    #region Link OfflineBlockBase, IFOpcConsumerResponseSchema, IFOpcConsumerRequestSchema

    /// <summary>
    /// Indicates whether com schema has been set.
    /// </summary>
    public bool HasComBlock
    {
      get
      {
        return this.BaseModel.HasLinkedObject<IOfflineBlockBase>(this.CoreObject, SafetyOverOpcUaConsumer.ConsumerToComSchema);
      }
    }

    /// <summary>
    /// Gets the ComBlock if set.
    /// </summary>
    public IOfflineBlockBase ComBlock
    {
      get
      {
        this.CheckForDisposed();
        // When no com block is linked, this returns null rather than throwing.
        this.BaseModel.TryGetLinkedObject<IOfflineBlockBase>(this.CoreObject, SafetyOverOpcUaConsumer.ConsumerToComSchema, out IOfflineBlockBase offlineBlockBase);
        return offlineBlockBase;
      }
    }

    public bool HasResponseSchema
    {
      get
      {
        this.CheckForDisposed();
        return this.BaseModel.HasLinkedObject<IFFunctionBlock>(this.CoreObject, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverFunctionBlock);
      }
    }

    public IFOpcConsumerResponseSchema ResponseSchema
    {
      get
      {
        this.CheckForDisposed();
        // The response schema is the function block linked under the cover-block relation, exposed
        // through the response schema interface.
        return this.BaseModel.GetLinkedBlock<IFOpcConsumerResponseSchema, IFFunctionBlock>(this.CoreObject, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverFunctionBlock);
      }
    }

    public bool HasRequestSchema
    {
      get
      {
        this.CheckForDisposed();
        return this.BaseModel.HasLinkedObject<IFFunctionBlock>(this.CoreObject, SafetyOverOpcUaConsumer.ConsumerToRequestSchema);
      }
    }

    public IFOpcConsumerRequestSchema RequestSchema
    {
      get
      {
        this.CheckForDisposed();
        return this.BaseModel.GetLinkedBlock<IFOpcConsumerRequestSchema, IFFunctionBlock>(this.CoreObject, SafetyOverOpcUaConsumer.ConsumerToRequestSchema);
      }
    }

    public bool HasResponseInstance
    {
      get
      {
        this.CheckForDisposed();
        return this.BaseModel.HasLinkedObject<IFInstanceDataBlock>(this.CoreObject, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverInstanceDataBlock);
      }
    }

    public IFOpcConsumerResponseInstance ResponseInstance
    {
      get
      {
        this.CheckForDisposed();
        // The response instance is the linked instance data block. Its name drives every mapping
        // path above.
        return this.BaseModel.GetLinkedBlock<IFOpcConsumerResponseInstance, IFInstanceDataBlock>(this.CoreObject, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToCoverInstanceDataBlock);
      }
    }

    public bool HasRequestInstance
    {
      get
      {
        this.CheckForDisposed();
        return this.BaseModel.HasLinkedObject<IFInstanceDataBlock>(this.CoreObject, SafetyOverOpcUaConsumer.ConsumerToRequestInstance);
      }
    }
    public IFOpcConsumerRequestInstance RequestInstance
    {
      get
      {
        this.CheckForDisposed();
        return this.BaseModel.GetLinkedBlock<IFOpcConsumerRequestInstance, IFInstanceDataBlock>(this.CoreObject, SafetyOverOpcUaConsumer.ConsumerToRequestInstance);
      }
    }

    #endregion //#region Link OfflineBlockBase, IFOpcConsumerResponseSchema, IFOpcConsumerRequestSchema

    #region Get AllSafetyRelatedCoreObjects

    /// <summary>
    /// Gets all safety related core objects.
    /// </summary>
    public IEnumerable<ICoreObject> GetAllSafetyRelatedCoreObjects()
    {
      // A HashSet is used so that an object reached both as a UDT and through a mapping appears
      // only once.
      HashSet<ICoreObject> result = new HashSet<ICoreObject>();
      // Unlinked UDTs are skipped, so an empty consumer contributes nothing here.
      foreach (IUdt udt in new IUdt[] { this.SafetyDataUdt, this.NonSafetyDataUdt }.Where(u => u != null))
      {
        result.Add(udt.ExtractEncapsulatedCoreObject());
      }

      // These mapping strings always carry a fixed suffix and so are never empty. Paths that do
      // not resolve in the program are dropped by the block lookup instead.
      foreach (string mapping in new string[] { this.SafetyDataMapping, this.NonSafetyMapping, this.BaseIdMapping, this.ProviderIdMapping }
      .Where(m => !string.IsNullOrEmpty(m)))
      {
        if (this.TryParentGetBlock(mapping, out ICoreObject mappedObject))
        {
          result.Add(mappedObject);
        }
      }

      // The consumer's own core object is always part of the result, even when nothing else is
      // linked.
      result.Add(this.CoreObject);
      return result;
    }

    #endregion // #Get AllSafetyRelatedCoreObjects

    #region  Attribute

    /// <summary>
    /// Gets or sets the Max. time without data being received from the provider (communication with the provider ID) 
    /// before the data is set to invalid at the consumer.
    /// </summary>
    public UInt32 ConsumerTimeout
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.ConsumerTimeout;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.ConsumerTimeout = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the operator must acknowledge the failure of the communication to the provider ID.
    /// </summary>
    public bool OperatorAckNecessary
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.OperatorAckNecessary;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.OperatorAckNecessary = value;
      }
    }

    /// <summary>
    /// Gets or sets the Time limit for non-coordinated provider restart (e.g. watchdog time failure of a provider CPU). 
    /// This is the max. period of time within which the consumer might not provide the safety data set from the provider 
    /// before an alarm is triggered.
    /// </summary>
    public UInt16 ErrorIntervalLimit
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.ErrorIntervalLimit;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.ErrorIntervalLimit = value;
      }
    }

    /// <summary>
    /// Gets or sets the ConsumerId as UInt32.
    /// </summary>
    public UInt32 ConsumerIdConfigured
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.ConsumerId;
      }

      set
      {
        this.CheckForDisposed();
        this.UnifiedData.ConsumerId = value;
      }
    }

    /// <summary>
    /// Gets or sets the ClientImplemented as Boolean.
    /// </summary>
    public bool ClientImplemented
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.ClientImplemented;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.ClientImplemented = value;
      }
    }

    /// <summary>
    /// Gets the ConsumerTimeout in millis.
    /// </summary>
    public uint ConsumerTimeoutMillis
    {
      get
      {
        // Integer division truncates. For example, 2,500,999 gives 2,500, and any value below
        // 1,000 gives 0.
        return this.ConsumerTimeout / 1000;
      }
    }

    /// <summary>
    /// Gets the ErrorIntervalLimit in millis as uint.
    /// </summary>
    public uint ErrorIntervalLimitMillis
    {
      get
      {
        // The limit is counted in minutes. The UInt16 is widened to uint before multiplying. Even
        // the largest value, 65,535, gives 3,932,100,000 ms, which still fits in uint.
        return this.ErrorIntervalLimit * 60000u;
      }
    }

    /// <summary>
    /// Gets the ProviderLevel (conformance level) as uint.
    /// </summary>
    public uint ProviderLevelId
    {
      get
      {
        // The byte level is mapped to a fixed 32-bit code.
        return this.GetProviderLevel();
      }
    }

    /// <summary>
    /// Gets or sets PubSubImplemented as boolean.
    /// </summary>
    public bool PubSubImplemented
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.PubSubImplemented;
      }
      internal set
      {
        this.CheckForDisposed();
        this.UnifiedData.PubSubImplemented = value;
      }
    }

    /// <summary>
    /// Gets ClientInterfaceId as string.
    /// </summary>
    public string ClientInterfaceId
    {
      get
      {
        this.CheckForDisposed();
        // This returns null when no client interface is linked.
        return this.ClientInterface?.Id.ToString();
      }
    }

    /// <summary>
    /// Gets ListId as string.
    /// </summary>
    public string ListId
    {
      get
      {
        this.CheckForDisposed();
        // This returns null when no list is linked.
        return this.List?.Id.ToString();
      }
    }

    /// <summary>
    /// Gets or sets the ListDataNodeName.
    /// </summary>
    public string ListDataNodeName
    {
      get
      {
        this.CheckForDisposed();
        return this.SpecificData.ListDataNodeName;
      }

      set
      {
        this.CheckForDisposed();
        this.SpecificData.ListDataNodeName = value;
      }
    }

    /// <summary>
    /// Gets or sets StructureSignatureVersion as UInt16.
    /// </summary>
    public UInt16 StructureSignatureVersion
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.StructureSignatureVersion;
      }

      internal set
      {
        this.CheckForDisposed();
        this.UnifiedData.StructureSignatureVersion = value;
      }
    }

    /// <summary>
    /// Gets or sets ProviderLevel (funccional scope) as byte.
    /// </summary>
    public Byte ProviderLevel
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.ProviderLevel;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.ProviderLevel = value;
      }
    }

    /// <summary>
    /// Gets or sets BaseId as Guid from BaseIds struct.
    /// </summary>
    public Guid BaseIdActive
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.BaseIdActive;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.BaseIdActive = value;
      }
    }

    /// <summary>
    /// Gets or sets ProviderId as UInt32.
    /// </summary>
    public UInt32 ProviderIdActive
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.ProviderIdActive;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.ProviderIdActive = value;
      }
    }

    /// <summary>
    /// Gets or sets ConsumerId as UInt32.
    /// </summary>
    public UInt32 ConsumerIdActive
    {
      get
      {
        this.CheckForDisposed();
        return this.UnifiedData.ConsumerIdActive;
      }
      set
      {
        this.CheckForDisposed();
        this.UnifiedData.ConsumerIdActive = value;
      }
    }

    #endregion // #Attribute

    #region Link IFOpcClientInterface And IFOpcUaList

    public bool HasList
    {
      get
      {
        this.CheckForDisposed();
        // The list is found through the client model's consumer-to-list relation, not through an
        // attribute.
        return this.ClientModel.TryGetListByConsumer(this.CoreObject, out ICoreObject _);
      }
    }
    public ICoreObject List
    {
      get
      {
        this.CheckForDisposed();
        // The result of the lookup is ignored, so the getter returns null when no list is linked.
        this.ClientModel.TryGetListByConsumer(this.CoreObject, out ICoreObject list);
        return list;
      }
      set
      {
        this.CheckForDisposed();
        // Setting the list also sets the client interface from the same object, so the two links
        // are always written together.
        this.ClientModel.SetList(this.CoreObject, value);
        this.ClientModel.SetClientInterface(this.CoreObject, value);
      }
    }

    public bool HasClientInterface
    {
      get
      {
        this.CheckForDisposed();
        return this.ClientModel.TryGetClientInterfaceByConsumer(this.CoreObject, out ICoreObject _);
      }
    }

    public ICoreObject ClientInterface
    {
      get
      {
        this.CheckForDisposed();
        this.ClientModel.TryGetClientInterfaceByConsumer(this.CoreObject, out ICoreObject clientInterface);
        return clientInterface;
      }
    }

    #endregion // #Link IFOpcClientInterface And IFOpcUaList

    #region METHODS

    /// <summary>
    /// Initializes a random value for consumer Id.
    /// </summary>
    /// <returns>Returns UInt32 value with random consumer Id.</returns>
    private UInt32 InitConsumerIdConfigured()
    {
      // Random.Next(1, Int32.MaxValue) returns a value from 1 to Int32.MaxValue minus 1. The cast
      // to UInt32 is therefore lossless, and the ID is never zero.
      lock (ConsumerIdRandom)
      {
        return (UInt32)ConsumerIdRandom.Next(1, Int32.MaxValue);
      }
    }

    /// <summary>
    /// Shared generator for consumer IDs, seeded once per process.
    /// </summary>
    private static readonly Random ConsumerIdRandom = new Random();

    #endregion

    #region Helper

    private bool TryGetSafetyDataUdt(out IUdt udt)
    {
      // The generic type filters the linked object. A link of another type reads as absent.
      return BaseModel.TryGetLinkedObject<IUdt>(this.CoreObject, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToUserTypeData, out udt);
    }

    private bool TryGetNonSafetyDataUdt(out IUdt udt)
    {
      return BaseModel.TryGetLinkedObject<IUdt>(this.CoreObject, SafetyOverOpcUaConsumer.SafetyOverOpcUaConsumerToNonSafetyUserTypeData, out udt);
    }

    /// <summary>
    /// Gets ProviderLevelId according to ProviderLevel.
    /// </summary>
    /// <returns>Returns uint according to ProviderLevel.</returns>
    private UInt32 GetProviderLevel()
    {
      // Only levels 1 to 4 have a defined code. Any other value, including 0, falls through to the
      // default.
      switch (this.ProviderLevel)
      {
        case 1:
          return 294725761;
        case 2:
          return 1685866068;
        case 3:
          return 3735723502;
        case 4:
          return 2873619259;
        default:
          // UInt32.MaxValue is 4,294,967,295.
          return UInt32.MaxValue; //all bits are set
      }
    }

    public string GetGlobalNamespaceNodeIdString()
    {
      // The namespace index prefix is replaced with the namespace URI. For example, with index 3,
      // "ns=3;i=1001" becomes "<uri>;i=1001". If the prefix is absent, the string is returned
      // unchanged.
      return this.OriginNodeId.ToString().Replace(String.Format("ns={0}", this.GlobalNamespaceIndex), this.OriginNamespaceUri);
    }

    private bool TryParentGetBlock(string mappingString, out ICoreObject coreObject)
    {
      coreObject = null;
      // A block is returned only when the member exists and carries a block. Otherwise the out
      // value stays null and the method returns false.
      if (this.FCpu.FailsafeProgram.TryFindDataMember(mappingString, out IFDataMember fDataMember) && fDataMember.HasBlock)
      {
        coreObject = fDataMember.Block.ExtractEncapsulatedCoreObject();
      }

      // Success is judged by a non-null result, not by the lookup alone.
      return coreObject != null;
    }

    /// <summary>
    /// This is the full attribute key for the core object's name, built from the attributes
    /// interface's type name.
    /// </summary>
    public static string Attribute_Name = typeof(ICoreAttributes).FullName + ".Name";

    /// <summary>
    /// Gets or sets OriginSafetyDataType.
    /// </summary>
    public OpcUaStructuredDataType OriginSafetyDataType
    {
      get
      {
        this.CheckForDisposed();
        // The origin data types are kept as serialized blobs in the provider attribute set,
        // separate from the consumer's own copies.
        return this.Serializer.DeserializeStructure(this.BaseModel.Unblob(this.OriginData.SafetyDataType));
      }

      private set
      {
        this.CheckForDisposed();
        this.OriginData.SafetyDataType = this.BaseModel.Blob(this.Serializer.SerializeStructure(value));
      }
    }

    /// <summary>
    /// Gets or sets OriginDiagnosticSafetyDataType.
    /// </summary>
    public OpcUaStructuredDataType OriginDiagnosticSafetyDataType
    {
      get
      {
        this.CheckForDisposed();
        return this.Serializer.DeserializeStructure(this.BaseModel.Unblob(this.OriginData.DiagnosticSafetyDataType));
      }

      private set
      {
        this.CheckForDisposed();
        this.OriginData.DiagnosticSafetyDataType = this.BaseModel.Blob(this.Serializer.SerializeStructure(value));
      }
    }

    /// <summary>
    /// Gets and sets OriginNonSafetyDataType.
    /// </summary>
    public OpcUaStructuredDataType OriginNonSafetyDataType
    {
      get
      {
        this.CheckForDisposed();
        return this.Serializer.DeserializeStructure(this.BaseModel.Unblob(this.OriginData.NonSafetyDataType));
      }

      private set
      {
        this.CheckForDisposed();
        this.OriginData.NonSafetyDataType = this.BaseModel.Blob(this.Serializer.SerializeStructure(value));
      }
    }

    /// <summary>
    /// Gets or sets OriginDiagnosticNonSafetyDataType.
    /// </summary>
    public OpcUaStructuredDataType OriginDiagnosticNonSafetyDataType
    {
      get
      {
        this.CheckForDisposed();
        return this.Serializer.DeserializeStructure(this.BaseModel.Unblob(this.OriginData.DiagnosticNonSafetyDataType));
      }

      private set
      {
        this.CheckForDisposed();
        this.OriginData.DiagnosticNonSafetyDataType = this.BaseModel.Blob(this.Serializer.SerializeStructure(value));
      }
    }

    #endregion // #Helper

    protected override string DebugString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      // The debug string is read by the DebuggerDisplay attribute. Each call reads the links
      // again, and the "--" marker shows an unlinked UDT.
      stringBuilder.Append(this.GetType().GetCompactName());
      stringBuilder.Append(" Name=" + this.Name);
      stringBuilder.Append(" SafetyData=" + (this.SafetyDataUdt?.Name ?? "--"));
      stringBuilder.Append(" NonSafetyData=" + (this.NonSafetyDataUdt?.Name ?? "--"));
      // SchemaSelector joins the two UDT instance IDs with an underscore. An unlinked side formats
      // as empty, for example "12_".
      stringBuilder.Append(String.Format(" SchemaSelector={0}_{1}", this.SafetyDataUdt?.InstanceId, this.NonSafetyDataUdt?.InstanceId));
      stringBuilder.Append(String.Format(" InstanceId={0}", this.InstanceId));
      return stringBuilder.ToString();
    }
  }
}
