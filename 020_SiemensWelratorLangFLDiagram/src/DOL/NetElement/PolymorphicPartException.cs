/*
 * A serializable PartException subtype whose three constructors pass an optional message and inner
 * exception unchanged to the matching base constructors.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
  [Serializable]
  class PolymorphicPartException : PartException
  {
    public PolymorphicPartException( string Message ) : base(Message)
    {
    }

    public PolymorphicPartException() : base()
    {
    }

    public PolymorphicPartException(string message, Exception innerException) : base(message, innerException)
    {
    }
  }
}
