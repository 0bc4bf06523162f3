using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.DomainModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  /// <summary>
  /// Check service called by the graphic editor; each Try method returns whether the request could
  /// be handled, and its out values hold only when it returns true.
  /// </summary>
  internal interface IFlgNetCheck : IEquationSupport, IAutoModeTypeProvider
  {
    /// <summary>
    /// Checks an operand
    /// </summary>
    /// <param name="supportIdentification">The tag and block information</param>
    /// <param name="checkPin">The checkable pin that should be examined</param>
    /// <param name="messageCell">The returned message cell</param>
    /// <returns></returns>
    bool TryCheckOperand(IFlgIdentification supportIdentification, IFlgCheckOperand checkPin, out IMessageCell messageCell);

    /// <summary>
    /// Checks a connection
    /// </summary>
    /// <param name="supportIdentification">The tag and block information</param>
    /// <param name="checkCon">The checkable connection that should be examined</param>
    /// <param name="messageCell">The returned message cell</param>
    /// <returns></returns>
    bool TryCheckConnection(IFlgIdentification supportIdentification, ICheckConnection checkCon, out IMessageCell messageCell);

    /// <summary>
    /// Gets the names of an operand
    /// </summary>
    /// <param name="supportIdentification">The tag and block information</param>
    /// <param name="refId">An unique id to identify the operand</param>
    /// <param name="symbolicName">The returned symbolic name</param>
    /// <param name="absoluteName">The returned absolute name</param>
    /// <param name="operandFound">True if the requested operand could be found</param>
    /// <returns></returns>
    bool TryGetNames(IFlgIdentification supportIdentification, int refId, out string symbolicName, out string absoluteName, out bool operandFound);

    /// <summary>
    /// Gets the pin types for the given checkable pin
    /// </summary>
    /// <param name="supportIdentification">The tag and block information</param>
    /// <param name="checkPin">The checkable pin that should be examined</param>
    /// <param name="pinTypes">The pin types for the given checkable pin</param>
    /// <returns></returns>
    bool TryGetPinTypes(IFlgIdentification supportIdentification, IFlgCheckOperand checkPin, out DataTypeConversionTypeTuple[] pinTypes);

    /// <summary>
    /// Provides the types that could be used for an input of an instruction, filtered by another type
    /// </summary>
    /// <param name="gate">name of the gate for which the possible types should be calculated</param>
    /// <param name="refId"></param>
    /// <param name="otherTypeName"></param>
    /// <param name="otherType"></param>
    /// <param name="allTypes">the types which should be available</param>
    /// <param name="possibleTypes">the possible types for the gate</param>
    /// <returns></returns>
    bool TryGetPossibleTypes(string gate, int refId, string otherTypeName, string otherType, string[] allTypes, out string[] possibleTypes);

    /// <summary>
    /// Provides the types that could be used for an input of an instruction
    /// </summary>
    bool TryGetPossibleTypes(string gate, int refId, string[] allTypes, out string[] possibleTypes);

    /// <summary>
    /// Checks a pin that has no operand text, for example whether it may stay empty.
    /// </summary>
    bool TryCheckEmptyOperand(IFlgIdentification supportIdentification, IFlgCheckOperand checkOperand, out IMessageCell messageCell);

    /// <summary>
    /// Checks if a change of the cardinality is allowed
    /// </summary>
    /// <param name="owner">the element whose cardinality should be changed</param>
    /// <param name="name"></param>
    /// <param name="currentValue">The current cardinality</param>
    /// <param name="newValue">the new cardinality</param>
    /// <param name="canChange">true if the cardinality can be changed</param>
    /// <returns></returns>
    bool TryCanChangeCardinality(IFLGElement owner, string name, int currentValue, int newValue, out bool canChange);
  }
}
