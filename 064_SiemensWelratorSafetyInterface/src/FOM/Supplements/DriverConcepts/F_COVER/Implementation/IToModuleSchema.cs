using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;

/// <summary>
/// Support for finding a cover module schemas for a info DB core object.
/// </summary>
public interface IToModuleSchema
{
  /// <summary>
  /// Returns the cover modules of the <see cref="IInfoDbCore">F_ModuleInfoDB</see> core objcet.
  /// </summary>
  /// <param name="moduleInfos">Cores representing F_ModuleInfoDB's.</param>
  /// <returns>Cover modules of the given info cores.</returns>
  IEnumerable<ICoverModule> GetCoverModulesFromModuleInfos(IEnumerable<ICoreObject> moduleInfos);

  /// <summary>
  /// Returns the F_BlockInfoDB core of a schema.
  /// </summary>
  /// <param name="coreObject"></param>
  /// <returns></returns>
  ICoreObject GetFBlockInfoCore(ICoreObject coreObject);
}
