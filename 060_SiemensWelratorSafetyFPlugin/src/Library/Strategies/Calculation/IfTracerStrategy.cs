using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Calculation
{
  /// <summary>
  /// Strategy for <see cref="IIfTracer"/> operands in if-elements.
  /// </summary>
  internal class IfTracerStrategy : CalculationStrategyBase
  {
    #region Private fields
    /// <summary>
    /// Dictionary of allowed IfElementTypes with the corresponding TracerExpectationTypes.
    /// </summary>
    private readonly Dictionary<IfElementType, TracerExpectationType> m_ConstantMap =
      new Dictionary<IfElementType, TracerExpectationType>
        {
          { IfElementType.If_TracerR, TracerExpectationType.Tracer_R },
          { IfElementType.If_TracerE, TracerExpectationType.Tracer_E },
          { IfElementType.If_TracerAkt, TracerExpectationType.Tracer_Akt }
        };
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="IfTracerStrategy"/> class.
    /// </summary>
    /// <param name="libraryIdentifierMappingNameConventions">The library mappings to user constant naming conventions.</param>
    /// <param name="libraryIdentifierMappingFactory">The abstract factory for failsafe library objects.</param>
    /// <param name="ifElementType">Type of the if constant.</param>
    public IfTracerStrategy(ILibraryIdentifierMappingNameConventions libraryIdentifierMappingNameConventions,
                            ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory,
                            IfElementType ifElementType)
      : base(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, ifElementType)
    {
    }
    #endregion

    #region Protected methods
    /// <summary>
    /// Calculates the tracer value.
    /// </summary>
    /// <param name="ifElement">The if element.</param>
    /// <returns>Calculated tracer.</returns>
    protected override long CalculateConstant(IIfElement ifElement)
    {
      // The indexer throws KeyNotFoundException when the strategy was built with an if-element
      // type other than the three mapped ones.
      return ifElement.TracerDescription.GetCodedTracerValue(m_ConstantMap[IfElementType]);
    }
    #endregion
  }
}
