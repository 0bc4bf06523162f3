using System;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// The data of a graph renumber notifier event of the PLC languages (named by GraphRenumberNotifierHandler).
    /// </summary>
    public class GraphRenumberNotifierEventArgs : EventArgs
    {
    }
}
