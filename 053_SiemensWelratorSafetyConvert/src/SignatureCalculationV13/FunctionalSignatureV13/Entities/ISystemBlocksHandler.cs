/*
 * Collects system block elements; AddSystemBlockElement returns a uint for each block it adds, and
 * Blocks enumerates them.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface ISystemBlocksHandler
    {
        IEnumerable<IFunctionalElement> Blocks { get; }

        uint AddSystemBlockElement(IFunctionalElement block);
    }
}
