/*
 * Abstract base for diagram nodes that wraps subclass-supplied abstract getters in public
 * properties and adds one-time, lazy resolution of connections and used resources. Most properties
 * call CheckForDisposed and then the matching Get method. Reading Connections, UsedFModules or
 * UsedFCommunications triggers Resolve. Resolve runs the subclass's ResolveInternal first and then
 * hands this node to the two resolvers. Source and destination types pass through TryConvertBool.
 * Equality and hashing are sealed here and delegated to the subclass, and disposal drops the net
 * reference and clears the resolved flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal abstract class FNodeBase : DisposableObjectBase, IFNode
    {
       private readonly IUsedFModulesResolver m_UsedFModulesResolver;
       private readonly IUsedFCommunicationResolver m_UsedFCommunicationResolver;
       private IFModules m_UsedFModules;
       /// <summary>
       /// Set to true before any resolution work starts, so a nested Resolve call made while
       /// resolving returns immediately instead of recursing.
       /// </summary>
       private bool m_Resolved;
       private int m_PathNumber;
       private IFNet m_FNet;
       private readonly IOptionalParameterDetector m_OptionalParameterDetector;
       /// <summary>
       /// Shared set supplied by the factory. Membership is tested with a GateDataTypeData built
       /// from the gate type and the converted source type.
       /// </summary>
       private readonly HashSet<GateDataTypeData> m_EnoEnabledGates;
       /// <summary>
       /// Read once at construction. When true, EnoIsEnabled no longer needs a routable output.
       /// </summary>
       private readonly bool m_EnoIsAlwaysEnabledForEnoGates;
       private IEnumerable<IFCommunication> m_UsedFCommunications;

       protected abstract GateType GetGateType();
       protected abstract TypeClass GetSrcType();
       protected abstract TypeClass GetDestType();
       protected abstract IIdentWrapper GetIdent();
       protected abstract bool GetHasXRefLocation();
       protected abstract bool GetIsAckOpParameter();
       protected abstract bool GetIsLibraryParameterWithAllowedStandardReadWrite();
       protected abstract CrossRefLocation GetXRefLocation();
       protected abstract bool GetIsNegated();
       protected abstract bool GetConnectedToMultiRoot();
       protected abstract bool GetHasIdent();
       protected abstract int GetHashCodeInternal();
       protected abstract bool EqualsInternal(object obj);
       protected abstract bool GetIsCall();
       protected abstract bool GetIsUserCall();
       protected abstract bool GetIsLibraryCall();
       protected abstract bool GetIsContact();
       protected abstract bool GetIsInputContactNode();
       protected abstract void ResolveInternal();

       protected abstract bool GetTryToConvertBoolAllowed();
       public abstract TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data);

       /// <summary>
       /// The constructor stores its collaborators and null-checks five of them. It also asks the
       /// factory for the gate set, a per-node optional parameter detector and the developer
       /// setting.
       /// </summary>
       protected FNodeBase(IFNet fNet, FNodeType fNodeType, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, IKopFupBlFactory kopFupBlFactory)
       {
          if (fNet == null) throw new ArgumentNullException("fNet");
          if (fNodeConnectionsEditable == null) throw new ArgumentNullException("fNodeConnectionsEditable");
          if (blCommonFactory == null) throw new ArgumentNullException("blCommonFactory");
          if (usedFModulesResolver == null) throw new ArgumentNullException("usedFModulesResolver");
          if (usedFCommunicationResolver == null) throw new ArgumentNullException("usedFCommunicationResolver");

          FNet = fNet;
          NodeType = fNodeType;
          PathNumber = pathNumber;
          ConnectionsEdit = fNodeConnectionsEditable;
          BlCommonFactory = blCommonFactory;
          m_UsedFModulesResolver = usedFModulesResolver;
          m_UsedFCommunicationResolver = usedFCommunicationResolver;
          m_EnoEnabledGates = kopFupBlFactory.EnoEnabledGates;
          // The detector is created with this node while the derived class's constructor body has
          // not yet run.
          m_OptionalParameterDetector = kopFupBlFactory.CreateOptionalParameterDetector(this);
          m_EnoIsAlwaysEnabledForEnoGates = kopFupBlFactory.DevSetting.IsDeveloperSettingActive(DevelopmentSettings.EnoIsAlwaysEnabledForEnoGatesTasteGlatteOption);
       }

       protected IBlCommonFactory BlCommonFactory { get; }

       public GateType GateType
       {
          get
          {
             CheckForDisposed();
             return GetGateType();
          }
       }

       public FNodeType NodeType { get; }

       /// <summary>
       /// A new value is built on each read, pairing GateType with the converted SrcType. The
       /// lookup in m_EnoEnabledGates relies on this type's own equality.
       /// </summary>
       public GateDataTypeData GateDataTypeData
       {
          get
          {
             return new GateDataTypeData(GateType, SrcType);
          }
       }

       public override string ToString()
       {
          return "FNode: " + GateType;
       }

       /// <summary>
       /// The subclass type is passed through TryConvertBool. For example, a subclass that reports
       /// DT_BYTE and allows conversion yields DT_BOOL here.
       /// </summary>
       public TypeClass SrcType
       {
          get
          {
             CheckForDisposed();
             return TryConvertBool(GetSrcType());
          }
       }

       public TypeClass DestType
       {
          get
          {
             CheckForDisposed();
             return TryConvertBool(GetDestType());
          }
       }

       /// <summary>
       /// Callers must check HasIdent first. Otherwise this throws InvalidOperationException before
       /// GetIdent is reached.
       /// </summary>
       public IIdentWrapper Ident
       {
          get
          {
             CheckForDisposed();
             if (!HasIdent)
             {
                throw new InvalidOperationException("This FNode has no Ident. Please aks HasIdent before accessing!");
             }
             return GetIdent();
          }
       }

       public bool IsAckOpParameter
       {
          get
          {
             CheckForDisposed();
             return GetIsAckOpParameter();
          }
       }

       public bool IsLibraryParameterWithAllowedStandardReadWrite
       {
          get
          {
             CheckForDisposed();
             return GetIsLibraryParameterWithAllowedStandardReadWrite();
          }
       }

       public bool HasXRefLocation
       {
          get
          {
             CheckForDisposed();
             return GetHasXRefLocation();
          }
       }

       /// <summary>
       /// Throws ArgumentException when HasXRefLocation is false, so callers test that property
       /// first.
       /// </summary>
       public CrossRefLocation XRefLocation
       {
          get
          {
             if (!HasXRefLocation)
             {
                throw new ArgumentException("This node ident has no XRefLocation. Please ask the property HasXRefLocation before accessing this property.");
             }

             return GetXRefLocation();
          }
       }

       public bool HasIdent
       {
          get
          {
             CheckForDisposed();
             return GetHasIdent();
          }
       }

       public int PathNumber
       {
          get
          {
             CheckForDisposed();
             return m_PathNumber;
          }
          private set
          {
             m_PathNumber = value;
          }
       }

       public IFNet FNet
       {
          get
          {
             CheckForDisposed();
             return m_FNet;
          }
          private set
          {
             m_FNet = value;
          }
       }

       /// <summary>
       /// Delegates to the owning net, so it goes through the FNet getter and its disposal check.
       /// </summary>
       public IFPlainSourceBlock ParentBlock
       {
          get
          {
             CheckForDisposed();
             return FNet.ParentBlock;
          }
       }

       public IPlainSourceBlockContent ParentBlockContent
       {
          get
          {
             CheckForDisposed();
             return FNet.ParentContentBlock;
          }
       }

       public bool IsNegated
       {
          get
          {
             CheckForDisposed();
             return GetIsNegated();
          }
       }

       public bool IsOverflowGate
       {
          get
          {
             CheckForDisposed();
             return GateType == GateType.F_GATE_OFFSET_OVERFLOW;
          }
       }

       /// <summary>
       /// True only when the gate/type pair is in the shared set and either a routable output
       /// exists or the developer setting is on. For example, a listed gate with no routable output
       /// gives false unless the setting is active. Reading Connections here may trigger Resolve.
       /// </summary>
       public bool EnoIsEnabled
       {
          get
          {
             CheckForDisposed();
             return m_EnoEnabledGates.Contains(GateDataTypeData) && (Connections.HasRoutableOutput || m_EnoIsAlwaysEnabledForEnoGates);
          }
       }

       public bool ConnectedToMultiRoot
       {
          get
          {
             CheckForDisposed();
             return GetConnectedToMultiRoot();
          }
       }

       public bool IsCall
       {
          get
          {
             CheckForDisposed();
             return GetIsCall();
          }
       }

       public bool IsUserCall
       {
          get
          {
             CheckForDisposed();
             return GetIsUserCall();
          }
       }

       public bool IsLibraryCall
       {
          get
          {
             CheckForDisposed();
             return GetIsLibraryCall();
          }
       }

       public bool IsContact
       {
          get
          {
             CheckForDisposed();
             return GetIsContact();
          }
       }

       public bool IsInputContact
       {
          get
          {
             CheckForDisposed();
             return GetIsInputContactNode();
          }
       }

       /// <summary>
       /// Runs Resolve on first access, so callers see the connections the subclass filled in
       /// during ResolveInternal.
       /// </summary>
       public IFNodeConnections Connections
       {
          get
          {
             CheckForDisposed();
             Resolve();
             return ConnectionsEdit;
          }
       }

       /// <summary>
       /// Sealed so that subclasses supply equality only through EqualsInternal and
       /// GetHashCodeInternal, which must agree with each other.
       /// </summary>
       public sealed override int GetHashCode()
       {
          return GetHashCodeInternal();
       }

       public sealed override bool Equals(object obj)
       {
          return EqualsInternal(obj);
       }

       /// <summary>
       /// Routes to the object overload so that both Equals paths give the same answer.
       /// </summary>
       public bool Equals(IFNode other)
       {
          return Equals((object) other);
       }

       protected IFNodeConnectionsEditable ConnectionsEdit { get; }

       /// <summary>
       /// Maps DT_BYTE to DT_BOOL only when the subclass allows it. Every other type, and DT_BYTE
       /// without permission, is returned unchanged.
       /// </summary>
       private TypeClass TryConvertBool(TypeClass operandType)
       {
          if (GetTryToConvertBoolAllowed() && operandType == TypeClass.DT_BYTE)
          {
             return TypeClass.DT_BOOL;
          }

          return operandType;
       }

       /// <summary>
       /// Keeps only the Bool, Int and Dint member infos known for the block. The Where is
       /// deferred, so it is evaluated each time the result is enumerated.
       /// </summary>
       protected IEnumerable<IMemberInfo> GetStandardParametersReadWriteAllowed(IFBlock fBlock, ILibraryKnowHowPlus libraryKnowHowPlus)
       {
          return libraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(fBlock).Where(t =>
                                                                                                        t.MemberType == MemberTypeEnum.Bool ||
                                                                                                        t.MemberType == MemberTypeEnum.Int ||
                                                                                                        t.MemberType == MemberTypeEnum.Dint);
       }

       #region IFNode implementation

       /// <summary>
       /// Runs at most once per node until disposal. After ResolveInternal, the resolvers receive
       /// this node. If they read UsedFModules or UsedFCommunications during resolution, they get
       /// the still-unassigned value, because the flag is already set.
       /// </summary>
       public void Resolve()
       {
          CheckForDisposed();
          if (!m_Resolved)
          {
             m_Resolved = true;
             ResolveInternal();
             ResolveUsedFModules();
             ResolveUsedFCommunications();
          }
       }

       private void ResolveUsedFModules()
       {
          m_UsedFModules = m_UsedFModulesResolver.ResolveFModules(this);
       }

       private void ResolveUsedFCommunications()
       {
          m_UsedFCommunications = m_UsedFCommunicationResolver.ResolveFCommunications(this);
       }

       /// <summary>
       /// Resolves lazily on first read, then returns the cached resolver result.
       /// </summary>
       public IFModules UsedFModules
       {
          get
          {
             if (!m_Resolved)
             {
                Resolve();
             }

             return m_UsedFModules;
          }
       }

       public IEnumerable<IFCommunication> UsedFCommunications
       {
          get
          {
             if (!m_Resolved)
             {
                Resolve();
             }

             return m_UsedFCommunications;
          }
       }

       /// <summary>
       /// Calls Detect on every call, with no caching here, and filters the result by parameter
       /// type.
       /// </summary>
       public IEnumerable<IOptionalParameter> GetOptionalParameters(OptionalParameterType optionalParameterType)
       {
          return m_OptionalParameterDetector.Detect().Where(t => t.ParameterType == optionalParameterType);
       }

       public IEnumerable<IOptionalParameter> OptionalParameters
       {
          get
          {
             return m_OptionalParameterDetector.Detect();
          }
       }

       /// <summary>
       /// Defaults to the gate type's enum name, and subclasses may override it.
       /// </summary>
       public virtual string Name
       {
          get
          {
             return GateType.ToString();
          }
       }

       /// <summary>
       /// Wraps the given array in a read-only view without copying it.
       /// </summary>
       protected static IEnumerable<GateType> CreateReadOnlyGateTypes(params GateType[] gateTypes)
       {
          return new ReadOnlyCollection<GateType>(gateTypes);
       }
       #endregion

       /// <summary>
       /// Resetting m_Resolved means a later Resolve would run the whole resolution again.
       /// </summary>
       protected override void OnDispose()
       {
          m_FNet = null;
          m_Resolved = false;
       }
       /// <summary>
       /// Converts the ident through the factory and requires the result to be an
       /// ICalledInstanceInfo. Otherwise it throws, with the ident's name in the message.
       /// </summary>
       protected ICalledInstanceInfo CreateCalledInstanceInfo(IIdent ident)
       {
          var calledInstanceInfo = BlCommonFactory.CreateFailsafeIdent(ident) as ICalledInstanceInfo;

          if (calledInstanceInfo == null)
          {
             throw new InvalidOperationException("The ident is no valid called instance info. " + ident.Name);
          }

          return calledInstanceInfo;
       }

       /// <summary>
       /// Pre-sets the called block only when the wrapper is an ILibBlockCallWrapper. Any other
       /// wrapper is left untouched.
       /// </summary>
       protected static void SetPossibleCalledBlockOnLibraryIdent(IIdentWrapper identWrapper, IFCodeBlock calledLibBlock)
       {
          var libBlockCallWrapper = identWrapper as ILibBlockCallWrapper;

          if (libBlockCallWrapper != null)
          {
             ((ILibBlockCallWrapper)libBlockCallWrapper).PreSetCalledCodeBlock(calledLibBlock);
          }
       }
    }
}
