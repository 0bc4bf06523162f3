/*
 * Extends ISafetyExtension for the core. It returns collectors for objects used in an F-program,
 * given a set of plain trees, and exposes a functional signature extension plugin along with a
 * HasFunctionalSignatureExtensionPlugin flag.
 */
namespace Siemens.Welrator.Safety.Core
{
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    internal interface ISafetyCoreExtension : ISafetyExtension
    {
        IEnumerable<IUsedObjectsCollector> GetCollectorsForObjectsUsedInFProgram(IEnumerable<IPlainTree> fMakeTrees);

        bool HasFunctionalSignatureExtensionPlugin { get; }

        IFunctionalSignatureExtensionPlugin FunctionalSignatureExtensionPlugin { get; }
    }
}
