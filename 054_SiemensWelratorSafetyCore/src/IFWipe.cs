/*
 * Contract for wiping a CPU given as its core object.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Automation.ObjectFrame;

    internal interface IFWipe
    {
        void WipeCpu(ICoreObject cpuCoreObject);
    }
}
