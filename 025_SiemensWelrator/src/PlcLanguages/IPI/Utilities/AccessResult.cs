using System.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.IPI.Utilities
{
  /// <summary>
  /// A "access lookup result" value.
  /// </summary>
  [DebuggerDisplay("lookup: {State} - {Member}")]
  public struct AccessResult<T>
    where T : class
  {
    #region Fields

    /// <summary>
    /// The "lookup state".
    /// </summary>
    private readonly AccessLookupResult m_State;
    /// <summary>
    /// The member.
    /// </summary>
    private readonly T m_Member;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the "lookup state", 
    /// </summary>
    /// <value>
    /// The "lookup state".
    /// </value>
    public AccessLookupResult State
    {
      get { return m_State; }
    }

    /// <summary>
    /// Gets the member.
    /// </summary>
    /// <value>
    /// The member.
    /// </value>
    public T Member
    {
      get { return m_Member; }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessResult&lt;T&gt;" /> class.
    /// </summary>
    /// <param name="member">The member.</param>
    /// <param name="state">The "lookup state".</param>
    public AccessResult(T member, AccessLookupResult state)
    {
      m_Member = member;
      m_State = state;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessResult&lt;T&gt;" /> class.
    /// </summary>
    /// <param name="state">The "lookup state".</param>
    public AccessResult(AccessLookupResult state) :
      this(default(T), state)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessResult&lt;T&gt;" /> class.
    /// </summary>
    /// <remarks>If the passed parameter <paramref name="stateString"/> could not be converted,
    /// the default <see cref="AccessLookupResult"/> value is set as <see cref="State"/>.</remarks>
    public AccessResult(T member, string stateString)
    {
      // TryParse ignores case. If parsing fails, state is left at default(AccessLookupResult) and
      // the failure is not reported.
      m_Member = member;
      AccessLookupResult state;
      System.Enum.TryParse ( stateString, true, out state);
      m_State = state;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AccessResult&lt;T&gt;" /> class.
    /// </summary>
    /// <remarks>If the passed parameter <paramref name="stateString"/> could not be converted,
    /// the default <see cref="AccessLookupResult"/> value is set as <see cref="State"/>.</remarks>
    public AccessResult(string stateString) :
      this(default(T), stateString)
    {
    }

    #endregion
  }
}
