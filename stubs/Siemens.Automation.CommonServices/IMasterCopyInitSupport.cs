// Stands in for the host framework's Siemens.Automation.CommonServices interface IMasterCopyInitSupport, as the PLC languages name it: fills in a new master copy's initializer for the objects it is made of; false when not responsible.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices
{
    public interface IMasterCopyInitSupport
    {
        bool ProvideInitializerData(IMasterCopyInitializer initializer, ICollection<object> objects, ICollection<string> objectTypes);
    }
}
