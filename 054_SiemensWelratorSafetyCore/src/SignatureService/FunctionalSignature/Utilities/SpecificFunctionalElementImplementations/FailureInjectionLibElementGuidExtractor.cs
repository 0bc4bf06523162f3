/*
 * Gives failure-injection interface blocks a fresh random version GUID on each call, so their GUID
 * never repeats between calls. All other library blocks fall back to the base extractor's version
 * GUID.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using LibElementGuidExtractor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.LibElementGuidExtractor;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Utilities.SpecificFunctionalElementImplementations
{
    internal class FailureInjectionLibElementGuidExtractor : LibElementGuidExtractor
    {
        public override Guid GetVersionGuidOfLibraryBlock(IFBlock libraryBlock)
        {
            if (libraryBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.FailureInjectionInterface)
            {
                // Guid.NewGuid yields a different value each time, so this block's version GUID is
                // not stable.
                return Guid.NewGuid();
            }

            return base.GetVersionGuidOfLibraryBlock(libraryBlock);
        }
    }
}
