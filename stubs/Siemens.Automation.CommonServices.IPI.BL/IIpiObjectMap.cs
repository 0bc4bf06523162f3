// Stand-in for the host framework: the map of an IPI export from the exported objects to the objects written for
// them into the IPI file.
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IIpiObjectMap
    {
        /// <summary>Notes that the IPI object was written for the exported object.</summary>
        void RegisterMapping(Siemens.Automation.Basics.Browsing.IBrowsable exportedObject, Siemens.Automation.ObjectFrame.ICoreObject ipiObject);

        /// <summary>The IPI object written for the exported object; false (and null) where none is.</summary>
        bool TryGetIpiObject(Siemens.Automation.Basics.Browsing.IBrowsable exportedObject, out Siemens.Automation.ObjectFrame.ICoreObject ipiObject);
    }
}
