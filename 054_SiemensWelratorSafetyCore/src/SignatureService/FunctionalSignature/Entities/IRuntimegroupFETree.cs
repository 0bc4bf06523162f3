/*
 * Declares the functional element tree of a runtime group and its helpers. The tree is a container
 * that enumerates IFobFunctionalElement items and accepts F-organisation blocks of that type
 * through AddFOrganisationBlock. It also holds the runtime group, its signature, global
 * references, system blocks, F-communications and F-module initializations. System blocks appear
 * both as ISystemBlocksOwner.SystemBlocksHandler, a container element, and as SystemBlocks, whose
 * AddSystemBlockElement returns a uint for each added block.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.ReleaseCompanion.SignatureBase;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    internal interface IRuntimegroupFETree : IContainerFunctionalElement, IEnumerable<IFobFunctionalElement>, IFunctionalElement, ISystemBlocksOwner
    {
        IFRuntimegroup Runtimegroup { get; }

        /// <summary>
        /// Signature of the RTGroup.
        /// </summary>
        IFSignatureValue RuntimegroupSignature { get; }

        IGlobalReferenceHandler GlobalReferences { get; }

        ISystemBlocksHandler SystemBlocks { get; }

        IContainerFunctionalElement FCommunications { get; }

        IContainerFunctionalElement FModuleInitializations { get; }

        void AddFOrganisationBlock(IFobFunctionalElement fElement);
    }

    internal interface ISubstitute
    {
        IFunctionalElement SubstitutedElement { get; set; }
    }

    namespace Components
    {
        internal interface IUsedCoverDbDetector : IIOModuleUsage, ICommunicationUsage
        {
            /// <summary>
            /// The IIOModuleUsage queries take no arguments, so their input comes either from this
            /// call or from construction.
            /// </summary>
            void Initialize(IIdentDataAccess identDataAccess);
        }
    }

    internal interface ISystemBlocksHandler
    {
        IEnumerable<IFunctionalElement> Blocks { get; }

        uint AddSystemBlockElement(IFunctionalElement block);
    }
}
