using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TIA;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
  /// <summary>
  /// Utility class, called from PlusExpandService.
  /// </summary>
  public partial class PlusExpandUtilities : IPlusExpandUtilities
  {
    /// <summary>
    /// The block pointer kinds are numbered 0 to 4 without gaps, with DB1 first. Each constant must
    /// keep its own value, or two kinds could no longer be told apart.
    /// </summary>
    private const int c_BlockPtrDB1 = 0;
    /// <summary>
    /// The second data block kind comes directly after the first, with a value of 1.
    /// </summary>
    private const int c_BlockPtrDB2 = 1;
    /// <summary>
    /// Values 2 to 4 all name the own instance. They differ only in the type safety setting, so
    /// each of the three needs its own number.
    /// </summary>
    private const int c_BlockPtrOwnInst = 2;
    /// <summary>
    /// The own instance with the RtTypeSafe setting uses 3. This must stay different from the
    /// NRtTypeSafe value that follows.
    /// </summary>
    private const int c_BlockPtrOwnInstRtTypeSafe = 3;
    /// <summary>
    /// This is the highest value in the set. Because these constants are private, a new kind added
    /// after it only requires this class to be recompiled.
    /// </summary>
    private const int c_BlockPtrOwnInstNRtTypeSafe = 4;

    // s_BasicTypes and s_NativeRangeForTypeFC repeat the two tables declared in PlusExpandUtilities.BasicTypesAndNativeRanges.cs,
    // which are built: its static constructor fills them (these copies name WellKnownTypeClass coercion
    // pairs and ExternalMemory/RegisterGroup ranges of another version).
#if COERCION_TABLES_OF_PLUSEXPANDUTILITIES
    /// <summary>
    /// This dictionary holds the LHS and RHS types of the combinations of the coercions that can be expanded
    /// </summary>
    private readonly static Dictionary<TypeClass, TypeClass> s_BasicTypes = new Dictionary<TypeClass, TypeClass>
    {
      { WellKnownTypeClass.BYTE, WellKnownTypeClass.DWORD },
      { WellKnownTypeClass.BYTE, WellKnownTypeClass.T_VariantPreFormatted },
      { WellKnownTypeClass.CHAR, WellKnownTypeClass.WORD },
      { WellKnownTypeClass.CHAR, WellKnownTypeClass.T_VariantPreFormatted },
      { WellKnownTypeClass.CONVERT_UINT, WellKnownTypeClass.CONVERT_UINT },
      { WellKnownTypeClass.CONVERT_UINT, WellKnownTypeClass.CONVERT_ULINT },
      { WellKnownTypeClass.CONVERT_UINT, WellKnownTypeClass.CONVERT_UDINT },
      { WellKnownTypeClass.CONVERT_ULINT, WellKnownTypeClass.CONVERT_ULINT },
      { WellKnownTypeClass.CONVERT_ULINT, WellKnownTypeClass.CONVERT_UINT },
      { WellKnownTypeClass.CONVERT_ULINT, WellKnownTypeClass.CONVERT_UDINT },
      { WellKnownTypeClass.CONVERT_SINT, WellKnownTypeClass.CONVERT_SINT },
      { WellKnownTypeClass.CONVERT_SINT, WellKnownTypeClass.CONVERT_INT },
      { WellKnownTypeClass.CONVERT_SINT, WellKnownTypeClass.CONVERT_LINT },
      { WellKnownTypeClass.CONVERT_SINT, WellKnownTypeClass.CONVERT_DINT },
      { WellKnownTypeClass.CONVERT_INT, WellKnownTypeClass.CONVERT_INT },
      { WellKnownTypeClass.CONVERT_INT, WellKnownTypeClass.CONVERT_SINT },
      { WellKnownTypeClass.CONVERT_INT, WellKnownTypeClass.CONVERT_LINT },
      { WellKnownTypeClass.CONVERT_INT, WellKnownTypeClass.CONVERT_DINT },
      { WellKnownTypeClass.CONVERT_LINT, WellKnownTypeClass.CONVERT_LINT },
      { WellKnownTypeClass.CONVERT_LINT, WellKnownTypeClass.CONVERT_SINT },
      { WellKnownTypeClass.CONVERT_LINT, WellKnownTypeClass.CONVERT_INT },
      { WellKnownTypeClass.CONVERT_LINT, WellKnownTypeClass.CONVERT_DINT },
      { WellKnownTypeClass.CONVERT_DINT, WellKnownTypeClass.CONVERT_DINT },
      { WellKnownTypeClass.CONVERT_DINT, WellKnownTypeClass.CONVERT_SINT },
      { WellKnownTypeClass.CONVERT_DINT, WellKnownTypeClass.CONVERT_INT },
      { WellKnownTypeClass.CONVERT_DINT, WellKnownTypeClass.CONVERT_LINT },
      { WellKnownTypeClass.CONVERT_UDINT, WellKnownTypeClass.CONVERT_UINT },
      { WellKnownTypeClass.CONVERT_UDINT, WellKnownTypeClass.CONVERT_ULINT },
      { WellKnownTypeClass.WCHAR, WellKnownTypeClass.WSTRING },
      { WellKnownTypeClass.WORD, WellKnownTypeClass.DWORD },
      { WellKnownTypeClass.REAL, WellKnownTypeClass.LREAL },
    };

    /// <summary>
    /// This dictionary holds the NativeRange(FC) for all possible coercion combinations of LHS and RHS
    /// </summary>
    private readonly static Dictionary<TypeClass, Location> s_NativeRangeForTypeFC = new Dictionary<TypeClass, Location>
    {
      { WellKnownTypeClass.BYTE , Location.ExternalMemory},
      { WellKnownTypeClass.T_VariantPreFormatted , Location.ExternalMemory },
      { WellKnownTypeClass.CHAR , Location.ExternalMemory },
      { WellKnownTypeClass.WORD , Location.ExternalMemory },
      { WellKnownTypeClass.CONVERT_UINT , Location.RegisterGroup1 },
      { WellKnownTypeClass.CONVERT_ULINT , Location.ExternalMemory },
      { WellKnownTypeClass.CONVERT_UDINT , Location.RegisterGroup3 },
      { WellKnownTypeClass.CONVERT_SINT , Location.ExternalMemory },
      { WellKnownTypeClass.CONVERT_INT , Location.RegisterGroup1 },
      { WellKnownTypeClass.CONVERT_LINT , Location.ExternalMemory },
      { WellKnownTypeClass.CONVERT_DINT , Location.RegisterGroup3 },
      { WellKnownTypeClass.WCHAR , Location.ExternalMemory },
      { WellKnownTypeClass.WSTRING , Location.ExternalMemory },
      { WellKnownTypeClass.DWORD , Location.RegisterGroup3 },
      { WellKnownTypeClass.REAL , Location.RegisterGroup3 },
      { WellKnownTypeClass.LREAL , Location.ExternalMemory },
    };
#endif
  }
}
