/*
 * Raised when the HWCN facade cannot supply target cultures or an expected output parameter.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [System.Serializable]
    public class HwcnMethodFacadeException : Exception
    {
        #region Constructors

        public HwcnMethodFacadeException(string message) : base(message) { }

        #endregion
    }
}
