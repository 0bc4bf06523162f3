/*
 * Builds a system library elements resolver for an IFCpu: the core object behind the CPU gives a
 * target, DomainEntityAccess maps it to an SPL software target, and a factory from the working
 * context's DLC resolver creates the resolver.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Printing
{
    public class DomainEntitiyAccessWrapper: IDomainEntityAccessWrapper
    {

        public ISystemLibraryElementsResolver GetSystemLibraryElementsResolver(IFCpu fCpu, IWorkingContext workingContext)
        {
            var splSwTarget = DomainEntityAccess.Instance.GetSplSwTarget(fCpu.ExtractEncapsulatedCoreObject().GetTarget());
            return workingContext.DlcResolver.Get<ISystemLibraryElementsResolverFactory>().CreateSystemLibraryElementsResolver(splSwTarget);
        }
    }
}
