/*
 * Turns parts of coded instructions into ident data access objects in two steps. First it gets an
 * ident wrapper: either a surrogate from the wrapper factory for called blocks, instance data
 * blocks, labels and constants, or the plain ident wrapper of a parameter's associated user pin.
 * Then it hands that wrapper to the data access factory. For user-pin operands, a compile
 * interface member is attached only when the value has a data member and the pin's ident is
 * fail-safe or lies in a library source block. The instruction and parameter lookups return null
 * when no case applies. Both are virtual, and the factories sit in protected fields, so derived
 * builders can replace them.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using ICodedIdentDataAccessBuilder = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.ICodedIdentDataAccessBuilder;
using IIdentDataAccess = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IIdentDataAccess;
using IIdentDataAccessFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IIdentDataAccessFactory;
using IIdentWrapperFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IIdentWrapperFactory;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
  /// <summary>
  ///   Provides methods to create <see cref="IIdentDataAccess" /> from instances that implement <see cref="IIdentWrapper" />
  ///   and <see cref="ICompileInterfaceMember" /> from <see cref="ICoded">ICoded</see> elements.
  /// </summary>
  internal class CodedIdentDataAccessBuilder : ICodedIdentDataAccessBuilder
  {
    #region Member variables
    /// <summary>
    /// Both factories are required, because the constructor throws on null, and derived builders
    /// share them.
    /// </summary>
    protected readonly IIdentWrapperFactory m_IdentWrapperFactory;

    protected readonly IIdentDataAccessFactory m_IdentDataAccessFactory;
    #endregion

    #region Construction
    /// <summary>
    ///   Initializes a new instance of the <see cref="CodedIdentDataAccessBuilder" /> class.
    /// </summary>
    /// <param name="identDataAccessFactory">The factory to create ident data access objects.</param>
    /// <param name="identWrapperFactory">The factory to create ident wrapper objects.</param>
    public CodedIdentDataAccessBuilder(IIdentDataAccessFactory identDataAccessFactory, IIdentWrapperFactory identWrapperFactory)
    {
      if (identDataAccessFactory == null)
        throw new ArgumentNullException(nameof(identDataAccessFactory));

      if (identWrapperFactory == null)
        throw new ArgumentNullException(nameof(identWrapperFactory));
      m_IdentWrapperFactory = identWrapperFactory;

      m_IdentDataAccessFactory = identDataAccessFactory;
    }
    #endregion

    #region ICodedIdentDataAccessBuilder Members
    /// <inheritdoc />
    public IIdentDataAccess GetIdentDataAccessForCalledBlock(IGenericInstruction callInstruction)
    {
      // Wraps the called block's Block in a surrogate. The instance data block is handled
      // separately by the next method.
      return m_IdentDataAccessFactory.GetIdentDataAccess(m_IdentWrapperFactory.GetIdentWrapperSurrogate(callInstruction.CalledBlock.Block));
    }

    /// <inheritdoc />
    public IIdentDataAccess GetIdentDataAccessForInstanceDataBlock(IGenericInstruction callInstruction)
    {
      // Reads CallParameter.Value without checking HasValue, so callers must use this only for
      // calls that carry a call parameter; the instruction info factory checks this before
      // calling. A multi-instance is identified by its name, while a plain instance uses the data
      // block itself.
      if (callInstruction.CallParameter.Value.Callable.HasMultiInstance)
      {
        // multi instance
        return m_IdentDataAccessFactory.GetIdentDataAccess(
          m_IdentWrapperFactory.GetIdentWrapperSurrogateForCalledMultiInstance(callInstruction.CallParameter.Value.Callable.MultiInstance.Name));
      }
      // normal fb instance data block.
      return m_IdentDataAccessFactory.GetIdentDataAccess(m_IdentWrapperFactory.GetIdentWrapperSurrogate(callInstruction.CallParameter.Value.Callable.DataBlock));
    }

    /// <inheritdoc />
    public IIdentDataAccess GetIdentDataAccessForLabel(string labelName)
    {
      return m_IdentDataAccessFactory.GetIdentDataAccess(m_IdentWrapperFactory.GetIdentWrapperSurrogateForLabel(labelName));
    }

    /// <inheritdoc />
    public virtual IIdentDataAccess GetIdentDataAccessForInstruction(IMacroInstruction instruction)
    {
      // Any followed by Single means an instruction with no Operand parameter yields null, and
      // Single would throw if there were more than one.
      if (instruction.InterfaceParameters.Any(InterfaceParameterDefinitions.Operand))
      {
        IInterfaceParameter operand = instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Operand);
        // Only an operand wired to a user pin with a plain location gets an ident. For example, an
        // operand whose pin has no plain location falls through to the null return.
        if (operand.HasValue && operand.Value.HasAssociatedUserPin && operand.Value.AssociatedUserPin.HasPlainLocation)
        {
          // NeedsDataMember decides whether the compile interface member travels with the wrapper;
          // when it is null, the factory receives only the pin's plain ident wrapper.
          var compileIntefaceMember = NeedsDataMember(operand) ? operand.Value.CompileIntefaceMember : null;
          return m_IdentDataAccessFactory.GetIdentDataAccess(operand.Value.AssociatedUserPin.PlainIdentWrapper, compileIntefaceMember);
        }
      }
      return null;
    }

    /// <inheritdoc />
    public virtual IIdentDataAccess GetIdentDataAccessForParameter(IInterfaceParameter parameter)
    {
      // The user-pin path is tried first, exactly as for instruction operands.
      if (parameter.HasValue && parameter.Value.HasAssociatedUserPin && parameter.Value.AssociatedUserPin.HasPlainLocation)
      {
        var compileIntefaceMember = NeedsDataMember(parameter) ? parameter.Value.CompileIntefaceMember : null;
        return m_IdentDataAccessFactory.GetIdentDataAccess(parameter.Value.AssociatedUserPin.PlainIdentWrapper, compileIntefaceMember);
      }
      // Otherwise, a constant with extended storage is wrapped as a constant surrogate built from
      // its operand type and stored value, with no compile interface member.
      if (parameter.InterfaceType == InterfaceType.Constant && parameter.HasExtendedStorageParameter)
      {
        IIdentWrapper identWrapper = m_IdentWrapperFactory.GetIdentWrapperSurrogateForConstant(parameter.DataType.OperandType, parameter.ExtendedStorageParameter.Value);
        return m_IdentDataAccessFactory.GetIdentDataAccess(identWrapper);
      }
      // Any other parameter, such as a constant without extended storage, gets no ident access.
      return null;
    }
    #endregion

    #region Member functions
    /// <summary>
    /// Reads AssociatedUserPin.PlainIdentWrapper without a guard, so it relies on callers having
    /// checked HasAssociatedUserPin and HasPlainLocation, as both call sites do. Evaluation
    /// short-circuits: without a data member the wrapper is never inspected, and a fail-safe ident
    /// skips the library check.
    /// </summary>
    private bool NeedsDataMember(IInterfaceParameter parameter)
    {
      return parameter.Value.HasDataMember && (parameter.Value.AssociatedUserPin.PlainIdentWrapper.IsFailSafe
                                                 || IsPlainIdentOfLibrarySourceBlock(parameter));
    }

    private bool IsPlainIdentOfLibrarySourceBlock(IInterfaceParameter parameter)
    {
      if (parameter.Value.HasAssociatedUserPin && parameter.Value.AssociatedUserPin.HasPlainLocation)
      {
        // True only when the pin's block parent is an IFBlock whose extension is a plain library
        // source block. Any other parent, including one that is not an IFBlock, gives false.
        if (parameter.Value.AssociatedUserPin.PlainIdentWrapper.BlockParent is IFBlock && ((IFBlock)parameter.Value.AssociatedUserPin.PlainIdentWrapper.BlockParent).FBlockExtension is IFPlainLibrarySourceBlock)
        {
          return true;
        }
      }
      return false;
    }
    #endregion
  }
}
