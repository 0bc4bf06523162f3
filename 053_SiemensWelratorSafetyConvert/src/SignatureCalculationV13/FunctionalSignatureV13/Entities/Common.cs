using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.LblInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using OperandScope = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using IIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.IIdentDataAccess;
using IIdentDataAccessFactory = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.IIdentDataAccessFactory;
using IIdentWrapperFactory = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.IIdentWrapperFactory;
using ILibBlockIdentWrapper = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.ILibBlockIdentWrapper;
using ILibElementGuidExtractor = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.ILibElementGuidExtractor;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
  abstract class BaseIdentWrapperFactory : IIdentWrapperFactory
  {
    /// <summary>
    /// Supplies the version GUID stored on each library block wrapper this factory creates.
    /// </summary>
    readonly ILibElementGuidExtractor m_LibElementGuidExtractor;

    /// <summary>
    /// A null extractor is rejected here, so CreateBlockBasedLibrarySystemBlockIdentWrapper can use
    /// the field without checking it.
    /// </summary>
    protected BaseIdentWrapperFactory(ILibElementGuidExtractor libElementguidExtractor)
    {
      if (libElementguidExtractor == null)
      {
        throw new ArgumentNullException("libElementguidExtractor");
      }
      m_LibElementGuidExtractor = libElementguidExtractor;
    }

    /// <summary>
    /// Gate for GetIdentWrapperSurrogateForSystemBlock: only blocks for which this returns true get
    /// a wrapper.
    /// </summary>
    protected abstract bool IsSystemRelevantLibraryBlock(IFBlock block);
    
    /// <summary>
    /// The subclass check runs first; a block it rejects ends in a FunctionalSignatureException
    /// that carries the block's name, and no wrapper is built.
    /// </summary>
    public IIdentWrapper GetIdentWrapperSurrogateForSystemBlock(IFBlock accessedBlock)
    {
      if (IsSystemRelevantLibraryBlock(accessedBlock))
      {
        return CreateBlockBasedLibrarySystemBlockIdentWrapper(accessedBlock);
      }
            
      throw new FunctionalSignatureException("Could not find appropriate IdentWrapperSurrogate for block " + accessedBlock.Name); 
    }

    /// <summary>
    /// The label name is not checked, so a null name gives a wrapper whose VariableName and Name
    /// are both null.
    /// </summary>
    public IIdentWrapper GetIdentWrapperSurrogateForLabel(string labelName)
    {
      return new LabelIdentWrapper(labelName);
    }

    IIdentWrapper CreateBlockBasedLibrarySystemBlockIdentWrapper(IFBlock block)
    {
      
      // The GUID is read once, here, and kept unchanged on the wrapper for its whole lifetime.
      Guid versionGuid = m_LibElementGuidExtractor.GetVersionGuidOfLibraryBlock(block);

      return new LibBlockIdentWrapper(block, versionGuid);
    }
  }
  
  /// <summary>
  /// Maps each ident wrapper to the data-access class that computes its signature data, choosing by
  /// the wrapper's interfaces, ident kinds or operand type.
  /// </summary>
  sealed class IdentDataAccessFactory : IIdentDataAccessFactory
  {
    readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
    
    /// <summary>
    /// Not readonly because it is assigned in InitDecisionLogic rather than in the constructor body
    /// itself.
    /// </summary>
    Components.CreationHandler<IIdentWrapper, IIdentDataAccess> m_CreationHandler;

    /// <summary>
    /// Constructs a new instance
    /// </summary>
    /// <param name="functionalSignatureBlFactory">A factory</param>
    /// <param name="libraryKnowHowPlus">LibraryKonwHow parameters</param>
    public IdentDataAccessFactory(IFunctionalSignatureBlFactory functionalSignatureBlFactory, ILibraryKnowHowPlus libraryKnowHowPlus)
    {
      if (functionalSignatureBlFactory == null)
      {
        throw new ArgumentNullException("functionalSignatureBlFactory");
      }

      if (libraryKnowHowPlus == null)
      {
        throw new ArgumentNullException("libraryKnowHowPlus");
      }

      m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
      
      // The rule lambdas only read m_FunctionalSignatureBlFactory and IsPlain when a rule creates
      // a target, so each created object sees the factory as it is at that moment.
      InitDecisionLogic();
    }

    /// <summary>
    /// The handler builds the object, and compileInterfaceMember is then written onto it as given;
    /// the default null overwrites any earlier value. If the handler produces nothing, a
    /// FunctionalSignatureException naming the wrapper's VariableName is thrown.
    /// </summary>
    public IIdentDataAccess GetIdentDataAccess(IIdentWrapper identWrapper, ICompileInterfaceMember compileInterfaceMember = null)
    {
      IIdentDataAccess result;
      if (m_CreationHandler.TryCreateTarget(identWrapper, out result))
      {
        result.CompileInterfaceMember = compileInterfaceMember;
        return result;
      }

      throw new FunctionalSignatureException("Could not find appropriate IdentDataAccess for identwrapper " + identWrapper.VariableName);

    }

    /// <summary>
    /// Eleven rules are added: specific wrapper interfaces first, then ident-kind checks, then the
    /// Label operand-type check, and last a catch-all for any non-null wrapper. The FC/FB rule
    /// skips wrappers whose kinds contain InstanceDBCall. For example, a code block call wrapper
    /// marked InstanceDBCall that also implements ICalledInstanceInfo fails rule two and is taken
    /// by the InstanceDB rule. A LabelIdentWrapper reports T_LANGUAGE_BLOCK_ADDRESS, so the Label
    /// rule matches it unless an earlier kind rule has already accepted it.
    /// </summary>
    void InitDecisionLogic()
    {
      // createLogic MUST be in correct order.
      m_CreationHandler = new Components.CreationHandler<IIdentWrapper, IIdentDataAccess>(10);

      // lib block call
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper is ILibBlockCallWrapper, identWrapper => new Components.LibCallIdentDataAccess(m_FunctionalSignatureBlFactory, (ILibBlockCallWrapper)identWrapper, IsPlain));

      // FC and FB call
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper is ICodeBlockCallWrapper && !identWrapper.IsAnyKindContaining(IdentKind.InstanceDBCall), identWrapper => new Components.UserCallIdentDataAccess(m_FunctionalSignatureBlFactory, (ICodeBlockCallWrapper)identWrapper, IsPlain));

      // InstanceDB call
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper is ICalledInstanceInfo, identWrapper => new Components.InstanceDBCallIdentDataAccess(m_FunctionalSignatureBlFactory, (ICalledInstanceInfo)identWrapper, IsPlain));

      // lib block
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper is ILibBlockIdentWrapper, identWrapper => new Components.LibBlockIdentDataAccess(m_FunctionalSignatureBlFactory, (ILibBlockIdentWrapper)identWrapper, IsPlain));

      // DB
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper.IsAnyKindContaining(IdentKind.DBAccess), identWrapper => new Components.DbBlockIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

      // Member
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper.IsAnyKindContaining(IdentKind.InterfaceMemberAccess), identWrapper => new Components.InterfaceMemberIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

      // SimpleAccess
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper.IsAnyKindContaining(IdentKind.SimpleAccess), identWrapper => new Components.SimpleAccessIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, GetPeripheryIdentificationAccessor(), IsPlain));
      
      // GlobalMember
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper.IsAnyKindContaining(IdentKind.GlobalMemberAccess), identWrapper => new Components.GlobalMemberIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain, GetGlobalDriverAccessModeCalculator(IsPlain)));

      // Constant
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper.IsAnyKindContaining(IdentKind.ConstantBlockMemberAccess), identWrapper => new Components.ConstantIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

      // Label
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper.OperandType == TypeClass.T_LANGUAGE_BLOCK_ADDRESS, identWrapper => new Components.LabelIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

      // unknown is a fallback only!
      m_CreationHandler.AddDecisionRule(identWrapper => identWrapper != null, identWrapper => new Components.UnknownIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

    }

    /// <summary>
    /// Only a plain calculator exists. With a non-plain BL factory, creating a GlobalMember data
    /// access throws InvalidOperationException, because the GlobalMember rule calls this at
    /// creation time.
    /// </summary>
    IGlobalDriverAccessModeCalculator GetGlobalDriverAccessModeCalculator(bool isPlain)
    {
      if (isPlain)
      {
        return new GlobalDriverAccessModeCalculatorPlain();
      }

      throw new InvalidOperationException("This is a plain calculator only!");
    }

    /// <summary>
    /// Called anew each time the SimpleAccess rule creates a target; the accessor comes straight
    /// from the BL factory.
    /// </summary>
    IPeripheryIdentificationAccessor GetPeripheryIdentificationAccessor()
    {
      return m_FunctionalSignatureBlFactory.GetPeripheryIdentificationAccessor();
    }

    /// <summary>
    /// True when the BL factory implements IPlainFunctionalSignatureBlFactory. It is evaluated
    /// again on every read, including inside each creation rule.
    /// </summary>
    bool IsPlain
    {
      get { return m_FunctionalSignatureBlFactory is IPlainFunctionalSignatureBlFactory; }
    }
  }

  sealed class LabelIdentWrapper : IIdentWrapper, ILabelWrapper
  {
    public LabelIdentWrapper(string labelName)
    {
      VariableName = labelName;
        
    }

    public IIdent IecplIdent 
    {
      get { return null; }
    }

    public string VariableName { get;  }

    public string Name
    {
      get { return VariableName; }
    }

    public bool IsFailSafe
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// The answer depends only on IdentKind.Label and the requested kinds, never on the label name.
    /// </summary>
    public bool IsAnyKindContaining(params IdentKind[] containingIdentKinds)
    {
      return IdentKind.Label.IsAnyKindContaining(containingIdentKinds);
    }

    /// <summary>
    /// This fixed type is what the Label rule in IdentDataAccessFactory tests for.
    /// </summary>
    public TypeClass OperandType
    {
      get { return TypeClass.T_LANGUAGE_BLOCK_ADDRESS; }
    }

    /// <summary>
    /// Labels have no parent block; any read throws InvalidOperationException.
    /// </summary>
    public IOfflineBlockBase BlockParent 
    {
      get { throw new InvalidOperationException(); }
    }

    public string TypeName { get { return String.Empty; } }

    public IOfflineBlockBase DataBlockBase
    {
      get {  return null; }

    }

    public bool HasDataBlockBase
    {
      get { return false; }
    }

    /// <summary>
    /// Any read throws; the member is instead attached to the data-access object by
    /// IdentDataAccessFactory.GetIdentDataAccess.
    /// </summary>
    public ICompileInterfaceMember CompileInterfaceMember 
    {
      get { throw new FailsafeException("Labels have no datamember"); }      
    }

    public bool TryGetUdt(out IUdt udt)
    {
      throw new NotImplementedException();
    }

    public bool HasUdt
    {
      get { return false; }
    }

    /// <summary>
    /// Throws rather than returning null, unlike LibBlockIdentWrapper.Udt; HasUdt is false.
    /// </summary>
    public IUdt Udt
    {
      get { throw new InvalidOperationException(); }
    }

    public bool HasMember
    {
      get { return false; }
    }

    public IFDataMember Member 
    {
      get { throw new InvalidOperationException("Not supported for base idents."); }
    }

    public IdentStates IdentState
    {
      // Reported as valid, as the other surrogate wrappers report.
      get { return IdentStates.Valid; }
    }

    /// <summary>
    /// Returns null rather than an empty list, so callers must check for null before iterating.
    /// </summary>
    public IList<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> XRefLocations 
    {
      get { return null; }
    }

    public bool HasSliceAccess
    {
      get { return false; }
    }

    public OperandScope Scope
    {
      get { return OperandScope.OS_LOCAL; }
    }

    public int RefId
    {
      get { return 0; }
    }

    public uint BitSize 
    {
      get { return 0; }
    }

    /// <summary>
    /// An empty sequence, not null, so callers can iterate it directly.
    /// </summary>
    public IEnumerable<IIdentWrapper> IndexIdents
    {
      get { return Enumerable.Empty<IIdentWrapper>(); }
    }
  }

  sealed partial class LibBlockIdentWrapper : ILibBlockIdentWrapper, IIdentWrapper
  {
    /// <summary>
    /// The wrapped block; VariableName, Name and BlockName are all read from it on each access.
    /// </summary>
    readonly IFBlock m_Block;
    /// <summary>
    /// A null block is rejected; the version GUID is stored as given, without checks.
    /// </summary>
    public LibBlockIdentWrapper(IFBlock block, Guid versionGUID)
    {
      if (block == null)
      {
        throw new ArgumentNullException("block");
      }
      m_Block = block;
      VersionGuid = versionGUID;
    }

    public Guid VersionGuid { get; }

    public IIdent IecplIdent 
    {
      get { return null; }
    }

    public string VariableName 
    {
      get
      {
        // Taken from the block's library extension display name, whereas Name and BlockName return
        // the block's own BlockName, so the two can differ.
        return (m_Block.GetFBlockExtension<Interface.FOM.FBlockExtensions.IFLibraryBlock>()).LibraryPartDisplayName;
      }
    }
    
    public string Name
    {
      get { return m_Block.BlockName; }
    }
    
    public bool IsFailSafe
    {
      get
      {
        return true;
      }
    }

    public bool IsAnyKindContaining(params IdentKind[] containingIdentKinds)
    {
      // Kind queries are answered as for IdentKind.LibraryBlockCall, whatever the wrapped block
      // is.
      return IdentKind.LibraryBlockCall.IsAnyKindContaining(containingIdentKinds);
    }

    /// <summary>
    /// Reported as T_FC for every library block, whatever kind the wrapped block actually is.
    /// </summary>
    public TypeClass OperandType
    {
      get { return TypeClass.T_FC; }
    }

    public IdentStates IdentState
    {
      get { return IdentStates.Valid; }
    }

    public IOfflineBlockBase BlockParent
    {
      get { return null; }
    }

    public string TypeName
    {
      get { return string.Empty; }
    }

    public IOfflineBlockBase DataBlockBase
    {
      get { return null; }
    }

    public bool HasDataBlockBase
    {
      get { return false; }
    }

    public ICompileInterfaceMember CompileInterfaceMember
    {
      get { throw new FailsafeException("LibBlocks have no datamember"); }
    }

    public bool HasUdt
    {
      get { return false; }
    }

    /// <summary>
    /// Returns null instead of throwing, in line with HasUdt being false and TryGetUdt returning
    /// false.
    /// </summary>
    public IUdt Udt
    {
      get { return null; }
    }

    public bool HasMember
    {
      get { return false; }
    }

    public IFDataMember Member 
    {
      get { throw new InvalidOperationException("Not supported for base idents."); }
    }

    public IList<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> XRefLocations
    {
      get { return null; }
    }

    // A library block wrapper names no UDT (HasUdt is false).
    public bool TryGetUdt(out IUdt udt)
    {
      udt = null;
      return false;
    }

    public string BlockName
    {
      get { return m_Block.BlockName; }
    }

    public bool HasSliceAccess 
    {
      // Evaluates to false, because IecplIdent returns null and a null reference never passes the
      // ISimaticStorage type test.
      get { return IecplIdent is ISimaticStorage && (((ISimaticStorage)IecplIdent).AccessModifier != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.undef); }
    }

    public OperandScope Scope
    {
      get { return OperandScope.OS_LOCAL; }
    }

    public int RefId
    {
      get { return 0; }
    }

    public uint BitSize 
    {
      get { return 0; }
    }

    public IEnumerable<IIdentWrapper> IndexIdents
    {
      // An empty sequence: a library block wrapper has no index idents.
      get { return Enumerable.Empty<IIdentWrapper>(); }
    }
  }
}
