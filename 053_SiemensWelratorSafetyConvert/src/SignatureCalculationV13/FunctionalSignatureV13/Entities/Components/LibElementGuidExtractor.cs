/*
 * Reads a library block's version GUID from its IFLibraryBlock extension. The method is virtual,
 * so a subclass can supply the GUID another way.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class LibElementGuidExtractor : ILibElementGuidExtractor
    {
        public virtual System.Guid GetVersionGuidOfLibraryBlock(IFBlock libraryBlock)
        {
            return libraryBlock.GetFBlockExtension<IFLibraryBlock>().VersionGuid;
        }
    }
}
