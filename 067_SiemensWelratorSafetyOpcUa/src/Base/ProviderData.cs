/*
 * Reads one OPC UA safety provider object from a nodeset into flat properties, fills in defaults
 * for parameters whose nodes exist but hold no value, and writes values and mappings back into
 * those nodes. The expected call order is Pull, then Generate, then Push: Pull records the found
 * nodes and their lookup and value states in the shared Status object, Generate reads those states
 * to decide which defaults to apply, and Push writes a given data set into the nodes that Pull
 * found. Node lookups and writes all go through the injected nodeset access object, and the
 * structure signature comes from the injected calculator.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.OpcUa.Server.Compile;
using Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using static OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaNodeAccessStatus;
using OpcUaDefaultMapping = OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaDefaultMapping;
using OpcUaStructuredDataType = OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaStructuredDataType;
using OpcUaVariableValueStatus = OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaVariableValueStatus;

#pragma warning disable CS1591

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// The debugger shows the text built by DebugString; the nq specifier drops the surrounding
    /// quotes.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    public class ProviderData : IProviderData, IBaseData
    {
        /// <summary>
        /// The five injected collaborators below are checked for null in the constructor, so every
        /// member may use them without checks.
        /// </summary>
        private IFOpcUaProviderStructureSignatureCalculator StructureSignatureCalculator { get; }
        private INodesetAccess NodesetAccess { get; }
        private IProviderNameGenerator ProviderNameGenerator { get; }
        private IBaseIdCalculator BaseIdCalculator { get; }

        /// <summary>
        /// Helpers such as TryGetSingleNode and TryGetParameter are reached through this cast to
        /// the concrete NodesetAccess class, so any other INodesetAccess implementation passed to
        /// the constructor makes the first Pull throw InvalidCastException.
        /// </summary>
        private NodesetAccess NodesetAccessInternal => (NodesetAccess)NodesetAccess;

        /// <summary>
        /// Taken from the provider's parent node set in the constructor and used for namespace
        /// resolution and child lookups.
        /// </summary>
        private UaNodeSet UaNodeSet { get; }
        private UaObject UaProvider { get; }

        public string BrowseName { get; set; }
        public string NamespaceUri { get; set; }
        public NodeId UaNodeId { get; private set; }
        public int GlobalNamespaceIndex { get; set; }
        public IProviderObjectMapping ObjectMapping { get; set; }
        public UaNode ParametersProperty { get; protected set; }
        public UaVariable BaseIdVariable { get; protected set; }
        public Guid BaseId { get; set; }
        /// <summary>
        /// Set to true only by GenerateBaseIdConfigured when it calculates a new base ID; nothing
        /// in this class resets it to false.
        /// </summary>
        public bool BaseIdIsGenerated { get; private set; }
        /// <summary>
        /// Holds the calculator's version when a base ID was generated here and 0 when Generate
        /// found the base ID unset but did not generate it; otherwise Generate leaves it unchanged.
        /// </summary>
        public uint BaseIdGeneratorVersion { get; set; }
        public UaVariable BaseIdActiveVariable { get; protected set; }
        public Guid BaseIdActive { get; set; }
        public UaVariable ProviderDelayVariable { get; protected set; }
        public uint ProviderDelay { get; private set; }
        public UaVariable ProviderIdVariable { get; protected set; }
        public uint ProviderId { get; set; }
        public UaVariable ProviderIdActiveVariable { get; protected set; }
        public uint ProviderIdActive { get; set; }
        public UaVariable ProviderLevelVariable { get; private set; }
        public byte ProviderLevel { get; set; }
        public UaVariable StructureIdentifierVariable { get; protected set; }
        public string StructureIdentifier { get; private set; }
        /// <summary>
        /// Browse name of the safety data argument's configured type, or an empty string when that
        /// type is unknown; used as the default structure identifier.
        /// </summary>
        public string StructureIdentifierImplicit { get; private set; }
        public UaVariable PubSubImplementedVariable { get; protected set; }
        public bool PubSubImplemented { get; private set; }
        public UaVariable ServerImplementedVariable { get; protected set; }
        public bool ServerImplemented { get; private set; }
        public UaVariable StructureSignatureVariable { get; protected set; }
        public uint StructureSignature { get; private set; }
        /// <summary>
        /// Signature calculated during Pull from the effective identifier, version and safety data
        /// fields; GenerateStructureSignature copies it into StructureSignature when the node value
        /// is unset.
        /// </summary>
        public uint StructureSignatureImplicit { get; private set; }
        public UaVariable StructureSignatureVersionVariable { get; protected set; }
        public ushort StructureSignatureVersion { get; private set; }
        public UaMethod ReadSafetyDataMethod { get; protected set; }
        public UaMethod ReadSafetyDiagnosticsMethod { get; protected set; }
        public OpcUaStructuredDataType SafetyDataType { get; protected set; }
        public OpcUaStructuredDataType NonSafetyDataType { get; protected set; }
        /// <summary>
        /// True when the non-safety data argument type has exactly one child that matches the
        /// placeholder pattern checked in PullNonSafetyDataStructure.
        /// </summary>
        public bool IsNonSafetyDataPlaceholderUsed { get; protected set; }
        public OpcUaStructuredDataType DiagnosticSafetyDataType { get; protected set; }
        public OpcUaStructuredDataType DiagnosticNonSafetyDataType { get; protected set; }
        public ICoreObject ServerInterface { get; set; }
        public IProviderStatus Status { get; set; }
        /// <summary>
        /// Recomputed at the end of every Generate call; false unless the safety data argument
        /// type's super type has the namespace-0 numeric id 22.
        /// </summary>
        public bool IsSafetyDataDirectlyDerivedFromSafetyDataStructure { get; set; }
        /// <summary>
        /// Switches the base ID and provider ID defaulting in Generate between the server-side and
        /// the client-side rules.
        /// </summary>
        private bool IsCreatedOnServerSide { get; set; }

        /// <summary>
        /// All dependencies are required and each null one throws ArgumentNullException; only
        /// isCreatedOnServerSide is a plain flag.
        /// </summary>
        public ProviderData(UaObject uaProvider, IFOpcUaProviderStructureSignatureCalculator structureSignatureCalculator, INodesetAccess nodesetAccess, IProviderNameGenerator providerNameGenerator, IProviderStatus status, IBaseIdCalculator baseIdCalculator, bool isCreatedOnServerSide)
        {
            UaProvider = uaProvider ?? throw new ArgumentNullException(nameof(uaProvider));
            StructureSignatureCalculator = structureSignatureCalculator ?? throw new ArgumentNullException(nameof(structureSignatureCalculator));
            NodesetAccess = nodesetAccess ?? throw new ArgumentNullException(nameof(nodesetAccess));
            ProviderNameGenerator = providerNameGenerator ?? throw new ArgumentNullException(nameof(providerNameGenerator));
            Status = status ?? throw new ArgumentNullException(nameof(status));
            BaseIdCalculator = baseIdCalculator ?? throw new ArgumentNullException(nameof(baseIdCalculator));
            // The node set is read once here, so later Pull calls resolve names in the node set
            // the provider belonged to at construction.
            UaNodeSet = UaProvider.ParentNodeSet;
            IsCreatedOnServerSide = isCreatedOnServerSide;
        }

        #region Pull

        /// <summary>
        /// The order matters: the method lookups must precede the argument type lookups that use
        /// their results, the Parameters node must be found before any parameter is read, and the
        /// structure identifier, version and signature must be pulled before the two implicit
        /// values, which depend on them.
        /// </summary>
        public void Pull()
        {
            PullGeneral();

            PullMapping();
            PullParameters();

            PullReadSafetyData();
            PullReadSafetyDiagnostics();

            PullSafetyDataStructure();
            PullNonSafetyDataStructure();
            PullDiagnosticSafetyDataStructure();
            PullDiagnosticNonSafetyDataStructure();

            // Each parameter pull below writes two states into Status: whether the property node
            // was found and what state its value has; Generate relies on both.
            PullBaseIdConfigured();
            PullBaseIdActive();

            PullProviderDelay();
            PullProviderIdConfigured();
            PullProviderIdActive();
            PullProviderLevel();

            PullPubSubImplemented();
            PullServerImplemented();

            PullStructureIdentifier();
            PullStructureSignatureVersion();
            PullStructureSignature();
            PullStructureIdentifierImplicit();
            PullStructureSignatureImplicit();
        }

        /// <summary>
        /// Copies the provider's name and NodeId and resolves the namespace URI from the node's
        /// global namespace index; Push later builds mapping names from the URI and NodeId.
        /// </summary>
        private void PullGeneral()
        {
            BrowseName = UaProvider.BrowseName.Name;
            GlobalNamespaceIndex = UaProvider.NodeId.GlobalNSIndex;
            // FindGlobalNamespace is dereferenced directly, so the index must resolve to a
            // registered namespace in the node set.
            NamespaceUri = UaNodeSet.GlobalNamespaces.FindGlobalNamespace(GlobalNamespaceIndex).Name;
            UaNodeId = UaProvider.NodeId;
        }

        /// <summary>
        /// Stores the mapping lookup result in Status and keeps a non-null mapping, so Generate can
        /// read SafetyBaseId and HasSafetyProviderId without null checks.
        /// </summary>
        private void PullMapping()
        {
            Status.MappingStatus = NodesetAccessInternal.TryGetMapping(UaProvider, out var mapping);
            // An empty safety object mapping stands in when no mapping is attached; the result
            // must implement IProviderObjectMapping or the cast throws.
            ObjectMapping = (IProviderObjectMapping)(mapping ?? SafetyObjectMapping.CreateEmpty());
        }

        /// <summary>
        /// Looks for the single Parameters component in the OPC UA Safety namespace; every
        /// parameter pull below searches under this node.
        /// </summary>
        private void PullParameters()
        {
            Status.ParametersPropertyState = NodesetAccessInternal.TryGetSingleNode(UaNodeSet, UaProvider, "Parameters", "http://opcfoundation.org/UA/Safety", UaReference.HasComponent, out var variable);
            // The property is assigned only on success, so after a failed lookup it keeps its
            // earlier value, which is null on the first Pull.
            if (Status.ParametersPropertyState == Success) ParametersProperty = variable;
        }

        /// <summary>
        /// On failure the method property keeps its earlier value; the failing status is what later
        /// steps check before using it.
        /// </summary>
        private void PullReadSafetyData()
        {
            Status.ReadSafetyDataMethodStatus = NodesetAccessInternal.TryGetSingleNode(UaNodeSet, UaProvider, "ReadSafetyData", "http://opcfoundation.org/UA/Safety", UaReference.HasComponent, out var method);
            if (Status.ReadSafetyDataMethodStatus == Success) ReadSafetyDataMethod = (UaMethod)method;
        }

        private void PullReadSafetyDiagnostics()
        {
            Status.ReadSafetyDiagnosticsMethodStatus = NodesetAccessInternal.TryGetSingleNode(UaNodeSet, UaProvider, "ReadSafetyDiagnostics", "http://opcfoundation.org/UA/Safety", UaReference.HasComponent, out var method);
            if (Status.ReadSafetyDiagnosticsMethodStatus == Success) ReadSafetyDiagnosticsMethod = (UaMethod)method;
        }

        /// <summary>
        /// The ReadSafetyData lookup status is passed with the method so the helper can take a
        /// failed lookup into account; the type and state are stored whatever the outcome.
        /// </summary>
        private void PullSafetyDataStructure()
        {
            var (state, type, _) = NodesetAccessInternal.TryGetMethodArgumentDataType(Status.ReadSafetyDataMethodStatus, ReadSafetyDataMethod, "OutSafetyData");
            SafetyDataType = type;
            Status.SafetyDataTypeValueState = state;
        }

        /// <summary>
        /// Reads the OutNonSafetyData argument type and checks whether it is only a placeholder
        /// structure.
        /// </summary>
        private void PullNonSafetyDataStructure()
        {
            var (state, type, _) = NodesetAccessInternal.TryGetMethodArgumentDataType(Status.ReadSafetyDataMethodStatus, ReadSafetyDataMethod, "OutNonSafetyData");

            // Reset first so a placeholder found by an earlier Pull does not stay flagged when the
            // type has changed.
            IsNonSafetyDataPlaceholderUsed = false;
            // The placeholder test needs exactly one child; a type with zero or several children
            // is never treated as a placeholder.
            if (type.Children.Count() == 1)
            {
                var placeholder = type.Children.First();

                // Both the configured and the runtime type id of the child must pass
                // IsNodeIdDummyVariable and its parameter name must be exactly "Dummy"; for
                // example a single child named "Dummy" whose runtime type id is in namespace 2 is
                // not a placeholder.
                if (IsNodeIdDummyVariable(placeholder.ConfiguredTypeId) && IsNodeIdDummyVariable(placeholder.RuntimeTypeId) && placeholder.ParameterName == "Dummy")
                {
                    IsNonSafetyDataPlaceholderUsed = true;
                }
            }

            NonSafetyDataType = type;
            Status.NonSafetyDataTypeValueState = state;
            
        }

        /// <summary>
        /// True only for a numeric NodeId in namespace 0 whose value is 1; a string or GUID id of
        /// any value returns false.
        /// </summary>
        private bool IsNodeIdDummyVariable(NodeId configuredId)
        {
            return configuredId.GlobalNSIndex == 0 && configuredId.IdType == NodeId.IdentifierType.Numeric && (uint)configuredId.Value == 1;
        }

        private void PullDiagnosticSafetyDataStructure()
        {
            var (state, type, _) = NodesetAccessInternal.TryGetMethodArgumentDataType(Status.ReadSafetyDiagnosticsMethodStatus, ReadSafetyDiagnosticsMethod, "OutSafetyData");
            DiagnosticSafetyDataType = type;
            Status.DiagnosticSafetyDataTypeValueState = state;
        }

        private void PullDiagnosticNonSafetyDataStructure()
        {
            var (state, type, _) = NodesetAccessInternal.TryGetMethodArgumentDataType(Status.ReadSafetyDiagnosticsMethodStatus, ReadSafetyDiagnosticsMethod, "OutNonSafetyData");
            DiagnosticNonSafetyDataType = type;
            Status.DiagnosticNonSafetyDataTypeValueState = state;
        }

        /// <summary>
        /// Each parameter pull hands TryGetParameter a callback that stores the property state,
        /// value state, found variable and typed value; the property and Status are updated only
        /// when the callback is invoked.
        /// </summary>
        private void PullBaseIdConfigured()
        {
            // The parameter is looked up by browse name in the OPC UA Safety namespace under
            // ParametersProperty and read as a Guid.
            NodesetAccessInternal.TryGetParameter<Guid>(ParametersProperty, "SafetyBaseIDConfigured", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.BaseIdPropertyState = accessStatus;
                Status.BaseIdValueState = valueStatus;
                BaseIdVariable = variable;
                BaseId = value;
            });
        }

        /// <summary>
        /// The active base ID is read separately from the configured one; GenerateBaseIdActive
        /// copies the configured value into it when it is unset.
        /// </summary>
        private void PullBaseIdActive()
        {
            NodesetAccessInternal.TryGetParameter<Guid>(ParametersProperty, "SafetyBaseIDActive", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.BaseIdActivePropertyState = accessStatus;
                Status.BaseIdActiveValueState = valueStatus;
                BaseIdActiveVariable = variable;
                BaseIdActive = value;
            });
        }

        /// <summary>
        /// Read as an unsigned 32-bit value; GenerateProviderDelay substitutes 0 when the node
        /// exists but has no value.
        /// </summary>
        private void PullProviderDelay()
        {
            NodesetAccessInternal.TryGetParameter<uint>(ParametersProperty, "SafetyProviderDelay", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.ProviderDelayPropertyState = accessStatus;
                Status.ProviderDelayValueState = valueStatus;
                ProviderDelayVariable = variable;
                ProviderDelay = value;
            });
        }

        private void PullProviderIdConfigured()
        {
            NodesetAccessInternal.TryGetParameter<uint>(ParametersProperty, "SafetyProviderIDConfigured", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.ProviderIdPropertyState = accessStatus;
                Status.ProviderIdValueState = valueStatus;
                ProviderIdVariable = variable;
                ProviderId = value;
            });
        }

        private void PullProviderIdActive()
        {
            NodesetAccessInternal.TryGetParameter<uint>(ParametersProperty, "SafetyProviderIDActive", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.ProviderIdActivePropertyState = accessStatus;
                Status.ProviderIdActiveValueState = valueStatus;
                ProviderIdActiveVariable = variable;
                ProviderIdActive = value;
            });
        }

        private void PullProviderLevel()
        {
            NodesetAccessInternal.TryGetParameter<byte>(ParametersProperty, "SafetyProviderLevel", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.ProviderLevelPropertyState = accessStatus;
                Status.ProviderLevelValueState = valueStatus;
                ProviderLevelVariable = variable;
                ProviderLevel = value;
            });
        }

        private void PullPubSubImplemented()
        {
            NodesetAccessInternal.TryGetParameter<bool>(ParametersProperty, "SafetyPubSubImplemented", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.PubSubImplementedPropertyState = accessStatus;
                Status.PubSubImplementedValueState = valueStatus;
                PubSubImplementedVariable = variable;
                PubSubImplemented = value;
            });
        }

        private void PullServerImplemented()
        {
            NodesetAccessInternal.TryGetParameter<bool>(ParametersProperty, "SafetyServerImplemented", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.ServerImplementedPropertyState = accessStatus;
                Status.ServerImplementedValueState = valueStatus;
                ServerImplementedVariable = variable;
                ServerImplemented = value;
            });
        }

        /// <summary>
        /// The structure identifier read here decides, through its value state, whether
        /// PullStructureSignatureImplicit uses this value or the implicit one.
        /// </summary>
        private void PullStructureIdentifier()
        {
            NodesetAccessInternal.TryGetParameter<string>(ParametersProperty, "SafetyStructureIdentifier", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.StructureIdentifierPropertyState = accessStatus;
                Status.StructureIdentifierValueState = valueStatus;
                StructureIdentifierVariable = variable;
                StructureIdentifier = value;
            });
        }

        /// <summary>
        /// Derives a default structure identifier from the browse name of the safety data
        /// argument's configured type.
        /// </summary>
        private void PullStructureIdentifierImplicit()
        {
            string structureIdentifierImplicit = null;
            // The lookup runs only when the OutSafetyData type was read successfully; a lookup
            // that finds no node also leaves the value null.
            if (Status.SafetyDataTypeValueState == OpcUaVariableValueStatus.Success) structureIdentifierImplicit = UaProvider.ParentNodeSet.Lookup(SafetyDataType.ConfiguredTypeId, true)?.BrowseName.Name;
            // A null result becomes an empty string, so the property is never null after Pull.
            StructureIdentifierImplicit = structureIdentifierImplicit ?? string.Empty;
        }

        private void PullStructureSignatureVersion()
        {
            NodesetAccessInternal.TryGetParameter<ushort>(ParametersProperty, "SafetyStructureSignatureVersion", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.StructureSignatureVersionPropertyState = accessStatus;
                Status.StructureSignatureVersionValueState = valueStatus;
                StructureSignatureVersionVariable = variable;
                StructureSignatureVersion = value;
            });
        }

        private void PullStructureSignature()
        {
            NodesetAccessInternal.TryGetParameter<uint>(ParametersProperty, "SafetyStructureSignature", "http://opcfoundation.org/UA/Safety", (accessStatus, valueStatus, variable, value) =>
            {
                Status.StructureSignaturePropertyState = accessStatus;
                Status.StructureSignatureValueState = valueStatus;
                StructureSignatureVariable = variable;
                StructureSignature = value;
            });
        }

        /// <summary>
        /// Calculates the signature that Generate will store when the signature node is unset,
        /// using the same identifier and version that Generate will choose.
        /// </summary>
        private void PullStructureSignatureImplicit()
        {
            // When the identifier node exists but is unset, GenerateStructureIdentifier will store
            // StructureIdentifierImplicit, so the signature is calculated from that value and not
            // from the empty read value.
            var structureIdentifier = NeedToGenerate_StructureIdentifier ? StructureIdentifierImplicit : StructureIdentifier;
            // Version 1 matches the default written by GenerateStructureSignatureVersion; for
            // example an unset version node gives version 1 here even though
            // StructureSignatureVersion is still 0.
            var structureSignatureVersion = NeedToGenerate_StructureSignatureVersion ? (ushort)1 : StructureSignatureVersion;
            // SafetyDataType may be null when the argument lookup produced no type, in which case
            // null children are passed to the calculator.
            StructureSignatureImplicit = StructureSignatureCalculator.Calculate(structureIdentifier, structureSignatureVersion, SafetyDataType?.Children);
        }

        #endregion

        #region Generate

        /// <summary>
        /// Changes only the in-memory values, not the nodes; each step applies its default only
        /// when its NeedToGenerate condition holds, so values present in the nodeset are kept
        /// except for the server-side provider ID rule.
        /// </summary>
        public void Generate()
        {
            // Must run before GenerateBaseIdActive, which copies the possibly generated BaseId.
            GenerateBaseIdConfigured();
            // Likewise, GenerateProviderIdActive below must run after GenerateProviderIdConfigured
            // because it copies ProviderId.
            GenerateBaseIdActive();

            GenerateProviderDelay();
            GenerateProviderIdConfigured();
            GenerateProviderIdActive();
            GenerateProviderLevel();

            GeneratePubSubImplemented();
            GenerateServerImplemented();

            GenerateStructureIdentifier();
            GenerateStructureSignatureVersion();
            // Copies StructureSignatureImplicit, which Pull must already have calculated.
            GenerateStructureSignature();

            IsSafetyDataDirectlyDerivedFromSafetyData();
        }

        /// <summary>
        /// True only when the configured base ID node was found and its value state equals the
        /// not-set constant; every other NeedToGenerate property below follows the same pattern for
        /// its own parameter.
        /// </summary>
        private bool NeedToGenerate_BaseIdConfigured => Status.BaseIdPropertyState == Success && Status.BaseIdValueState == Constants.ValueStatusVariableValueNotSet;

        /// <summary>
        /// On the server side an unset base ID gets a newly calculated GUID only when the mapping
        /// carries no base ID; on the client side only the generator version is reset to 0.
        /// </summary>
        private void GenerateBaseIdConfigured()
        {
            if (IsCreatedOnServerSide)
            {
                if (!NeedToGenerate_BaseIdConfigured) return;

                // A mapping that supplies a base ID leaves BaseId at the value read by Pull and
                // records version 0.
                if (string.IsNullOrEmpty(ObjectMapping.SafetyBaseId))
                {
                    BaseId = BaseIdCalculator.CalculateNewBaseId();
                    BaseIdIsGenerated = true;
                    BaseIdGeneratorVersion = BaseIdCalculator.Version;
                }
                else
                    BaseIdGeneratorVersion = 0;

            }
            else
            {
                // The client side never calculates a base ID; it only marks the generator version
                // as 0 for an unset value.
                if (!NeedToGenerate_BaseIdConfigured) return;
                BaseIdGeneratorVersion = 0;
            }
        }

        /// <summary>
        /// Checks the active base ID node separately, so an unset active ID is filled even when the
        /// configured ID was already set.
        /// </summary>
        private bool NeedToGenerate_BaseIdActive => Status.BaseIdActivePropertyState == Success && Status.BaseIdActiveValueState == Constants.ValueStatusVariableValueNotSet;

        private void GenerateBaseIdActive()
        {
            if (!NeedToGenerate_BaseIdActive) return;

            // Takes BaseId after GenerateBaseIdConfigured, so a newly generated GUID is also used
            // as the active ID.
            BaseIdActive = BaseId;
        }

        /// <summary>
        /// When the delay node exists but is unset, the delay defaults to 0.
        /// </summary>
        private bool NeedToGenerate_ProviderDelay => Status.ProviderDelayPropertyState == Success && Status.ProviderDelayValueState == Constants.ValueStatusVariableValueNotSet;

        private void GenerateProviderDelay()
        {
            if (!NeedToGenerate_ProviderDelay) return;

            ProviderDelay = 0;
        }

        /// <summary>
        /// On the server side a mapping with a provider ID triggers generation even when the node
        /// already holds a value.
        /// </summary>
        private bool NeedToGenerate_ProviderIdConfigured_OnServerSide => (Status.ProviderIdPropertyState == Success && Status.ProviderIdValueState == Constants.ValueStatusVariableValueNotSet) || ObjectMapping.HasSafetyProviderId;
        private bool NeedToGenerate_ProviderIdConfigured_OnClientSide => Status.ProviderIdPropertyState == Success && Status.ProviderIdValueState == Constants.ValueStatusVariableValueNotSet;

        /// <summary>
        /// Chooses the configured provider ID: server side gives 0 when the mapping has a provider
        /// ID and 1 otherwise, client side gives 0.
        /// </summary>
        private void GenerateProviderIdConfigured()
        {
            if (IsCreatedOnServerSide)
            {
                if (!NeedToGenerate_ProviderIdConfigured_OnServerSide) return;

                // Example: node unset and no mapped ID gives 1; mapping has an ID gives 0 whether
                // or not the node had a value.
                ProviderId = ObjectMapping.HasSafetyProviderId ? 0u : 1u;
            }
            else
            {
                if (!NeedToGenerate_ProviderIdConfigured_OnClientSide) return;
                // The client side never uses the mapping and only fills an unset node with 0.
                ProviderId = 0;
            }
        }

        /// <summary>
        /// The active provider ID is filled only when its own node exists and is unset.
        /// </summary>
        private bool NeedToGenerate_ProviderIdActive => Status.ProviderIdActivePropertyState == Success && Status.ProviderIdActiveValueState == Constants.ValueStatusVariableValueNotSet;

        private void GenerateProviderIdActive()
        {
            if (!NeedToGenerate_ProviderIdActive) return;

            // Runs after GenerateProviderIdConfigured, so the active ID receives the value chosen
            // there, such as 1 on the server side without a mapped ID.
            ProviderIdActive = ProviderId;
        }

        /// <summary>
        /// When the level node exists but is unset, the level defaults to 3.
        /// </summary>
        private bool NeedToGenerate_ProviderLevel => Status.ProviderLevelPropertyState == Success && Status.ProviderLevelValueState == Constants.ValueStatusVariableValueNotSet;

        private void GenerateProviderLevel()
        {
            if (!NeedToGenerate_ProviderLevel) return;

            // The default level is written only to the property; Push must be called to store it
            // in the node.
            ProviderLevel = 3;
        }

        private bool NeedToGenerate_PubSubImplemented => Status.PubSubImplementedPropertyState == Success && Status.PubSubImplementedValueState == Constants.ValueStatusVariableValueNotSet;

        private void GeneratePubSubImplemented()
        {
            if (!NeedToGenerate_PubSubImplemented) return;

            PubSubImplemented = false;
        }

        private bool NeedToGenerate_ServerImplemented => Status.ServerImplementedPropertyState == Success && Status.ServerImplementedValueState == Constants.ValueStatusVariableValueNotSet;

        private void GenerateServerImplemented()
        {
            if (!NeedToGenerate_ServerImplemented) return;

            // An unset server-implemented flag defaults to true, while the pub/sub flag above
            // defaults to false.
            ServerImplemented = true;
        }

        /// <summary>
        /// Uses the same condition that PullStructureSignatureImplicit checked, keeping the stored
        /// identifier and the signature input consistent.
        /// </summary>
        private bool NeedToGenerate_StructureIdentifier => Status.StructureIdentifierPropertyState == Success && Status.StructureIdentifierValueState == Constants.ValueStatusVariableValueNotSet;

        private void GenerateStructureIdentifier()
        {
            if (!NeedToGenerate_StructureIdentifier) return;

            // May be an empty string when the safety data type could not be resolved during Pull.
            StructureIdentifier = StructureIdentifierImplicit;
        }

        private bool NeedToGenerate_StructureSignatureVersion => Status.StructureSignatureVersionPropertyState == Success && Status.StructureSignatureVersionValueState == Constants.ValueStatusVariableValueNotSet;

        private void GenerateStructureSignatureVersion()
        {
            if (!NeedToGenerate_StructureSignatureVersion) return;

            // Must stay equal to the version literal in PullStructureSignatureImplicit, otherwise
            // a generated signature would not match the stored version.
            StructureSignatureVersion = 1;
        }

        /// <summary>
        /// When the signature node exists but is unset, the implicit signature becomes the stored
        /// one.
        /// </summary>
        private bool NeedToGenerate_StructureSignature => Status.StructureSignaturePropertyState == Success && Status.StructureSignatureValueState == Constants.ValueStatusVariableValueNotSet;

        private void GenerateStructureSignature()
        {
            if (!NeedToGenerate_StructureSignature) return;

            // Only copies the value computed during Pull; no signature is calculated in Generate.
            StructureSignature = StructureSignatureImplicit;
        }

        /// <summary>
        /// Sets IsSafetyDataDirectlyDerivedFromSafetyDataStructure by checking the immediate super
        /// type of the OutSafetyData argument type.
        /// </summary>
        private void IsSafetyDataDirectlyDerivedFromSafetyData()
        {
            IsSafetyDataDirectlyDerivedFromSafetyDataStructure = false;

            // The argument lookup is repeated here and its third element, the type node, is used
            // because only that node exposes the SuperNodeId.
            var (state, _, type) = NodesetAccessInternal.TryGetMethodArgumentDataType(Status.ReadSafetyDataMethodStatus, ReadSafetyDataMethod, "OutSafetyData");

            if (state == OpcUaVariableValueStatus.Success)
            {
                var superId = type.SuperNodeId;
                // Only the direct super type is checked; a type derived through an intermediate
                // type leaves the flag false.
                if (superId.GlobalNSIndex == 0 && superId.IdType == NodeId.IdentifierType.Numeric && (uint)superId.Value == 22)
                {
                    IsSafetyDataDirectlyDerivedFromSafetyDataStructure = true;
                }
            }
        }

        #endregion

        #region Push

        /// <summary>
        /// Writes the values of data into the nodes this instance found during Pull, so Pull must
        /// have run on this instance first; data may be this same instance after Generate.
        /// </summary>
        public void Push(IProviderData data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));

            // Mapping names are built from data's namespace and NodeId, while the targets are this
            // instance's method and variable nodes.
            PushMethodMapping(data.NamespaceUri, data.UaNodeId);
            PushVariableMapping(data.NamespaceUri, data.UaNodeId);

            // Each value push below clears and rewrites its node only when Pull found that node,
            // but updates the in-memory property in all cases.
            PushBaseIdConfigured(data.BaseId);
            PushBaseIdActive(data.BaseIdActive);

            PushProviderDelay(data.ProviderDelay);
            PushProviderIdConfigured(data.ProviderId);
            PushProviderIdActive(data.ProviderIdActive);
            PushProviderLevel(data.ProviderLevel);

            PushPubSubImplemented(data.PubSubImplemented);
            PushServerImplemented(data.ServerImplemented);

            PushStructureIdentifier(data.StructureIdentifier);
            PushStructureSignatureVersion(data.StructureSignatureVersion);
            PushStructureSignature(data.StructureSignature);
        }

        /// <summary>
        /// The generated instance name is the common prefix to which each mapping adds a suffix.
        /// </summary>
        private string GetIdbName(string namespaceUri, NodeId uaNodeId) => ProviderNameGenerator.GetProviderInstanceName(namespaceUri, uaNodeId);

        /// <summary>
        /// Maps each method found with a successful lookup to the instance name plus a fixed
        /// suffix; a method whose lookup failed gets no mapping.
        /// </summary>
        private void PushMethodMapping(string namespaceUri, NodeId uaNodeId)
        {
            if (Status.ReadSafetyDataMethodStatus == Success)
            {
                var name = GetIdbName(namespaceUri, uaNodeId) + ".Method";
                PushMappingToMethod(ReadSafetyDataMethod, name);
            }

            if (Status.ReadSafetyDiagnosticsMethodStatus == Success)
            {
                // The diagnostics method mapping adds a further path segment between the instance
                // name and the Method suffix.
                var name = GetIdbName(namespaceUri, uaNodeId) + ".F_OPC_UA_DIAGNOSTIC_PROVIDER_INSTANCE.Method";
                PushMappingToMethod(ReadSafetyDiagnosticsMethod, name);
            }
        }

        /// <summary>
        /// Method nodes use a safety method mapping, while the variables in PushVariableMapping use
        /// the default mapping type.
        /// </summary>
        private void PushMappingToMethod(UaMethod method, string mappingString)
        {
            var mapping = SafetyMethodMapping.From(mappingString);
            NodesetAccessInternal.SetMapping(method, mapping);
        }

        /// <summary>
        /// Only the two active variables, base ID and provider ID, receive mappings; the configured
        /// values are pushed as plain node values.
        /// </summary>
        private void PushVariableMapping(string namespaceUri, NodeId uaNodeId)
        {
            if (Status.BaseIdActivePropertyState == Success)
            {
                var name = GetIdbName(namespaceUri, uaNodeId) + ".BASE_ID_ACTIVE";
                PushMappingToVariable(BaseIdActiveVariable, name);
            }

            if (Status.ProviderIdActivePropertyState == Success)
            {
                var name = GetIdbName(namespaceUri, uaNodeId) + ".PROVIDER_ID_ACTIVE";
                PushMappingToVariable(ProviderIdActiveVariable, name);
            }
        }

        /// <summary>
        /// Turns the name into a default mapping and attaches it to the variable through the
        /// nodeset access object.
        /// </summary>
        private void PushMappingToVariable(UaVariable variable, string mappingString)
        {
            var mapping = OpcUaDefaultMapping.From(mappingString);
            NodesetAccessInternal.SetMapping(variable, mapping);
        }

        /// <summary>
        /// Each push method follows this pattern: clear the node's existing values first so it
        /// holds only the new one, add a typed variant, then update the property.
        /// </summary>
        private void PushBaseIdConfigured(Guid value)
        {
            if (BaseIdVariable != null)
            {
                // Clearing before adding keeps a repeated Push from leaving several values on the
                // same node.
                NodesetAccessInternal.ClearValues(BaseIdVariable);
                var variant = new Variant(Variant.BuiltInType.Guid, false, value);
                NodesetAccessInternal.AddValue(BaseIdVariable, variant);
            }

            // Set even when the variable node is absent, so the property always reflects the last
            // pushed value.
            BaseId = value;
        }

        /// <summary>
        /// The variant type matches the parameter's type, here Guid; the other pushes use UInt32,
        /// Byte, Boolean, String or UInt16 in the same way.
        /// </summary>
        private void PushBaseIdActive(Guid value)
        {
            if (BaseIdActiveVariable != null)
            {
                NodesetAccessInternal.ClearValues(BaseIdActiveVariable);
                var variant = new Variant(Variant.BuiltInType.Guid, false, value);
                BaseIdActiveVariable.AddValue(variant);
            }

            BaseIdActive = value;
        }

        private void PushProviderDelay(uint value)
        {
            if (ProviderDelayVariable != null)
            {
                NodesetAccessInternal.ClearValues(ProviderDelayVariable);
                var variant = new Variant(Variant.BuiltInType.UInt32, false, value);
                ProviderDelayVariable.AddValue(variant);
            }

            ProviderDelay = value;
        }

        private void PushProviderIdConfigured(uint value)
        {
            if (ProviderIdVariable != null)
            {
                NodesetAccessInternal.ClearValues(ProviderIdVariable);
                var variant = new Variant(Variant.BuiltInType.UInt32, false, value);
                ProviderIdVariable.AddValue(variant);
            }

            ProviderId = value;
        }

        private void PushProviderIdActive(uint value)
        {
            if (ProviderIdActiveVariable != null)
            {
                NodesetAccessInternal.ClearValues(ProviderIdActiveVariable);
                var variant = new Variant(Variant.BuiltInType.UInt32, false, value);
                ProviderIdActiveVariable.AddValue(variant);
            }

            ProviderIdActive = value;
        }

        private void PushProviderLevel(byte value)
        {
            if (ProviderLevelVariable != null)
            {
                NodesetAccessInternal.ClearValues(ProviderLevelVariable);
                var variant = new Variant(Variant.BuiltInType.Byte, false, value);
                ProviderLevelVariable.AddValue(variant);
            }

            ProviderLevel = value;
        }

        private void PushPubSubImplemented(bool value)
        {
            if (PubSubImplementedVariable != null)
            {
                NodesetAccessInternal.ClearValues(PubSubImplementedVariable);
                var variant = new Variant(Variant.BuiltInType.Boolean, false, value);
                PubSubImplementedVariable.AddValue(variant);
            }

            PubSubImplemented = value;
        }

        private void PushServerImplemented(bool value)
        {
            if (ServerImplementedVariable != null)
            {
                NodesetAccessInternal.ClearValues(ServerImplementedVariable);
                var variant = new Variant(Variant.BuiltInType.Boolean, false, value);
                ServerImplementedVariable.AddValue(variant);
            }

            ServerImplemented = value;
        }

        private void PushStructureIdentifier(string value)
        {
            if (StructureIdentifierVariable != null)
            {
                NodesetAccessInternal.ClearValues(StructureIdentifierVariable);
                var variant = new Variant(Variant.BuiltInType.String, false, value);
                StructureIdentifierVariable.AddValue(variant);
            }

            StructureIdentifier = value;
        }

        private void PushStructureSignatureVersion(ushort value)
        {
            if (StructureSignatureVersionVariable != null)
            {
                NodesetAccessInternal.ClearValues(StructureSignatureVersionVariable);
                var variant = new Variant(Variant.BuiltInType.UInt16, false, value);
                StructureSignatureVersionVariable.AddValue(variant);
            }

            StructureSignatureVersion = value;
        }

        private void PushStructureSignature(uint value)
        {
            if (StructureSignatureVariable != null)
            {
                NodesetAccessInternal.ClearValues(StructureSignatureVariable);
                var variant = new Variant(Variant.BuiltInType.UInt32, false, value);
                StructureSignatureVariable.AddValue(variant);
            }

            StructureSignature = value;
        }

        #endregion

        /// <summary>
        /// Builds the debugger display text from the compact type name, browse name, safety and
        /// non-safety argument names and NodeId.
        /// </summary>
        protected virtual string DebugString()
        {
            var str = new StringBuilder();
            str.Append(GetType().GetCompactName());
            str.Append(" Name=" + BrowseName);
            // Shows "--" for a data type that has not been pulled or could not be resolved, so the
            // display never breaks on null.
            str.Append(" SafetyData=" + (SafetyDataType?.ParameterName ?? "--"));
            str.Append(" NonSafetyData=" + (NonSafetyDataType?.ParameterName ?? "--"));
            str.Append($" NodeId={UaNodeId}");
            return str.ToString();
        }
    }
}
