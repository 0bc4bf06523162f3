/*
 * Contract preparing a model environment: Setup takes the controller target core object, and
 * Initialize takes the F-CPU.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia;
namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    public interface IModelEnvironment
    {
        void Setup(ICoreObject controllerTarget);
        void Initialize(IFCpu fCpu);
    }
}
