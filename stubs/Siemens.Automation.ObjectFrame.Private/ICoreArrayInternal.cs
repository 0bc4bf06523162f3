// Stands in for the host framework's object frame: the access to the buffer behind a generated array.
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame.Private
{
    public interface ICoreArrayInternal
    {
        CoreArrayBuffer Buffer { get; }
    }
}
