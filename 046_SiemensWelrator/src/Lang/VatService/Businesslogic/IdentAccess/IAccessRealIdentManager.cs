/*
 * Gives read-only access to one IIdentManagerExternal, named RealIdentManager.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    internal interface IAccessRealIdentManager
    {
        IIdentManagerExternal RealIdentManager { get; }
    }
}
