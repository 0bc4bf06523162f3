using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
  /// <summary>
  /// Operation element
  /// </summary>
  [PublicUse]
  public sealed class OperationDescription
  {
    private readonly string m_Name;
    private readonly string m_Value;

    /// <summary>
    /// Initializes a new instance of the <see cref="OperationDescription"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    public OperationDescription(string name, string value)
    {
      // Name and value are stored without checks and cannot change afterwards.
      m_Name = name;
      m_Value = value;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get { return m_Name; }}

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <value>The value.</value>
    public string Value{ get { return m_Value; }}
  }
}
