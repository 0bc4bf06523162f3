/*
 * Serializable exception derived from IdentManagerException that carries only a caller-supplied
 * message.
 */
using System;

using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.IdentManager
{
    [Serializable]
    public class SliceAccessException : IdentManagerException
    {
        public SliceAccessException(string message) : base(message) { }
    }
}
