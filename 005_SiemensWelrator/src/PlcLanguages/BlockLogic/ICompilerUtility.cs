namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

  /// <summary>
  /// Shared type rules for the instruction compiler, covering operand base types, math types,
  /// automode result types and output sections.
  /// </summary>
  public interface ICompilerUtility
  {
    ///<summary>
    /// Returns the length or the logical position type of a flag string.
    /// </summary>
    /// <param name="lType">Length type e.G. UInt20, UInt16, UInt8 or UDInt</param>
    /// <param name="pType">All Bool types</param>
    /// <param name="identFactory">ident factory</param>
    /// <returns>logical position type or length type if result is Void, logical position</returns>
    TypeClass GetFlgStringLengthPositionType(TypeClass lType, TypeClass pType, IIdentFactory identFactory);

    ///<summary>
    /// Determines the output type for an automode operation based on a collection of operand types with section information.
    /// </summary>
    /// <param name="typeAndSections">Collection of OperandTypeAndSection objects containing type and section information for automode operation</param>
    /// <returns>The appropriate output type as TypeClass enum value</returns>
    TypeClass GetAutoModeType(IEnumerable<OperandTypeAndSection> typeAndSections);

    /// <summary>
    /// Returns the mathematical type of a type.
    /// </summary>
    /// <param name="ot">Internal type class</param>
    /// <returns>the matching mathematical type if there is one</returns>
    TypeClass MathTypeFromType(TypeClass ot);

    /// <summary>
    /// Check if the given section is an output section.
    /// </summary>
    /// <param name="sec">The section</param>
    /// <returns>True, if it concerns an output section</returns>
    bool IsOutput(Section sec);

    /// <summary>
    /// Query the internal base type for an ident.
    /// </summary>
    /// <remarks>Attention: the conversion implemented by this method is not universal compatible! Use with care!</remarks>
    /// <param name="operand">The ident to provide the base type for</param>
    /// <returns>The base type, or internal type class 'Void' if no type could be determined</returns>
    TypeClass BaseTypeFromIdentForInstructionCompiler(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent operand);

    /// <summary>
    /// Checks two idents for matching volatilities.
    /// </summary>
    /// <param name="inOperand">First operand</param>
    /// <param name="outOperand">Second operand</param>
    /// <returns>True if both operands are volatile, or if both of them are not volatile</returns>
    bool VolatilityMatches(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent inOperand, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent outOperand);

    /// <summary>Determines the output type for an automode operation based on a list of references.
    /// Analyzes the input references to determine the appropriate output type based on specific automode rules.
    /// </summary>
    /// <param name="inputs">List of references to be analyzed for type determination</param>
    /// <returns>TypeClass representing the determined output type based on automode rules</returns>
    TypeClass GetAutoModeType(IList<IReference> inputs);
  }
}
