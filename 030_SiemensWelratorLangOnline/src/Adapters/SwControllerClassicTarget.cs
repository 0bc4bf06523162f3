/*
 * Exposes a core object through ISwControllerClassicTarget, with all behaviour inherited from
 * SwControllerTarget, to which the constructor passes the object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    internal class SwControllerClassicTarget : SwControllerTarget, ISwControllerClassicTarget
    {
        public SwControllerClassicTarget(ICoreObject targetCoreObject): base(targetCoreObject)
        {
        }
    }
}
