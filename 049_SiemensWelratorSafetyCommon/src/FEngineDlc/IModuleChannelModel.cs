using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    /// <summary>
    /// Represents a module channel model that is used to create channel model elements.
    /// </summary>
    internal interface IModuleChannelModel
    {
        /// <summary>
        /// Creates a module model and all channel models based on the given cover module and module info feedback.
        /// </summary>
        void CreateModel(IFModule fModule, ICoreObject moduleInfo);

        /// <summary>
        /// Removes all channels from the given module.
        /// </summary>
        void RemoveChannelsFromModule(ICoreObject module);
    }
}
