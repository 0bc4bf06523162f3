namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident
{
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

  /// <summary>
  /// Outcome of one ident creation. Success and Error are derived only from ErrorKind, so a result
  /// with no ident and ErrorKind NoError still reports success.
  /// </summary>
  internal class IdentFactoryResult : IIdentFactoryResult
  {
    public IdentFactoryResult()
    {
    }

    /// <summary>
    /// Gets a value indicating whether this success.
    /// </summary>
    /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
    public bool Success
    {
      get { return !Error; }
    }

    /// <summary>
    /// Gets a value indicating whether this error.
    /// </summary>
    /// <value><c>true</c> if error; otherwise, <c>false</c>.</value>
    public bool Error
    {
      // Any ErrorKind other than NoError counts as an error, including the default only if that
      // default differs from NoError.
      get { return ErrorKind != ErrorKindIdentData.NoError; }
    }

    /// <summary>
    /// Gets or sets the ident.
    /// </summary>
    /// <value>The ident.</value>
    public IIdent Ident { get; set; }

    /// <summary>
    /// Gets or sets the ident data source.
    /// </summary>
    /// <value>The ident data source.</value>
    public IIdentDataEOM IdentDataSource { get; set; }

    /// <summary>
    /// Gets or sets the kind of the error.
    /// </summary>
    /// <value>The kind of the error.</value>
    public ErrorKindIdentData ErrorKind { get; set; }

    /// <summary>
    /// Gets or sets the ident data error.
    /// </summary>
    /// <value>The ident data error.</value>
    public IIdentDataEOM IdentDataError { get; set; }

    /// <summary>
    /// Gets or sets the inner result.
    /// </summary>
    /// <value>The inner result.</value>
    public IIdentFactoryResult InnerResult { get; set; }
  }
}
