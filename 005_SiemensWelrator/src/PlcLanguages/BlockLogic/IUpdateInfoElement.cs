namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  /// <summary>
  /// This interface provides some info about PLCLib elements that
  /// are needed for a simple channel update (update certain call, update all calls)
  /// </summary>
  public interface IUpdateInfoElement
  {
    /// <summary>
    /// Gets the GUID of the element (block).
    /// </summary>
    PlcLibElementTypeId Guid { get; }

    /// <summary>
    /// Gets the names of the parameter names of the block type.
    /// </summary>
    IList<string> ParamNameP { get; }

    /// <summary>
    /// Gets the internal type of the block parameters.
    /// </summary>
    IList<TypeClass> ParamTypeP { get; }

    /// <summary>
    /// Gets the name of the operation.
    /// (if the block type is a FC or FB)
    /// </summary>
    IList<string> OperationNameP { get; }

    /// <summary>
    /// Gets the type of the operation.
    /// </summary>
    IList<string> OperationTypeP { get; }

    /// <summary>
    /// Gets the number of the classic SFC block (SFB or SFC).
    /// </summary>
    int ClassicSFCNumber { get; }

    /// <summary>
    /// Gets the name of the classic SFC block (SFB or SFC).
    /// </summary>
    IList<string> ClassicSFCName { get; }

    /// <summary>
    /// Gets the operand type of the PLUS elementary data type (SDT).
    /// </summary>
    TypeClass PlusSDTOperandType { get; }

    /// <summary>
    /// Gets the name of the PLUS elementary data type (SDT).
    /// </summary>
    IList<string> PlusSDTName { get; }

    /// <summary>
    /// Gets the name of the PLUS multiple instantiable instruction (FB or FC).
    /// </summary>
    string PlusMultInstName { get; }

    /// <summary>
    /// Gets the name of the PLUS et200s instructions (FBs).
    /// </summary>
    IList<string> PlusUniqueInstName { get; }
  }
}
