/*
 * Serializable exception derived from NetException, built with a message, with a message and an
 * inner exception, or with nothing.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentEventHandler
{
  using System;

  [Serializable]
  class IdentEventHandlerException : NetException
  {
    public IdentEventHandlerException(string Message)
      : base(Message)
    {
    }

    /// <summary>
    /// Passes no message, so the base class's parameterless constructor runs.
    /// </summary>
    public IdentEventHandlerException()
    {
    }

    public IdentEventHandlerException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
