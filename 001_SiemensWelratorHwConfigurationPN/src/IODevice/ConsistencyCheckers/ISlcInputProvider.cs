namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers
{
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    /// <summary>
    /// Supplies the assigned frame-length inputs for normal devices and for iDevices.
    /// </summary>
    internal interface ISlcInputProvider
    {
        /// <summary>
        /// Devicespecific controller assigned max CTRL frame length.
        /// 
        /// PnIoNettoDataLength EQ FALSE indicates: Inputsum = sum AlbeRo Length + sum of all IOCS Length, 
        /// PnIoNettoDataLength EQ TRUE indicates: Inputsum = sum of all IOPS Length 
        /// 
        /// Outputsum = sum AlbeRo Length + sum of all IOPS Length
        /// 
        /// NettoDataSum = DevICile.MaxInputSum if PnIoNettoDataLength equals TRUE 
        ///              = DevICile.MaxOutputSum if PnIoNettoDataLength equals TRUE 
        ///              = DevICile.MaxInputSum + DevICile.MaxOutputSum if PnIoNettoDataLength equals FALSE    
        /// 
        /// Input:
        ///    UINT PnIoNumberOfPdynamicSlots; 
        ///    UINT PnIoMaxInputSumModularPartOnly;     
        ///    UINT PnIoMaxOutputSumModularPartOnly;     
        ///    UINT PnIoMaxNettoSumModularPartOnly; 
        ///    UINT PnIoNumberOfSubslotPerPdynamicSlot; 
        ///    UINT PnIoMaxSubslotLength; 
        ///    BOOL PnIoNettoDataLength     
        /// </summary>
        /// <returns></returns>
        ParamObjectRefreshSlcInput GetAssignedFrameLengthsOfInterfaceSubmodule();

        /// <summary>
        /// IDevice specific controller assigned max CTRL frame length.
        /// 
        /// Input:    
        ///    UINT PnIoNumberOfPdynamicSlots;  
        ///    UINT PnIoMaxInputSumModularPartOnly;     
        ///    UINT PnIoMaxOutputSumModularPartOnly;     
        ///    UINT PnIoMaxNettoSumModularPartOnly;  
        ///    UINT PnIoNumberOfSubslotPerPdynamicSlot; 
        ///    UINT PnIoMaxSubslotLength; 
        ///    BOOL PnIoNettoDataLength 
        /// </summary>
        /// <returns></returns>
        ParamObjectRefreshSlcInput GetIDeviceAssignedFrameLengthsOfInterfaceSubmodule();

    }
}
