using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Calculation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  /// <summary>
  /// An abstract class for all code task strategies, that calculates values.
  /// </summary>
  internal abstract class CalculationStrategyBase : CodedProtectionStrategyBase
  {
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="CalculationStrategyBase"/> class.
    /// </summary>
    /// <param name="libraryIdentifierMappingNameConventions">The library mappings to user constant naming conventions.</param>
    /// <param name="libraryIdentifierMappingFactory">The abstract factory for failsafe library objects.</param>
    /// <param name="ifElementType">Type of if element.</param>
    protected CalculationStrategyBase(ILibraryIdentifierMappingNameConventions libraryIdentifierMappingNameConventions,
                                      ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory, IfElementType ifElementType)
      : base(libraryIdentifierMappingNameConventions)
    {
      LibraryIdentifierMappingFactory = libraryIdentifierMappingFactory;
      IfElementType = ifElementType;
    }
    #endregion
    
    #region Protected properties
    /// <summary>
    /// Gets the type of if element.
    /// </summary>
    protected IfElementType IfElementType { get; }
    #endregion

    #region Private properties
    /// <summary>
    /// Gets the factory for identifier mapping with F-Library.
    /// </summary>
    private ILibraryIdentifierMappingFactory LibraryIdentifierMappingFactory { get; }
    #endregion

    #region Public methods
    /// <summary>
    /// Gets the priority of the task.
    /// </summary>
    public override CodedProtectionTaskPriority Priority
    {
      get
      {
        return CodedProtectionTaskPriority.MainTask;
      }
    }
    #endregion

    #region Protected methods
    /// <summary>
    /// Called when [execute].
    /// </summary>
    /// <param name="failsafeCodeNode">The failsafe code action node.</param>
    /// <param name="stackData">The stack data.</param>
    protected override void OnExecute(IFailsafeCodeElement failsafeCodeNode, IStackData stackData)
    {
      // Only operands of the configured if-element type are processed; each one rewrites its local
      // constant and the tracer value for the current if element.
      foreach (var failsafeOperand in GetOperandsWhere(failsafeCodeNode, IfElementType))
      {
        ReplaceIfConstantOperand(failsafeOperand, stackData);
      }
    }

    /// <summary>
    /// Determines whether the strategy to execute is part of the node.
    /// </summary>
    /// <param name="failsafeCodeNode">Node on which the strategy might be applied.</param>
    /// <returns>
    /// If the strategy is a single node, <c>null</c> is returned if the given node does not fit to the strategy.
    /// If the strategy consists of more then one node, <c>true</c> is returned if the strategy to this node is still in process.
    /// Otherwise <c>false</c>.
    /// </returns>
    protected override bool OnIsStrategyPartOfNode(IFailsafeCodeElement failsafeCodeNode)
    {
      return IsAnyOperandPartOfStrategy(failsafeCodeNode, IfElementType);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Replaces If constant operand.
    /// </summary>
    /// <param name="ifConstant">The if constant operand.</param>
    /// <param name="stackData">The stack data.</param>
    private void ReplaceIfConstantOperand(IFailsafeCodeOperand ifConstant, IStackData stackData)
    {
      // The innermost if element is read with Peek, not popped, so the position stack is left
      // unchanged for later strategies working on the same node.
      IIfElement ifElement = stackData.GetPositionStack()
                                      .Peek();
      long constantValue = CalculateConstant(ifElement);
      
      // The constant is written first and the tracer value assigned afterwards; if the local
      // constant is missing, the exception below stops the call before the tracer value is
      // assigned.
      ReplaceConstantInLocalConstant(ResolveLocalConstantName(ifConstant), constantValue, stackData.CodeBlock);
      WriteTracerAktToInterfaceStartValue(ifElement, stackData);
    }
    
    /// <summary>
    /// Calculates the constant value.
    /// </summary>
    /// <param name="ifElement">The if element.</param>
    /// <returns>The calculated constant value.</returns>
    protected abstract long CalculateConstant(IIfElement ifElement);
    
    /// <summary>
    /// Resolves the name of the local constant.
    /// </summary>
    /// <param name="ifConstant">The if constant operand.</param>
    /// <returns>The name of the local constant</returns>
    private string ResolveLocalConstantName(IFailsafeCodeOperand ifConstant)
    {
      // Operand text carries a '#' prefix for local constants; every '#' is stripped, so "#C1"
      // resolves to "C1".
      return ifConstant.CodeText
                       .Replace("#", string.Empty);
    }
    
    /// <summary>
    /// Writes the new calculated value to the interface start value.
    /// </summary>
    /// <param name="ifElement">The if element.</param>
    /// <param name="stackData">The stack data.</param>
    private void WriteTracerAktToInterfaceStartValue(IIfElement ifElement, IStackData stackData)
    {
      // The current tracer value is always assigned, whatever the if element type of this
      // strategy.
      stackData.AssignTracerAktValue(ifElement.TracerDescription
                                              .GetCodedTracerValue(TracerExpectationType.TracerAkt));
    }
    
    /// <summary>
    /// Replaces the constant in the local constant definition.
    /// </summary>
    /// <param name="localConstantName">Name of the local constant.</param>
    /// <param name="constantValue">Value of the constant.</param>
    /// <param name="codeBlock">The code block.</param>
    private void ReplaceConstantInLocalConstant(string localConstantName, long constantValue, IFCodeBlock codeBlock)
    {
      ILibraryIdentifierMapping mapping = LibraryIdentifierMappingFactory.CreateMapping(codeBlock, localConstantName);
      // A missing user constant is a hard error here rather than a skip, because the calculated
      // value would otherwise be silently lost.
      if (!mapping.UserConstantExists)
      {
        throw new InvalidOperationException("The local constant " + localConstantName + " does not exist!");
      }

      IFDataMember dataMemberBSignature = mapping.BSignatureDataMember;
      // A non-zero value is kept, so a constant already set in an earlier run is not overwritten;
      // only a zero value, or the test CPU, takes the new value.
      if ((dataMemberBSignature.GetValue<int>() == 0) || InsideUnitTest(dataMemberBSignature.Block.Cpu))
      {
        // The value is stored as a decimal string; a long outside the int range would no longer
        // match what GetValue<int> reads back.
        dataMemberBSignature.SetValue(Convert.ToString(constantValue));
      }
    }

    /// <summary>
    /// Determines whether the cpu is the dummy cpu for regression/unit tests.
    /// </summary>
    /// <param name="unspecificCpu">The unspecific cpu of the regression test.</param>
    /// <returns>True, if it is a dummy cpu, otherwise false.</returns>
    private bool InsideUnitTest(IUnspecificCpu unspecificCpu)
    {
      // Case-sensitive exact comparison of the CPU name.
      return unspecificCpu.Name.Equals("IUnitTest");
    }
    #endregion
  }
}
