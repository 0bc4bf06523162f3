using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using System;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices.SpecialCases
{
    internal class ScOpenControllerSlotNumber : IScOpenControllerSlotNumber
    {
        private IConfigObject Module { get; }
        private IFBaseUtilities BaseUtility { get; }

        internal ScOpenControllerSlotNumber(IConfigObject module, IFBaseUtilities baseUtility)
        {
            Module = module ?? throw new ArgumentNullException(nameof(module));
            BaseUtility = baseUtility ?? throw new ArgumentNullException(nameof(baseUtility));
        }

        /// <summary>
        /// If target is a ET200SP open controller AND module is a ET200SP CPU,
        /// return the attribute AsSlotNumber instead of the CoreObject position number.
        /// This is necessary due to differences of backplane configurations for open controller
        /// and real CPU.
        /// </summary>
        int IScOpenControllerSlotNumber.GetCorrectedSlotNumber(int slotNumber)
        {
            // Slot numbers up to 255, or any module that is not central, are returned unchanged;
            // above that the AsSlotNumber attribute is used, with 5000 as its default.
            if (slotNumber <= 255 || !BaseUtility.IsCentral(Module))
                return slotNumber;

            return (int)(BaseUtility as IFAttributeUtilities).GetAttribute<uint>(Module, "AsSlotNumber", 5000u);
        }
    }
}
