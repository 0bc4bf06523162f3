// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events event data CoreObjectEventArgs, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public class CoreObjectEventArgs : System.EventArgs
    {
        public CoreObjectEventArgs()
        {
        }

        public CoreObjectEventArgs(ICoreObject coreObject)
        {
            CoreObject = coreObject;
        }

        /// <summary>The object the event is about.</summary>
        public ICoreObject CoreObject { get; }

        /// <summary>The object, as the older callers name it.</summary>
        public ICoreObject Object => CoreObject;
    }
}
