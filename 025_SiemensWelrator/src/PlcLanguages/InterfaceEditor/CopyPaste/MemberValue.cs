namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
  /// <summary>
  /// Represents a member value within clipboard data.
  /// </summary>
  public sealed class MemberValue
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MemberValue"/> class.
    /// </summary>
    public MemberValue()
    {
      // Index -1 marks "no index"; Path starts empty rather than null.
      Path = string.Empty;
      Index = -1;
    }

    /// <summary>
    /// Gets or sets the path.
    /// </summary>
    /// <value>The path.</value>
    public string Path { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>
    public string Value { get; set; }

    /// <summary>
    /// Gets or sets the start value.
    /// </summary>
    /// <value>The start value.</value>
    public string StartValue { get; set; }

    /// <summary>
    /// Gets or sets the index.
    /// </summary>
    /// <value>The index.</value>
    public int Index { get; set; }
  }
}
