/*
 * Element tree for one F runtime group. It is a container that enumerates its FOB elements, which
 * are added through AddFOrganisationBlock, and it also holds global references and system blocks.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IRuntimegroupFETree : IContainerFunctionalElement, IEnumerable<IFobFunctionalElement>, ISystemBlocksOwner
    {
        IFRuntimegroup Runtimegroup { get; }

        IGlobalReferenceHandler GlobalReferences { get; }

        ISystemBlocksHandler SystemBlocks { get; }

        void AddFOrganisationBlock(IFobFunctionalElement fElement);
    }
}
