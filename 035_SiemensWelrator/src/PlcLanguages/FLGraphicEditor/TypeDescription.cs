using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
  /// <summary>
  /// Represents a type element
  /// </summary>
  [PublicUse]
  public sealed class TypeDescription
  {
    private readonly string m_Name;
    private readonly ISplSwType m_Type;
    private readonly bool m_IsAuto;

    /// <summary>
    /// Initializes a new instance of the <see cref="TypeDescription"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="type">The type.</param>
    /// <param name="isAuto">if set to <c>true</c> [is auto].</param>
    public TypeDescription(string name, ISplSwType type, bool isAuto)
    {
      // None of the arguments is checked, and the instance cannot change after it is created.
      m_Name = name;
      m_Type = type;
      // This is kept separately from the type, so whether a type is set says nothing about IsAuto.
      m_IsAuto = isAuto;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get { return m_Name; } }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>The type.</value>
    public ISplSwType Type { get { return m_Type; } }

    /// <summary>
    /// Gets a value indicating whether this instance is auto.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is auto; otherwise, <c>false</c>.
    /// </value>
    public bool IsAuto { get { return m_IsAuto; } }
  }
}
