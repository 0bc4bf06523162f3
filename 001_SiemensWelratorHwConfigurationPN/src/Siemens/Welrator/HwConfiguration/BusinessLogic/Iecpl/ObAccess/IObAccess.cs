using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.ObAccess
{
    /// <summary>The organization blocks of a controller as the hardware configuration asks the PLC languages for them.</summary>
    public interface IObAccess
    {
        /// <summary>The OB subtypes the controller offers, narrowed by the filter (null: all).</summary>
        IList<string> GetObSubtypes(ICoreObject controllerTarget, string? filter);

        /// <summary>The OBs of the controller, narrowed by the filter (null: all).</summary>
        IList<ICoreObject> GetObInstances(ICoreObject controllerTarget, string? filter);

        /// <summary>Checks the OBs and adapts those that no longer fit; true when all could be kept.</summary>
        bool CheckAndAdaptObInstances(IList<ICoreObject> obsToCheck);
    }
}
