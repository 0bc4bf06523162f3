// Stands in for the host framework's object frame: writing an object's state to the project's store.
namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectFlushExtensions
    {
        /// <summary>Writes the object to the store; objects in memory are kept nowhere else, so there is nothing to write.</summary>
        public static void Flush(this ICoreObject coreObject)
        {
        }
    }
}
