namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The end of an undo that touched a configuration object, as its UndoEnd event hands it on: the undo may
    /// have restored or dropped links and attributes without raising their single events.
    /// </summary>
    public class UndoEventArgs : ConfigObjectEventArgs
    {
        public UndoEventArgs(IConfigObject configObject)
            : base(configObject, null, true)
        {
        }
    }
}
