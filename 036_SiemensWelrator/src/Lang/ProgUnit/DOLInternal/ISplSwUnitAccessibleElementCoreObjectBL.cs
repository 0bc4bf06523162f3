using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// This interface works for ai business logic implementation of an object.
  /// </summary>
  public interface ISplSwUnitAccessibleElementCoreObjectBL : ISplSwUnitAccessibleElement, ISwUnitBase, IBusinessLogicObject
  {
    /// <summary>
    /// Flag that indicates if the pl object inside the has an implementation for its business logic object.
    /// </summary>
    bool IsValidBusinessLogicObject { get; }
  }
}
