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
    }
}
