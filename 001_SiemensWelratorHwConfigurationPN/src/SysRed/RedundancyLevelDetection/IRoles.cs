/*
 * Declares the contracts for detecting a redundancy level. A role exposes its redundant partner,
 * its controllers, a manually set level and S2 and norm-conformity flags. Handlers are linked
 * through SetNext, and each one maps a role to a RedundancyLevel. INavigationHelper goes from an
 * interface submodule to its partner interface or its head module.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    using System.Collections.Generic;

    internal interface IRedundancyLevelDetectionRole
    {
        IRedundancyLevelDetectionRole RedundantPartner { get; }

        ICollection<IController> Controllers { get; }

        RedundancyLevel ManualRedundancyLevel { get; }

        bool S2Capable { get; }

        bool IsNormConform { get; }

        bool IsS2Configurable { get; }
    }

    internal interface IController
    {
        IController RedundantPartner { get; }

        string ObjectID { get; }

        bool SupportsNotNormConformS2 { get; }

        bool SupportsNormConformS2 { get; }
    }

    internal interface INavigationHelper
    {
        ICoreObject GetRedundantPartnerInterface(ICoreObject interfaceSubmodule);

        ICoreObject GetHeadModule(ICoreObject interfaceSubmodule);
    }

    internal interface IRedundancyLevelHandler
    {
        /// <summary>
        /// Because SetNext returns a handler, calls to it can be written as one chained expression.
        /// </summary>
        IRedundancyLevelHandler SetNext(IRedundancyLevelHandler handler);

        RedundancyLevel DetectRedundancyLevel(IRedundancyLevelDetectionRole redundancyLevelDetectionRole);
    }
}
