using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// This interface encapsulates an instance of a multi instance in driver cover driver, which has knowledge of the corresponding cover schemata and cover instances.
/// </summary>
public interface IContainedCoverMultiInstance
{
  /// <summary>
  /// The high level multi instance member.
  /// This is the instance of e.g. Driver Channel or a Data Type Converter.
  /// </summary>
  ICompileInterfaceMember MultiInstance { get; }
    
  /// <summary>
  /// The schema containing the MultiInstance.
  /// </summary>
  IDriverCoverSchema Schema { get; }
    
  /// <summary>
  /// The cover instance containing this multi instance.
  /// </summary>
  IDriverCoverInstance Instance { get; }
}
