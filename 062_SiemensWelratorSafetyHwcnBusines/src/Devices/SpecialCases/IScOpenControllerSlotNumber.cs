namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices.SpecialCases
{
    /// <summary>
    /// SC only accepts a not normalized slot - number of IM 151-8F PN HF SC.
    /// This helper interface is for calculating the correct slot - number for a given device.
    /// </summary>
    internal interface IScOpenControllerSlotNumber
    {
        /// <summary>
        /// Gets the corrected slot number to get a valid slot number for a sc open controller.
        /// </summary>
        /// <param name="slotNumber">The slot number.</param>
        /// <returns>The corrected slot number</returns>
        int GetCorrectedSlotNumber(int slotNumber);
    }
}
