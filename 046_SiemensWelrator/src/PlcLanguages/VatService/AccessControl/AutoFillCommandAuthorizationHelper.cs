namespace Siemens.Welrator.PlcLanguages.VatService.AccessControl
{
  using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Static state shared across one autofill run, from Begin to End. It is not thread-safe, and
  /// only one run can be active at a time.
  /// </summary>
  internal static class AutoFillCommandAuthorizationHelper
  {
    /// <summary>
    ///              Contains the changed attributes after the autofill. Indication that an autofill is executed.
    /// </summary>
    private static IEnumerable<string> m_ChangedAttributes;

    /// <summary>
    ///              The changed lines caused by the autofill.
    /// </summary>
    private static List<IVarLine> m_ChangedVarLines;

    /// <summary>
    ///              Gets the changed attributes.
    /// </summary>
    /// <value>The changed attributes.</value>
    public static IEnumerable<string> ChangedAttributes
    {
      get
      {
        return m_ChangedAttributes;
      }
    }

    /// <summary>
    ///              Gets the changed var lines.
    /// </summary>
    /// <value>The changed var lines.</value>
    public static IEnumerable<IVarLine> ChangedVarLines
    {
      get
      {
        return m_ChangedVarLines;
      }
    }

    /// <summary>
    ///              Gets a value indicating whether this instance is executing autofill.
    /// </summary>
    /// <value><c>true</c> if this instance is executing autofill; otherwise, <c>false</c>.</value>
    public static bool IsExecutingAutofill
    {
      get
      {
        // A non-null line list is the only sign that Begin ran without a matching End.
        return m_ChangedVarLines != null;
      }
    }

    /// <summary>
    ///              Initializes the changes with empty collections.
    /// </summary>
    public static void Begin()
    {
      // Attributes stay null until the first AddLine, and authorization treats null as "nothing to
      // authorize".
      m_ChangedAttributes = null;
      m_ChangedVarLines = new List<IVarLine>();
    }

    /// <summary>
    ///              Removes tempoarly stored objects, that are not necessary afterwards.
    /// </summary>
    /// <exception cref="VatServiceInvalidOperationException">AutoFillCommandAuthorizationHelper::m_ChangedVarLines must not be null when AutoFill ends. End was called twice.</exception>
    public static void End()
    {
      // End without Begin, or End called twice, is treated as a programming error and is not
      // ignored.
      if (m_ChangedVarLines == null)
      {
        // This is a sapient exception. End is called always after begin.
        // Method was called twice.
        throw new VatServiceInvalidOperationException("AutoFillCommandAuthorizationHelper::m_ChangedVarLines must not be null when AutoFill ends. End was called twice.");
      }

      m_ChangedAttributes = null;
      m_ChangedVarLines = null;
    }

    /// <summary>
    ///              Adds the line to the changedlines.
    /// </summary>
    /// <param name="line">The line that is changed during autofill.</param>
    /// <param name="changedAttributes">The attributes that are changed by autofill.</param>
    /// <exception cref="ArgumentNullException"><paramref name="line">line</paramref> must not be null.
    /// or
    /// <paramref name="changedAttributes">changedAttributes</paramref> must not be null.</exception>
    public static void AddLine(IVarLine line, IEnumerable<string> changedAttributes)
    {
      if (line == null)
      {
        throw new ArgumentNullException(nameof(line));
      }
      else if (changedAttributes == null)
      {
        throw new ArgumentNullException(nameof(changedAttributes));
      }

      // Each call overwrites the attributes, so only the set from the last added line is kept,
      // while lines accumulate. AddLine before Begin throws NullReferenceException on the list.
      m_ChangedAttributes = changedAttributes;
      m_ChangedVarLines.Add(line);
    }
  }
}
