using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces
{
    /// <summary>
    /// Gives access to the modules placed in a rack.
    /// </summary>
    interface IRackNavigator
    {
        /// <summary>
        /// Returns the modules which are placed in rack
        /// </summary>
        /// <param name="applySort"> Sort the Modules</param>
        /// <returns></returns>
        IConfigObjectCollection GetModules(bool applySort);
    }
}
