using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    /// <summary>
    /// The single factory for the F-engine parts, each bound to a CPU or to a periphery as its
    /// methods require.
    /// </summary>
    public interface IFEngineDlcFactory
    {
        /// <summary>
        /// CreateModuleModelLifecycle for creation of the fdlcEngine 
        /// </summary>
        IModuleModelLifecycle CreateModuleModelLifecycle(IFCpu fCpu, PeripheryUpdateType peripheryUpdateType);

        /// <summary>
        /// Peripherie Business Logik
        /// </summary>
        IFEnginePeripheryBl CreatePeripheryBl();
        
        /// <summary>
        /// CPU default safety program
        /// </summary>
        ICpuDefaultSafetyProgram CreateCpuDefaultSafetyProgram();

        /// <summary>
        /// CPU periphery information
        /// </summary>
        IFEnginePeripheryInformation CreatePeripheryInformation();
        /// <summary>
        /// Return singleton instance of safety client service 
        /// </summary>
        ISafetyClientService GetSafetyClientService();
        
        /// <summary>
        /// Factory method for <see cref="IDefaultBlockRanges"/>
        /// </summary>
        /// <returns><see cref="IDefaultBlockRanges"/></returns>
        IDefaultBlockRanges CreateDefaultBlockRanges();

        /// <summary>
        /// Creates the model environment, which must have Setup called on it before Initialize.
        /// </summary>
        IModelEnvironment CreateCpuEnvironment();
    }
}
