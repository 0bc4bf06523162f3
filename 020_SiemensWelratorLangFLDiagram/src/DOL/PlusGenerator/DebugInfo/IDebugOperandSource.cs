/*
 * Supplies debug operands read from wires, from idents, from the RLO, and age through an
 * IAgeProvider. It also supplies convertible operands for input and output wires and structure
 * members. SetICCompileContext takes the statement list used for IC compilation.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface IDebugOperandSource
    {
        void SetICCompileContext(IList<IPlusStatement> icStatementList);

        IDebugOperand ReadRlo();
        IAgeProvider ReadAge();

        IDebugOperand ReadBoolOperand(IFLDWire wire);
        IDebugOperand ReadOperand(IFLDWire wire);
        IDebugOperand ReadOperand(IIdent operand);
        IDebugOperand ReadOperand(IIdent operand, TypeClass type);
        /// <summary>
        /// The ReadOperand overloads grow from ident alone, to ident plus type, to ident, type and
        /// bit size.
        /// </summary>
        IDebugOperand ReadOperand(IIdent operand, TypeClass type, uint bitSize);

        IConvertibleOperand ReadInConvertibleOperand(IFLDWire wire);
        /// <summary>
        /// The output form also takes the conversion source ident, which the input form does not.
        /// </summary>
        IConvertibleOperand ReadOutConvertibleOperand(IFLDWire wire, IIdent convertSource);
        IDebugOperand ReadMember(IIdent structure, TypeClass memberType, string memberIdentifier);
    }
}
