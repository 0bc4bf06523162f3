/*
 * Declares a single lookup that returns the version GUID of a library block, passed as an IFBlock,
 * as a System.Guid.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.LibraryRelease;
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FFlowMatrixModules;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal interface ILibElementGuidExtractor
    {
        /// <summary>
        /// Guid is a value type, so the result cannot be null; a string form of the version GUID is
        /// offered separately by ILibElementGUIDProvider.
        /// </summary>
        Guid GetVersionGuidOfLibraryBlock(IFBlock libraryBlock);
    }

    
}
