using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// Element to use for checking the accessibility of unit elements.
  /// An instance of it is valid as long as it exists to guarantee that a query returning
  /// true will not be changed to false later since the configuration changed.
  /// </summary>
  public interface ISplSwUnitAccessibilityCheck : ISwUnitBase, IBusinessLogicObject
  {
    /// <summary>
    /// Verifies whether <paramref name="usingObject"/> could access <paramref name="interfaceMember"/> by name by finding and checking the underlying members.
    /// This includes a check of access rights by finding and checking any underlying interface member based on the given parameters.
    /// </summary>
    /// <param name="usingObject">element accessing another element</param>
    /// <param name="interfaceMember">interface member of accessed object.</param>
    /// <param name="accessCheckState">is accessCheckState set to NoError, everything is fine, otherwise it contains the error code why accessibility is prohibited.</param>
    /// <returns><c>true</c>: access for using object is okay, <c>false</c>: there is no access</returns> 
    bool IsInterfaceMemberAccessible(ISplSwUnitAccessibleElement usingObject, ISplSwUnitAccessibleElement interfaceMember, out SplSwUnitAccessibilityCheckState accessCheckState);

    /// <summary>
    /// Verifies whether <paramref name="usingObject"/> could access <paramref name="usedObject"/>.
    /// This includes a check of access rights by finding and checking the underlying interface member based on the given parameters.
    /// </summary>
    /// <param name="usingObject">element accessing another element</param>
    /// <param name="usedObject">element being accessed</param>
    /// <param name="accessCheckState">is accessCheckState set to NoError, everything is fine, otherwise it contains the error code why accessibility is prohibited.</param>
    /// <returns><c>true</c>: access for using object is okay, <c>false</c>: there is no access</returns>
    bool IsAccessible(ISplSwUnitAccessibleElement usingObject, ISplSwUnitAccessibleElement usedObject, out SplSwUnitAccessibilityCheckState accessCheckState);

    /// <summary>
    /// Verifies whether <paramref name="usingObject"/> could access <paramref name="usedObject"/>.
    /// This includes a check of access rights by finding and checking the underlying interface member based on the given parameters.
    /// </summary>
    /// <param name="usingObject">element accessing another element</param>
    /// <param name="usedObject">element being accessed</param>
    /// <param name="typeOfUsedObject">type object of usedObject</param>
    /// <param name="accessCheckState">is accessCheckState set to NoError, everything is fine, otherwise it contains the error code why accessibility is prohibited.</param>
    /// <returns><c>true</c>: access for using object is okay, <c>false</c>: there is no access</returns>
    bool IsAccessible(ISplSwUnitAccessibleElement usingObject, ISplSwUnitAccessibleElement usedObject, ISplSwUnitAccessibleElement typeOfUsedObject, out SplSwUnitAccessibilityCheckState accessCheckState);

    /// <summary>
    /// Verifies whether <paramref name="usingObject"/> could possibly access <paramref name="usedObject"/>.
    /// This includes a check of relation. Underlying interface members are ignored.
    /// </summary>
    /// <param name="usingObject">element accessing another element</param>
    /// <param name="usedObject">element being accessed</param>
    /// <param name="accessCheckState">is accessCheckState set to NoError, everything is fine, otherwise it contains the error code why relation is prohibited.</param>
    /// <returns><c>true</c>: relation for using object is okay, <c>false</c>: there is no relation</returns>
    bool IsRelationEstablished(ISplSwUnitAccessibleElement usingObject, ISplSwUnitAccessibleElement usedObject, out SplSwUnitAccessibilityCheckState accessCheckState);
  }
}
