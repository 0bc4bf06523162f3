namespace Siemens.Welrator.Lang.PlcLibrary.UI
{
    /// <summary>
    /// The spl instruction data event args, as its users build and read it: the instruction the task card inserts.
    /// </summary>
    public class SplInstructionDataEventArgs : System.EventArgs
    {
        public SplInstructionDataEventArgs(Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard.ISplInstructionData instructionData)
        {
            InstructionData = instructionData;
        }

        /// <summary>The instruction to insert.</summary>
        public Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard.ISplInstructionData InstructionData { get; }
    }
}
