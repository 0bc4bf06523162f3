using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary>
    /// Hands out the block list and its elements so tests can reach them without the public
    /// factory.
    /// </summary>
    internal interface IFailsafeBlockTableFactoryInternal
    {
        /// <summary>
        /// Returns the singleton failsafe block list for unit test purpose.
        /// </summary>
        IFailsafeBlockList GetFailsafeBlockList(IProgrammableDevice controllerTarget);

        /// <summary>
        /// returns a newly created element for unit test purpose.
        /// </summary>
        IFailsafeBlockListElement GetFailsafeBlockListElement(ICoreObject controllerTarget);
    }
}
