using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// An object of the hardware configuration: a core object of the object frame with the accesses the
    /// hardware configuration adds to it (attributes, links, events, actions and its ACFs).
    /// </summary>
    public interface IConfigBase
    {
        ICoreObject CoreObject { get; }

        /// <summary>The configuration object itself, as the full interface.</summary>
        IConfigObject ConfigObject { get; }

        IAttributeAccess AttributeAccess { get; }

        ILinkAccess LinkAccess { get; }

        IConfigObjectEvents Events { get; }

        IBaseActions BaseActions { get; }

        IAcfManager AcfManager { get; }

        IHwcnBasicsFacade HwcnBasicsFacade { get; }

        IConfigObjectTypeInfo ConfigObjectType { get; }

        OperationalModes OperationalMode { get; }
    }
}
