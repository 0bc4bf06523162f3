using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  /// This class provides support functionality to translate <see cref="LocalStackStorageType"/> instances into their DOL counterparts.
  /// </summary>
  public static class LocalStackStorageTypeExtensions
  {
    /// <summary>
    /// Translates the <paramref name="lsst"/> to the appropriate DOL parameter area.
    /// </summary>
    /// <param name="lsst">The local stack storage type to be converted.</param>
    /// <param name="block">The block which is linked to the requested storage type.</param>
    /// <returns><paramref name="lsst"/> converted into a DOL parameter area.</returns>
    public static ParameterArea ToParameterArea(this LocalStackStorageType lsst, ICoreObject block)
    {
      if (block == null)
      {
        throw new ArgumentNullException(nameof(block));
      }

      // Mapping: Optimized to Instance, Standard to Global. Default depends on the block.
      switch (lsst)
      {
        case LocalStackStorageType.Optimized:
          return ParameterArea.Instance;
        case LocalStackStorageType.Standard:
          return ParameterArea.Global;
        case LocalStackStorageType.Default:
          // Default follows the block: symbolic-only access gives Instance, otherwise Global. The
          // result therefore changes with that block setting.
          return IecplUtilities.GetIECPLObject(block).OnlySymbolicAccess ? ParameterArea.Instance : ParameterArea.Global;
        default:
          throw new ArgumentException("unknown storage type: " + lsst);
      }
    }

    /// <summary>
    /// Translates the parameter area to the appropriate local stack storage type.
    /// </summary>
    /// <param name="area">The area to convert.</param>
    /// <returns>An instance of <see cref="LocalStackStorageType"/> associated with <paramref name="area"/>.</returns>
    public static LocalStackStorageType ToLocalStackStorage(this ParameterArea area)
    {
      // Regional, Instance and Param all map to Optimized, so this does not invert ToParameterArea
      // for those areas. Default is never returned.
      switch (area)
      {
        case ParameterArea.Global:
          return LocalStackStorageType.Standard;
        case ParameterArea.Regional:
        case ParameterArea.Instance:
        case ParameterArea.Param:
          return LocalStackStorageType.Optimized;
        default:
          throw new ArgumentException("don't know how to handle ParameterArea=" + area);
      }
    }
  }
}
