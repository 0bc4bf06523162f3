/*
 * A sealed, serializable access exception for the identifier business layer that specializes the
 * workflow layer's InvalidIdentManagerAccessException and forwards each constructor to it
 * unchanged.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces
{
  [Serializable]
  public sealed class InvalidIdentAccessException : InvalidIdentManagerAccessException
  {
    public InvalidIdentAccessException()
    {
    }

    public InvalidIdentAccessException(string message)
      : base(message)
    {
    }

    public InvalidIdentAccessException(string message, Exception inner)
      : base(message, inner)
    {
    }

    /// <summary>
    /// Restores the exception from serialized data; it is private because the class is sealed and
    /// no subclass needs it.
    /// </summary>
    private InvalidIdentAccessException(SerializationInfo si, StreamingContext sc)
      : base(si, sc)
    {
    }
  }
}
