using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces.TreeIterator;

/// <summary>
/// Types of nodes of SiV Arc
/// </summary>
[PublicUse()]
public enum SiVArcNodeType
{
    /// <summary>
    /// Defective Node type
    /// </summary>
    None,
    /// <summary>
    /// Unknow Node type. No more text is available at the moment
    /// </summary>
    UnKnown,
    /// <summary>
    /// Pragma begin with attributes
    /// </summary>
    PragmaBegin,
    /// <summary>
    /// pragma end
    /// </summary>
    PragmaEnd,
    /// <summary>
    /// Function call
    /// </summary>
    FctCall,
    /// <summary>
    /// instance call DBx, FBx, x or IEC-Function
    /// </summary>
    InstCall,
    /// <summary>
    /// Substitution
    /// </summary>
    Sub,
    /// <summary>
    /// Deli bracket associated with ParanO
    /// </summary>
    DeliBracO,
    /// <summary>
    /// A parameter
    /// </summary>
    Param,
    /// <summary>
    /// Symbolic parameter
    /// </summary>
    SymPa,
    /// <summary>
    /// expression
    /// </summary>
    Expression,
    /// <summary>
    /// symbolic variable, "SymOperand" from the grammar
    /// </summary>
    SymVar,
    /// <summary>
    /// Constant
    /// </summary>
    Const,
    /// <summary>
    /// Deli bracket associated with ParanC
    /// </summary>
    DeliBracC
};
