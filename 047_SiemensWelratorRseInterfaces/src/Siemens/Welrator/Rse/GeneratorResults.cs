using System;
using System.Diagnostics;

using Siemens.Automation.Basics.DataBinding;


namespace Siemens.Welrator.Rse
{
  /// <summary>
  /// Implementation of the IErrorInfo interface. (single, prototype or template)
  /// </summary>
  public class ErrorInfo : IErrorInfo
  {
    private ErrorState m_errorState;
    private string m_errorDescription;

    /// <summary>
    /// Gets or sets the error state.
    /// </summary>
    /// <value>The error state.</value>
    public ErrorState ErrorState
    {
      get
      {
        return m_errorState;
      }
      set
      {
        m_errorState = value;
      }
    }

    /// <summary>
    /// Gets or sets the error description.
    /// </summary>
    /// <value>The error description.</value>
    public string ErrorDescription
    {
      get
      {
        return m_errorDescription;
      }
      set
      {
        m_errorDescription = value;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ErrorInfo"/> class.
    /// </summary>
    public ErrorInfo ()
    {
      // A new instance starts in NoError with an empty, non-null description.
      m_errorState = ErrorState.NoError;
      m_errorDescription = String.Empty;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ErrorInfo"/> class.
    /// </summary>
    /// <param name="errorState">State of the error.</param>
    /// <param name="errorDescription">The error description.</param>
    public ErrorInfo (ErrorState errorState, string errorDescription)
    {
      m_errorState = errorState;
      // Unlike the parameterless constructor, this one stores a null description as given instead
      // of replacing it with an empty string.
      m_errorDescription = errorDescription;
    }

    /// <summary>
    /// Copies the content of the instance to the specified target info.
    /// </summary>
    /// <param name="targetInfo">The target info.</param>
    public void  CopyTo (IErrorInfo targetInfo)
    {
      if (targetInfo == null)
        throw new ArgumentNullException("targetInfo");

      // Description is copied before state, so an implementation that reacts to the state change
      // already sees the new description. Both values are assigned as they are, and a null
      // description is passed on unchanged.
      targetInfo.ErrorDescription = this.ErrorDescription;
      targetInfo.ErrorState = this.ErrorState;
    }
  }

  /// <summary>
  /// Some Helper/Utility methods for the engineering data generator. (all kinds)
  /// </summary>
  public static class RseHelper
  {

	  /// <summary>
	  /// Wrapper for assert; the condition is not evaluated further.
	  /// </summary>
	  /// <param name="condition">Condition to be asserted.</param>
	  /// <param name="message">Message.</param>
	  /// <param name="detailMessage">Detail message.</param>
	  /// <exception cref="ArgumentNullException"><paramref name="message"/> is <c>null</c>.</exception>
	  [DebuggerStepThrough]
	  public static void Assert(bool condition, string message, string detailMessage)
	  {
      // Only a null message throws. The condition is never checked, so a false condition passes
      // silently, while a null message fails even when the condition is true.
      if (message == null)
      {
        throw new ArgumentNullException("message");
      }
	  }

	  /// <summary>
	  /// Wrapper for assert.
	  /// </summary>
	  /// <param name="condition">Condition to be asserted.</param>
	  /// <param name="message">Message.</param>
	  [DebuggerStepThrough]
	  public static void Assert(bool condition, string message)
	  {
		  // The empty detail keeps the null check on message only, so this overload throws only
		  // when message is null.
		  Assert(condition, message, string.Empty);
	  }

	  /// <summary>
	  /// Wrapper for assert.
	  /// </summary>
	  /// <param name="condition">Condition to be asserted.</param>
	  [DebuggerStepThrough]
	  public static void Assert(bool condition)
	  {
		  // Passing an empty message means this overload never throws.
		  Assert(condition, string.Empty);
	  }

		/// <summary>
		/// Tracing entry point; writes nothing.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="category">The Category.</param>
		[DebuggerStepThrough]
		public static void WriteLine(object value, string category)
    {
      // A null value is dropped instead of being turned into text, so callers may pass null
      // objects without a check.
      if (value != null)
      {
        WriteLine(value.ToString(), category);
      }
    }

		/// <summary>
		/// Tracing entry point; writes nothing.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The category.</param>
		[DebuggerStepThrough]
		public static void WriteLine(string message, string category)
    {
    }

		/// <summary>
		/// Tracing entry point; writes nothing.
		/// </summary>
		/// <param name="message">The message.</param>
		[DebuggerStepThrough]
		public static void WriteLine(string message)
    {
    }

		/// <summary>
		/// Tracing entry point; writes nothing.
		/// </summary>
		/// <param name="value">The value.</param>
		[DebuggerStepThrough]
		public static void WriteLine(object value)
    {
      if (value != null)
      {
        // The string overload writes nothing, so the only effect of this call is running ToString
        // on the value.
        WriteLine(value.ToString());
      }
    }

	}
}
