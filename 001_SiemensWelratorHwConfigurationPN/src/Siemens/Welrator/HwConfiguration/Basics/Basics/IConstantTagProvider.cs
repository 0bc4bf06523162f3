namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    using System.Collections.Generic;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// A service (a DLC a device type names in its type attribute "SystemConstantServiceName") that gives the system
    /// constants of a device besides those of its hardware objects.
    /// </summary>
    public interface IConstantTagProvider
    {
        IEnumerable<IBLTag> GetAdditionalConstantTags(ICoreObject device);
    }
}
