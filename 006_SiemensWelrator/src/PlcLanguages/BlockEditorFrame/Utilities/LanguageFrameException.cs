using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
  /// <summary>
  /// An exception, that is thrown to the languageframework.
  /// </summary>
  [Serializable]
  public class LanguageFrameException : Exception
  {
    /// <summary>
    /// Creates a new instance of <see cref="LanguageFrameException"/> class.
    /// </summary>
    public LanguageFrameException()
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="LanguageFrameException"/> class.
    /// </summary>
    public LanguageFrameException(string message) : base(message)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="LanguageFrameException"/> class.
    /// </summary>
    public LanguageFrameException(string message, Exception innerException) : base(message, innerException)
    {
    }
  }
}
