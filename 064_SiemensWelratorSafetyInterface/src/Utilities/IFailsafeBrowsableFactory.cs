using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Factory for failsafe objects from browsables.
    /// </summary>
    public interface IFailsafeBrowsableFactory : IAbstractFailsafeObjectFactory<IBrowsable>
    {
    }
}
