using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ResourceHandling.DOLInternal
{
    /// <summary>
    /// Gives the mlc mapper of an object (a block, data type or declaration) in a working context.
    /// </summary>
    public interface IMlcEnvironmentFactory
    {
        IMlcMapper GetMlcMapper(IWorkingContext workingContext, ICoreObject coreObject);
    }
}
