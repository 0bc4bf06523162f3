using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>
    /// The common command that reads the property adapters of hardware objects; each item names an
    /// object and the properties to read.
    /// </summary>
    public interface IGetPropertiesCommand : IBaseCommand
    {
        IGetSelectedPropertiesCommandItem AddGetSelectedPropertiesCommandItem(ICoreObject coreObject, IEnumerable<string> selectedProperties);

        /// <summary>Adds an item that gets the properties of the object that the identifier names.</summary>
        IGetPropertiesCommandItem AddGetPropertiesItem(ICoreObject coreObject, string identifierOfProperties);
    }
}
