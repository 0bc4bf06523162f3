// Stands in for the host framework's Siemens.Automation.DomainServices event data DomainGridObjectEventArgs, as the PLC languages name it:
// the object of a domain grid that changed or was deleted, with the ids of the attributes that changed (null: not told).
using System.Collections.Specialized;

namespace Siemens.Automation.DomainServices
{
    public class DomainGridObjectEventArgs : System.EventArgs
    {
        public DomainGridObjectEventArgs()
        {
        }

        public DomainGridObjectEventArgs(object domainGridObject)
            : this(domainGridObject, null)
        {
        }

        public DomainGridObjectEventArgs(object domainGridObject, StringCollection attributes)
        {
            DomainGridObject = domainGridObject;
            Attributes = attributes;
        }

        /// <summary>With refreshAll, the grid shows the whole row again rather than the named attributes.</summary>
        public DomainGridObjectEventArgs(object domainGridObject, StringCollection attributes, bool refreshAll)
            : this(domainGridObject, attributes)
        {
            RefreshAll = refreshAll;
        }

        public object DomainGridObject { get; }

        public bool RefreshAll { get; }

        public StringCollection Attributes { get; }
    }
}
