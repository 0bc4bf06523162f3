/*
 * Answers whether an update of the Bmc library version is allowed.
 */
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOLInternal
{
	internal interface IBmcLibraryVersionVerification
	{
        bool IsBmcLibraryVersionUpdateAllowed();
    }
}
