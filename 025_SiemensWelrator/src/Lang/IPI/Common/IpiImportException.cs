using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Siemens.Welrator.Lang.IPI.Common
{
    /// <summary>
    /// Sealed and without fields of its own, so base serialization carries the full state, the
    /// message included.
    /// </summary>
    [Serializable]
    public sealed class IpiImportException : Exception
    {
        // Constructor needed for serialization 
        // when exception propagates from a remoting server to the client. 
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private IpiImportException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public IpiImportException(string msg) : base(msg)
        {
            
        }
    }
}
