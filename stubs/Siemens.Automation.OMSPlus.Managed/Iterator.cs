// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Iterator, as the PLC languages name it:
// the iterator over the children of an OMS+ object (not the object frame's query iterator).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Iterator : System.IDisposable
    {
        /// <summary>The child the iterator stands on; null before the first and after the last child.</summary>
        public Object CurrentObject { get; private set; }

        /// <summary>
        /// Starts an iteration over the children of <paramref name="parent"/> on the device; the stand-in's objects
        /// are connected to no device, so it fails and the iterator stands on no child.
        /// </summary>
        public Error InitForEachChildIterator(Object parent)
        {
            CurrentObject = null;
            return new Error { CodeNumber = 1, DebugInfo = "The object is connected to no device: its children cannot be read." };
        }

        /// <summary>Moves to the next child (none once the iteration has ended).</summary>
        /// <inheritdoc cref="InitForEachChildIterator(Object)"/>
        public Error InitForEachChildIterator(IObject parent)
        {
            return InitForEachChildIterator(parent as Object);
        }

        /// <inheritdoc cref="InitForEachChildIterator(Object)"/>
        public Error InitForEachChildIteratorGuarded(GuardedObject parent)
        {
            return InitForEachChildIterator(parent?.ObjectGuarded);
        }

        /// <summary>
        /// Starts an iteration over the tree below <paramref name="parent"/> (with the parent where asked); the stand-in's
        /// objects are connected to no device, so it fails and the iterator stands on no object.
        /// </summary>
        public Error InitTreeScanIterator(Object parent, bool includeParent)
        {
            return InitForEachChildIterator(parent);
        }

        /// <summary>Ends the iteration; the iterator stands on no child.</summary>
        public void CleanupIterator()
        {
            CurrentObject = null;
        }

        public void Next()
        {
            CurrentObject = null;
        }

        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        public void Dispose()
        {
        }
    }
}
