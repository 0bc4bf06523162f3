using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The data of a requesting tool tip event of the PLC languages (named by RequestingToolTipHandler).
    /// </summary>
    public class RequestingToolTipArgs : EventArgs
    {
    }
}
