/*
 * Gives the slot-width calculator the modules of one fixed rack, sorted or unsorted as the caller
 * asks.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    internal  class RackNavigator : IRackNavigator
    {
        /// <summary>
        /// Not checked for null; it is passed to GetModulesOfRack as given.
        /// </summary>
        private readonly IConfigBase m_Rack;

        internal RackNavigator(IConfigBase rack)
        {
            m_Rack = rack;
        }

        IConfigObjectCollection IRackNavigator.GetModules(bool applySort)
        {
            return NavigationUtilities.GetModulesOfRack(m_Rack, applySort);
        }
    }
}
