using System.Collections.Generic;
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject
{
    /// <summary>
    /// Sets a module's attributes from an IPI proxy's import: the names it exports and the values.
    /// </summary>
    public interface IIpiProxyAttributeImporter
    {
        IEnumerable<string> ExportedAttributes { get; }

        void SetAttributes(IDomainObject module, IAttributes attributes);
    }
}
