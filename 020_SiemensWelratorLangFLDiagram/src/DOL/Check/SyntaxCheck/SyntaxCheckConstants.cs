/*
 * Holds the limits and type tables that the syntax check reads: integer constants, plus static
 * dictionaries keyed by type class or by gate type. The static constructor fills the dictionaries
 * through a fixed sequence of initializer calls. A lookup by key yields an array of type classes,
 * or for gate types an array of such arrays.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

  internal static partial class SyntaxCheckConstants
  {
    /// <summary>
    /// These are const, so their values are compiled into callers and reading them never triggers
    /// the static constructor.
    /// </summary>
    public const int MAX_MUX_CARDINALITY_COUNT = 32;
    public const int MAX_EXTENSIBLE_PINS_COUNT = 100;

    public const int CHECK_GATE_MOVE_MAX_LENGTH = 4;
    public const int s_CheckGateMoveMaxLength = 4;

    /// <summary>
    /// Each dictionary field starts out null; the static constructor runs before any of them is
    /// first read, so its initializer calls have to assign them.
    /// </summary>
    public static IReadOnlyDictionary<TypeClass, TypeClass[]> ImplicitDataTypeConversionsPlusHardV11;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> ImplicitDataTypeConversionsPlusSoftV11;


    public static IReadOnlyDictionary<TypeClass, TypeClass[]> ImplicitDataTypeConversionsClassicHardV12;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> ImplicitDataTypeConversionsClassicSoftV12;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> ImplicitDataTypeConversionsPlusHardV12;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> ImplicitDataTypeConversionsPlusSoftV12;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> LossyImplicitDataTypeConversionsClassicSoft;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> LossyImplicitDataTypeConversionsPlusHard;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> LossyImplicitDataTypeConversionsPlusSoft;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> WeakDataTypeCheckPlusV11;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> WeakDataTypeCheckClassicV12;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> WeakDataTypeCheckPlusV12;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> MoveDataTypeCheckClassicHard;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> MoveDataTypeCheckClassicSoft;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> MoveDataTypeCheckPlusHard;

    public static IReadOnlyDictionary<TypeClass, TypeClass[]> MoveDataTypeCheckPlusSoft;


    /// <summary>
    /// Each gate type maps to an array of type-class arrays rather than to a single flat array.
    /// </summary>
    public static IReadOnlyDictionary<GateTypeInternal, TypeClass[][]> GateAllowedTypesClassic;

    public static IReadOnlyDictionary<GateTypeInternal, TypeClass[][]> GateAllowedTypesPlus;

    /// <summary>
    /// The runtime runs this once, before the first static field access; the calls run in the order
    /// written, so any initializer that reads a table set by an earlier call depends on that order.
    /// </summary>
    static SyntaxCheckConstants()
    {
      InitWeakTypeCheckV11();
      InitImplicitConvertionV11();
      InitWeakTypeCheckV12();
      InitImplicitConvertionV12();
      InitTypeCheckOnMove();
      InitGateTypes();
    }
  }
}
