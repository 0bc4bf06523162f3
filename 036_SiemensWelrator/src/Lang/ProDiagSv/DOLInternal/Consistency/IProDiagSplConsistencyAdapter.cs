using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency
{
  /// <summary>
  /// Represents an adapter to solve consistency checks or repairs for ProDiag objects outside of the Simatic Pl Language BL Implementation (CompileLib).
  /// </summary>
  public interface IProDiagSplConsistencyAdapter
  {
    /// <summary>
    /// Called during a project consistency check/repair happens.
    /// </summary>
    /// <param name="projectCoreObject">Contains the current project</param>
    /// <param name="consistencyLogger">Contains a consistency logger</param>
    /// <param name="repair">Indicated if object should be repaired</param>
    /// <remarks>For client sided consistency logger, this should never throw an exception. 
    /// But inform the user with a message.</remarks>
    void CheckAndRepairProject(ICoreObject projectCoreObject,
                                                  ICheckConsistencyLogger consistencyLogger,
                                                  bool repair);

	/// <summary>
    /// Called during consistency check/repair or compilation of a supervision container was selected.
    /// </summary>
    /// <param name="containerCoreObject">Contains the current IProDiagSupervisionContainer object</param>
    /// <param name="consistencyLogger">Contains a consistency logger</param>
    /// <param name="repair">Indicated if object should be repaired</param>
    /// <remarks>For client sided consistency logger, this should never throw an exception. 
    /// But inform the user with a message.</remarks>
    void CheckAndRepairSupervisionContainer(ICoreObject containerCoreObject,
                                                  ICheckConsistencyLogger consistencyLogger,
                                                  bool repair);
	}
}
