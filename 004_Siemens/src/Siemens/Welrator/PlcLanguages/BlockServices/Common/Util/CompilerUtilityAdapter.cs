namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util
{
    using System.Collections.Generic;

    using Lang.BlockInterface.DOLExternal;
    using Lang.IdentManager.DOLExternal.Factory;
    using Lang.IdentManager.DOLExternal.Ident;
    using Lang.Types.DOLExternal.TypeSystem;

    using PlcLanguages.BlockLogic;
    using PlcLanguages.BlockLogic.Compiler;

    /// <summary>
    /// Default <see cref="ICompilerUtility"/> implementation.
    /// </summary>
    internal class CompilerUtilityAdapter : ICompilerUtility
    {
        /// <summary>
        /// The flag's string type (to be used for an FLG operand) needs to have an
        /// operand type that can address bits in the statement list. The byte +'bit' position notation
        /// used is possible with L/T.STRING (for "L" and "T"), but not with A/O (i.e. "A" and "O").
        /// In order to be able to address a bit in these cases we need to upgrade the string type to DWORD.
        /// </summary>
        /// <param name="lType">The type of the l.</param>
        /// <param name="pType">Type of the p.</param>
        /// <param name="identFactory">The ident factory.</param>
        /// <returns>
        /// In "ST1" <code>FLG</code> argument type is <code>STRING[0]</code>.
        /// </returns>
        public TypeClass GetFlgStringLengthPositionType(TypeClass lType, TypeClass pType, IIdentFactory identFactory)
        {
            // Pure pass-through; the adapter exists so callers can depend on ICompilerUtility
            // instead of the static class.
            return CompilerUtility.GetFlgStringLengthPositionType(lType, pType, identFactory);
        }

        /// <summary>
        /// Determines the AUTO mode type.
        /// <para>
        /// TP bei IO-Symbolen: Soll eigentlich vorrangig ISTRUCT
        /// </para>
        /// <para>
        /// TP bei Adressen (P#-ERROR einschließlich): Auch hier schreit jetzt teilweise
        /// der gestresste User nach ISTRUCT, z.B. beim L-Befehl aus Umschaltung von
        /// Lade- und Transferbaustein mit Konstanten als Quelle.
        /// </para>
        /// </summary>
        /// <param name="typeAndSections">Array mit Typen und Sektionszugehörigkeiten der
        /// Operanden und Sprungziele</param>
        /// <returns>Ergibt den im AUTO-Modus zu verwendenden Typ.</returns>
        public TypeClass GetAutoModeType(IEnumerable<OperandTypeAndSection> typeAndSections)
        {
            // Overload taking operand types with section membership; the list-of-references
            // overload below is a separate routine.
            return CompilerUtility.GetAutoModeType(typeAndSections);
        }

        /// <summary>
        /// Determines the math (mathematical) type from the statement type of the given operation type.
        /// </summary>
        /// <param name="ot">Type of the operation/statement.</param>
        /// <returns>The mathematical type from the given <paramref name="ot"/>.</returns>
        public TypeClass MathTypeFromType(TypeClass ot)
        {
            return CompilerUtility.MathTypeFromType(ot);
        }

        /// <summary>
        /// Indicates whether the section (data area) is writeable.
        /// </summary>
        /// <param name="sec">Section (data area).</param>
        /// <returns><c>true</c> if the section is writable; otherwise <c>false</c>.</returns>
        public bool IsOutput(Section sec)
        {
            // Writable sections count as outputs for the analysis.
            return CompilerUtility.IsOutput(sec);
        }

        /// <summary>
        /// Determines the type of the "type ident" of a generic ident for the instruction compiler. Have a look at the remarks for more details.
        /// </summary>
        /// <param name="operand">The ident/operand.</param>
        /// <returns>The type of the ident type ident.</returns>
        /// <remarks>
        /// The BTypFromIdentF2 function derives the information about the desired argument type from the type class.
        /// In developing an L command, however, you often want to handle (address) a variable as absolutely as possible.
        /// In this case, it is easiest to implement the wrapper with an "absolute" argument type (for loading and transferring IO_OBJECT, for example).
        /// Otherwise, you will have to test whether the "type ident" of the operand is a quasi-absolute one.
        /// </remarks>
        public TypeClass BaseTypeFromIdentForInstructionCompiler(IIdent operand)
        {
            return CompilerUtility.BaseTypeFromIdentForInstructionCompiler(operand);
        }

        /// <summary>
        /// Determines whether both operands either have no or the same TRANSIENT type modifier.
        /// </summary>
        /// <param name="inOperand">Operand 1.</param>
        /// <param name="outOperand">Operand 2.</param>
        /// <returns><c>true</c> if the TRANSIENT type modifiers match; otherwise <c>false</c>.</returns>
        /// <remarks>
        /// Do not use this method to compare TRANSIENT modifiers of the operands of the L statement.
        /// </remarks>
        public bool VolatilityMatches(IIdent inOperand, IIdent outOperand)
        {
            // Per the remarks, results for operands of the L statement are not meaningful.
            return CompilerUtility.VolatilityMatches(inOperand, outOperand);
        }

        /// <summary>
        /// Determines the AUTO mode type.
        /// </summary>
        /// <param name="inputs">The operands</param>
        /// <returns>The determined AUTO mode type.</returns>
        public TypeClass GetAutoModeType(IList<IReference> inputs)
        {
            // Same name as the earlier overload but resolved from references; the chosen overload
            // depends on the argument's static type.
            return CompilerUtility.GetAutoModeType(inputs);
        }
    }
}
