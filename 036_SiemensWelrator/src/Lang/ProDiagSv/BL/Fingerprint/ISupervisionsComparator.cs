using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProDiagSv.BL.Fingerprint
{
  /// <summary>
  /// Compares the supervision configuration of two containers. It is registered under
  /// ProDiagPublicDlcIds.SupervisionsComparatorDlcId.
  /// </summary>
  public interface ISupervisionsComparator
  {
    /// <summary>
    /// Determines if the context of two supervisions is equal.
    /// </summary>
    /// <param name="leftCoreObject">the first supervision container.</param>
    /// <param name="rightCoreObject">the second supervision container.</param>
    /// <returns><c>true</c> if supervision containers are equal; <c>false</c> otherwise.</returns>
    bool IsSupervisionConfigurationEqual(ICoreObject leftCoreObject, ICoreObject rightCoreObject);
  }
}
