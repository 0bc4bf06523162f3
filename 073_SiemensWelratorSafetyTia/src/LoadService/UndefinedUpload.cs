/*
 * Declares an upload type with no members of its own, so all of its behaviour comes from
 * FailsafeUploadBase.
 */
using Siemens.Automation.CommonServices.Diagnostic;
using Siemens.Welrator.Safety.ReleaseCompanion;
using Siemens.Welrator.Safety.Tia.Basics;
using Siemens.Welrator.Safety.Mapping;
using Siemens.Welrator.Safety.Tools;
using Siemens.Welrator.Safety.Tia.OfflineApi;
using Automation.BlockCompilation;
using Siemens.Automation.DomainServices.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class UndefinedUpload : FailsafeUploadBase
    {
        /// <summary>
        /// Passes both arguments unchanged to the base constructor and keeps no state here.
        /// </summary>
        internal UndefinedUpload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase) : base(loadServiceData, dtoLoadServiceBase)
        {
        }
        
    }
}
