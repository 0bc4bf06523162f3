using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// An IO system picked to be added to a sync domain (the argument "IoSystemBrowsable" of the add command): the IO system,
    /// or, for a controller that has none, the controller's interface submodule.
    /// </summary>
    internal class IoSystemBrowsable
    {
        public IoSystemBrowsable(IConfigBase ioSystem, IConfigBase controllerSubmodule)
        {
            IoSystem = ioSystem;
            ControllerSubmodule = controllerSubmodule;
        }

        /// <summary>The IO system; null for a controller without one.</summary>
        public IConfigBase IoSystem { get; }

        /// <summary>The controller's interface submodule; null where the IO system stands for itself.</summary>
        public IConfigBase ControllerSubmodule { get; }
    }
}
