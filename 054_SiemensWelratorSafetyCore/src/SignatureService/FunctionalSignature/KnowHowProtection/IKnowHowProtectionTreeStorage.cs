/*
 * Declares storage that takes a program functional-element tree together with the set of blocks to
 * store from it, in a single Store call.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.KnowHowProtection
{
    internal interface IKnowHowProtectionTreeStorage
    {
        void Store(IFProgramFETree tree, IEnumerable<IFBlock> blocksToStore);
    }
}
