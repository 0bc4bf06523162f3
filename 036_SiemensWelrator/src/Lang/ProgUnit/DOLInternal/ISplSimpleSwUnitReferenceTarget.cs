using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// Reference target handling for simple units works like setting and resolving a <see cref="ICoreObject"/> 
  /// and managing a relation to it.
  /// </summary>
  public interface ISplSimpleSwUnitReferenceTarget : ISwUnitReferenceTarget, ISwUnitChangeable, ISwUnitBase
  {
    /// <summary>
    /// The <see cref="ICoreObject"/> this reference is pointing to.
    /// </summary>
    ICoreObject TargetObject { get; }

    /// <summary>
    /// Information if the reference can be recreated even after the relation to the <see cref="TargetObject"/> has been lost.
    /// </summary>
    bool Recreatable { get; }

    /// <summary>
    /// The reference manager that manages this reference.
    /// </summary>
    ISplSwUnitReferenceManager ReferenceManager { get; }
  }
}
