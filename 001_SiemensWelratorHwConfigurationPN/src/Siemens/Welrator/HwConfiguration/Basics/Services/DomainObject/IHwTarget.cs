using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject
{
    /// <summary>A controller of the hardware configuration as a domain object.</summary>
    public interface IHwTarget : IDomainObject
    {
    }
}
