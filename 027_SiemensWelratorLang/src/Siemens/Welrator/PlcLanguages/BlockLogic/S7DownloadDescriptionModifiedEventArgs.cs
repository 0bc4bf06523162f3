using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The instructions of a classic download description that were added or changed since its last modified event.
    /// </summary>
    public class S7DownloadDescriptionModifiedEventArgs : EventArgs
    {
        public S7DownloadDescriptionModifiedEventArgs(IList<S7DownloadInstruction> modifiedInstructionList)
        {
            ModifiedInstructionList = modifiedInstructionList;
        }

        public IList<S7DownloadInstruction> ModifiedInstructionList { get; }
    }
}
