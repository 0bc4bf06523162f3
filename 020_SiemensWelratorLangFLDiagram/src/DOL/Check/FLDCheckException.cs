/*
 * Exception raised for FLD check failures, deriving from NetException and offering empty, message
 * and message-with-inner-exception constructors that pass straight to the base.
 */
using System;
using System.Security.Permissions;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check

{
    [Serializable]
    class FLDCheckException : NetException
    {
        public FLDCheckException(string Message)
            :
            base(Message)
        {
        }

        public FLDCheckException()
            :
            base()
        {
        }

        public FLDCheckException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
