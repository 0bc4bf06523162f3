namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// Tells the breakpoint support that the call environment of an editor changed.
    /// </summary>
    public class CallEnvironmentChangedEventArgs : System.EventArgs
    {
        public CallEnvironmentChangedEventArgs(Siemens.Automation.ObjectFrame.ObjectId blockId)
        {
            BlockId = blockId;
        }

        /// <summary>The block whose call environment changed.</summary>
        public Siemens.Automation.ObjectFrame.ObjectId BlockId { get; }
    }
}
