namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  /// <summary>
  /// Bridges the start value of a member.
  /// </summary>
  internal sealed class StartValueProperty : ValueProperty
  {
    #region Fields

    /// <summary>
    /// IsEmpty flag if true, it's inherited from starter value, otherwise it's not inherited.
    /// </summary>
    private bool? m_IsInherited;

    #endregion Fields

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="StartValueProperty"/> class.
    /// </summary>
    /// <param name="container">Container.</param>
    public StartValueProperty(UiObjectMember container)
      : base(container)
    {
    }

    #endregion Construction

    #region Methods

    /// <summary>
    /// Value of the property.
    /// </summary>
    public override object PropertyValue
    {
      // An empty own start value falls back to the original start value, and the flag records that
      // the shown text is inherited.
      get
      {
        string value = this.Member.GetRelativeValueDisplay(ValueSource.ValSrcStartValue);
        this.m_IsInherited = value.IsEmpty();
        if (this.m_IsInherited.Value)
        {
          value = this.Member.GetRelativeValueDisplay(ValueSource.ValSrcOrgStartValue);
        }

        return value;
      }

      set
      {
        string strValue = value == null ? null : value.ToString().Trim();
        // Clearing or whitespace-only input marks the value as inherited before it is written, so
        // prompt state follows immediately.
        this.m_IsInherited = strValue.IsEmpty();
        base.PropertyValue = strValue;
      }
    }

    /// <summary>
    /// Indicates if this value contains the default prompt text.
    /// </summary>
    /// <param name="typeDescriptorContext">Data grid descriptor context.</param>
    /// <returns>True if prompt text should be shown.</returns>
    public override bool IsPromptText(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext)
    {
      // The cached flag is trusted only while a client is registered; otherwise it is recomputed
      // from the member each time.
      if (!this.m_IsInherited.HasValue || !this.IsClientRegistered)
      {
        this.m_IsInherited = this.Member.GetValue(ValueSource.ValSrcStartValue).IsEmpty();
      }

      return this.m_IsInherited.Value;
    }

    /// <summary>
    /// Is called to register/deregister events.
    /// </summary>
    /// <param name="register">True if events should be registered.</param>
    protected override void RegisterEvents(bool register)
    {
      base.RegisterEvents(register);
      if (register)
      {
        // Registration invalidates the cache because the value may have changed while no events
        // were received.
        this.m_IsInherited = null;
      }
    }

    #endregion Methods
  }
}
