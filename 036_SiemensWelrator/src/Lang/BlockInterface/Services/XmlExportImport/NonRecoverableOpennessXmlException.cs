using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Managed;
using Siemens.Automation.CommonServices.Diag;
using System.Resources;
using System.Xml;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// Exception for Openness Xml Read/Write errors that are not recoverable
    /// Check <see cref="RecoverableOpennessXmlException"/> for exceptions that are recoverable 
    /// </summary>
    [Serializable]
    public sealed class NonRecoverableOpennessXmlException : Exception
    {
        /// <summary>
        /// Creates a <see cref="NonRecoverableOpennessXmlException"/> with the given Message
        /// </summary>
        /// <param name="msg">Msg of the exception</param>
        public NonRecoverableOpennessXmlException(string msg)
            : base(msg)
        {
        }
    }
}
