/*
 * Defines an exception that adds no state of its own beyond `Exception`; it has the usual
 * constructors, plus one that puts an argument name in front of the message.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  [Serializable()]
  class CrossRefException : Exception
  {
    public CrossRefException(string msg)
      : base(msg)
    {
    }

    public CrossRefException()
    {
    }

    /// <summary>
    /// The message comes first and the name second, but the name is printed first: ("bad value",
    /// "x") gives "x: bad value".
    /// </summary>
    public CrossRefException(string msg, string argName)
     : base(argName + ": " + msg)
    {
    }

    public CrossRefException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// This constructor, used with [Serializable], lets the exception be rebuilt from serialized
    /// data.
    /// </summary>
    public CrossRefException(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    { }
  }
}
