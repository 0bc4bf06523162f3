using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency
{
  /// <summary>
  /// Creates x-ref owners, so that ProDiag objects take part in the x-ref calculation. It is
  /// registered under ProDiagPublicDlcIds.ProDiagXRefOwnersFactoryDlcId. There are two owners for
  /// each supervision FB, one for the FB itself and one for its compiler idents. There is one owner
  /// per container kind for tag table use: block type, block instance and UDT instance. Pick the
  /// method that matches the container kind.
  /// </summary>
  public interface IProDiagXRefOwnersFactory
  {
    /// <summary>
    /// Creates an x-ref owner for a given supervision FB.
    /// </summary>
    /// <param name="supervisionFBCoreObject">
    /// The supervision fb that shall be used a owner during x-ref calculation.
    /// </param>
    /// <returns>The created x-ref owner</returns>
    IXRefOwner CreateSupervisionFbXrefOwner(ICoreObject supervisionFBCoreObject);

    /// <summary>
    /// Creates an x-ref owner for the idents of the supervisions a given supervision FB.
    /// </summary>
    /// <param name="supervisionFBCoreObject">
    /// The supervision fb whose compiler idents shall be used a owner during x-ref calculation.
    /// </param>
    /// <returns>The created x-ref owner</returns>
    IXRefOwner CreateCompilerIdentsXrefOwner(ICoreObject supervisionFBCoreObject);

    /// <summary>
    /// Creates an x-ref owner for a supervision container, representing
    /// the use of a tag table for static supervisions.
    /// </summary>
    /// <param name="blockTypeSupervisionContainer">Block type supervision container core object</param>
    /// <returns>The created x-ref owner</returns>
    IXRefOwner CreateTypeSupervisionContainerXrefOwner(ICoreObject blockTypeSupervisionContainer);

    /// <summary>
    /// Creates an x-ref owner for a supervision container, representing
    /// the use of a tag table for block instance supervisions.
    /// </summary>
    /// <param name="blockInstanceSupervisionContainer">Block instance supervision container core object</param>
    /// <returns>The created x-ref owner</returns>
    IXRefOwner CreateBlockInstanceSupervisionContainerXrefOwner(ICoreObject blockInstanceSupervisionContainer);

    /// <summary>
    /// Creates an x-ref owner for a supervision container, representing
    /// the use of a tag table for udt instance supervisions.
    /// </summary>
    /// <param name="udtInstanceSupervisionContainer">Udt instance supervision container core object</param>
    /// <returns>The created x-ref owner</returns>
    IXRefOwner CreateUdtInstanceSupervisionContainerXrefOwner(ICoreObject udtInstanceSupervisionContainer);
  }
}
