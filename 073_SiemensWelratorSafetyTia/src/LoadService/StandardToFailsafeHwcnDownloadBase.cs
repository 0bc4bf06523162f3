using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainObject;

using Siemens.Welrator.Safety.Interfaces;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
	/// <summary>
	/// Base class for downloading standard or failsafe targets, with hwcn.
	/// </summary>
	internal abstract class StandardToFailsafeHwcnDownloadBase : StandardToFailsafeDownloadBase
	{
        /// <summary>
        /// CTor
        /// </summary>
		protected StandardToFailsafeHwcnDownloadBase(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase)
			: base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase) {}
    }
}
