/*
 * A sealed, serializable exception for the identifier business layer that derives from
 * IdentManagerException and passes every constructor's arguments straight to the base class.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces
{
  [Serializable]
  public sealed class IdentException : IdentManagerException
  {
         public IdentException()
    {
    }

    public IdentException(string message)
      : base(message)
    {
    }

    public IdentException(string message, Exception inner)
      : base(message, inner)
    {
    }

    /// <summary>
    /// Private because the class is sealed; deserialization finds this constructor through
    /// reflection.
    /// </summary>
    private IdentException(SerializationInfo si, StreamingContext sc)
      : base(si, sc)
    {
    }
  }
}
