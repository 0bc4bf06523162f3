// Stands in for the host framework's software target resolver (Siemens.Automation.DomainServices.ISWTargetResolver, which 036's
// ServiceContainer and SwTargetServiceBootstrap ask the DLC resolver for by type; the start's resolver gives it from the start
// on): the software target of an object of the start's project is the controller target it is or stands below (the start's
// controllers hold their software themselves); none else.
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Start.Entries
{
    public sealed class SWTargetResolver : ISWTargetResolver
    {
        public ICoreObject GetSWTarget(ICoreObject target)
        {
            for (ICoreObject item = target; item != null; item = item.GetParent())
            {
                if (item.IsTypeOf(ControllerTargetData.FullName))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
