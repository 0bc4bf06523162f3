/*
 * Reads the version GUID of a library block and returns it as System.Guid.
 */
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface ILibElementGuidExtractor
    {
        Guid GetVersionGuidOfLibraryBlock(Siemens.Welrator.Safety.Interface.FOM.IFBlock libraryBlock);
    }
}
