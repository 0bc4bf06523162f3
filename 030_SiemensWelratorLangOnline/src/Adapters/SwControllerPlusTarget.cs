/*
 * Exposes a core object through the required-services ISwControllerPlusTarget, with all behaviour
 * inherited from SwControllerTarget, which receives the object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using ISwControllerPlusTarget = Siemens.Welrator.Lang.Online.RequiredServices.ISwControllerPlusTarget;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    internal class SwControllerPlusTarget : SwControllerTarget, ISwControllerPlusTarget
    {
        public SwControllerPlusTarget(ICoreObject targetCoreObject): base(targetCoreObject)
        {
        }
    }
}
