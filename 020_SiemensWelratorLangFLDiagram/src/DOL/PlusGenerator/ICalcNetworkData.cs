using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

/// <summary>
/// Per-wire state used while generating code.
/// </summary>
internal interface IPlusGeneratorWireData
{
    bool PlusGenLDBool { get; set; }
    TypeClass OpType { get; set; }

    // Storage for DW/DD moves from offset to offset stated in wire reference
    // e.g. MOVE(MD_2, MD_10). In this example MD_2 is long simple
    bool LongSimpleAssign { get; set; }
    /// <summary>
    /// Read-only, unlike the other members here, so it cannot be set through this interface.
    /// </summary>
    bool HasOperand { get; }

    IFLDReference Reference { get; set; }

    bool Short { get; set; }
}

internal interface IPlusGeneratorConnectionData
{
    bool Commutative { get; set; }

    /// <summary>
    /// If true, the connection is split up into ( split.In and split.out on each con.Tab)
    /// and combined with 'or like' Logic with sibling component connections.
    /// </summary>
    bool Split { get; set; }
}

internal interface ICalcNetworkData
{
    bool Determined { get; set; }
}

/// <summary>
/// Compile data for one input pin. ActualReference and CompilerReference are kept apart because the
/// operand may need a conversion before it is passed.
/// </summary>
internal interface IICCompileHelperPinInfo
{
    /// <summary>
    /// The gate/editor-part connection that defines this input pin.
    /// </summary>
    IFLDPartConnection Connection { get; set; }

    /// <summary>
    /// The actual operand, as it is referenced in the program.
    /// We cannot be sure that this matches the expected type, and might need a conversion.
    /// </summary>
    Siemens.Welrator.PlcLanguages.BlockLogic.IReference ActualReference { get; set; }

    /// <summary>
    /// The compiler reference shows how to pass the operand to the call/instruction statement.
    /// </summary>
    Siemens.Welrator.PlcLanguages.BlockLogic.IReference CompilerReference { get; set; }

    /// <summary>
    /// Library parameter information is only present if the reference was picked from a library file.
    /// </summary>
    Siemens.Welrator.PlcLanguages.PLInterface.ILibraryParameterInfo LibraryParameterInfo { get; set; }

    bool OperandIsImplicitlyConverted { get; set; }
    Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section Section { get; }
}

/// <summary>
/// Each Not variant is its base value plus one. The low bit therefore marks negation, and value / 2
/// gives the operation (0 load, 1 and, 2 or, 3 xor). Example: AndNotType = 3 = 2 * 1 + 1.
/// </summary>
public enum OperatorLogicType
{
    LoadType = 0,
    LoadNotType = 1,
    AndType = 2,
    AndNotType = 3,
    OrType = 4,
    OrNotType = 5,
    XorType = 6,
    XorNotType = 7,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    A = 8,
    AN = 9,
    L = 10,
    O = 11,
    OL = 12,
    ON = 13,
    X = 14,
    XN = 15,
}

/// <summary>
/// Adds a step that returns an ident for the rid calculation of a non-variant operand, given the
/// connection and fragment it belongs to.
/// </summary>
internal interface IStringRidHandlerForFLD : Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.IStringRidHandler
{
    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GenerateRidCalculationSequence(Siemens.Welrator.PlcLanguages.BlockLogic.IReference nonVariantOperand, IFLDPartConnection con, IFLDPlusFragment frag);
}
