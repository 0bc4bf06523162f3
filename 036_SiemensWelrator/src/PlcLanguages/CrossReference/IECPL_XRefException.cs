/*
 * Declares a serializable exception deriving from NonRecoverableException; its three constructors
 * only forward an optional message and inner exception to the base constructors.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
  [Serializable]
  public class IECPL_XRefException : NonRecoverableException
  {
    public IECPL_XRefException()
    {
    }

    public IECPL_XRefException(string message)
      : base(message)
    {
    }

    public IECPL_XRefException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
