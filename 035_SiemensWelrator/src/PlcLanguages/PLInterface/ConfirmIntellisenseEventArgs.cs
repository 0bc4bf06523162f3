using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Asks the handlers of ConfirmIntellisense whether intellisense may run; a handler clears
    /// ExecuteIntellisense to stop it.
    /// </summary>
    public class ConfirmIntellisenseEventArgs : EventArgs
    {
        public ConfirmIntellisenseEventArgs()
        {
            ExecuteIntellisense = true;
        }

        public bool ExecuteIntellisense { get; set; }
    }
}
