// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events event data LinkCreatedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public class LinkCreatedEventArgs : CoreObjectEventArgs
    {
        public LinkCreatedEventArgs()
        {
        }

        public LinkCreatedEventArgs(ICoreObject addedObject)
        {
            AddedObject = addedObject;
        }

        /// <summary>The object the new link leads to.</summary>
        public ICoreObject AddedObject { get; }
    }
}
