// Stands in for the host framework's Siemens.Automation.CommonServices interface IMasterCopyInitializer, as the PLC languages name it: what a new master copy is shown as (name, subtype, image), filled in by the init supports.
using System.Drawing;

namespace Siemens.Automation.CommonServices
{
    public interface IMasterCopyInitializer
    {
        void SetName(string name);

        void SetSubType(string subType);

        void SetBitmapImage(Bitmap bitmapImage);
    }
}
