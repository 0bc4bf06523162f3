/*
 * Gives property adapters an interface as a core object and a config object, plus its IO
 * connectors as config objects.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    internal interface IPropertyAdapterRole
    {
        ICoreObject CoreObject { get; }
        IConfigObject ConfigObject { get; }
        IList<IConfigObject> IOConnectors { get; }
    }
}
