/*
 * Declares the contract for a code fragment that builds IAwlStatement objects and hands them back.
 * The Generate overloads and Generates turn an AwlOperator, with an optional tree reference,
 * ident, ident plus int key, or connection plus loose operands, into a statement. Helper members
 * map gate and operand types to operators, give conversions between TypeClass values, and create
 * labels, NaN constants and references. Because it extends IFLDCodeFragment, every implementation
 * also carries a FragmentType and a compiler.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDAwlFragment : IFLDCodeFragment
    {
        /// <summary>
        /// The count and both index bounds are all settable, so this contract does not derive the
        /// count from the bounds.
        /// </summary>
        int StatementCount { get; set; }

        int FirstStatementIndex { get; set; }
        int LastStatementIndex { get; set; }

        IAwlStatement GetStatement(int index);

        IAwlStatement GetLastStatement();        
        
        IAwlStatement GetFirstStatement();
        
        /// <summary>
        /// Each overload returns the statement it built, so callers can keep it for later
        /// references or labels.
        /// </summary>
        IAwlStatement Generate(AwlOperator op, IFLDTreeReference treeRef);

        IAwlStatement Generate(AwlOperator op, IIdent ident);

        IAwlStatement Generate(AwlOperator op, IIdent ident, int key);
        
        IAwlStatement Generate(AwlOperator op);
        
        /// <summary>
        /// Operands is a params array, so a caller may pass none and the implementation receives an
        /// empty array.
        /// </summary>
        IAwlStatement Generates(AwlOperator op, IFLDPartConnection con, params object[] operands);

        IAwlStatement LoadNegated(IFLDPartConnection c);

        IAwlStatement StoreNegated(IFLDPartConnection c);

        AwlOperator GetAwlCommand(GateTypeInternal gateType, TypeClass operandType);
        
        /// <summary>
        /// Returns a string array, whereas GetClassicConversion returns a single AwlOperator for
        /// the same pair of types.
        /// </summary>
        string[] GetConversion(TypeClass srcType, TypeClass destType);

        AwlOperator GetClassicConversion(TypeClass srcType, TypeClass destType);
        
        void EnPin(IFLDPartConnection con);

        void EnoPin(IFLDPartConnection con);

        IAwlStatement FupLabel(IFLDPartConnection con);

        Condition GetRelation(GateTypeInternal type);

        ILabel CreateLabel(IFLDPartConnection con);
        
        IConstant GetNaN(IFLDPartConnection con);

        void GenerateIdentityWire(IFLDWire wire);

        IReference CreateAwlReference(int uid, IIdent operand);
                
    }
}
