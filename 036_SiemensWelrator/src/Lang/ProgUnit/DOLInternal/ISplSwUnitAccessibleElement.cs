using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// This interface is used if multiple DomainObjects represent an object
  /// with the same access rights. This can be the case for interface members
  /// that refer to a type that provides a interface member with same name.
  /// </summary>
  public interface ISplSwUnitAccessibleElement : ISwUnitBase
  {
    /// <summary>
    /// Name of this element.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the unit that is containing this unit element.
    /// </summary>
    ISplSwUnit Unit { get; }
    
    /// <summary>
    /// The effective access qualifier of this element.
    /// </summary>
    SplSwUnitElementAccess EffectiveAccessQualifier { get; }
  }
}
