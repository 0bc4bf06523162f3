using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject
{
    /// <summary>
    /// Adds a module's attributes to an IPI proxy's export, if it can export them.
    /// </summary>
    public interface IIpiProxyAttributeExporter
    {
        void GetAttributes(IDomainObject module, IAttributes attributes);

        bool CanExport(IDomainObject module, out MultilingualText errorMessage);
    }
}
