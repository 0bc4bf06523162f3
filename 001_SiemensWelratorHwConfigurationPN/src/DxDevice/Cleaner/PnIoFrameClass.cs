namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
    /// <summary>
    /// Represents the class of the IO frame.
    /// </summary>
    internal enum PnIoFrameClass : long
    {
        /// <summary>
        /// Indicates class 3 frame.
        /// </summary>
        Class3Frame = 3,

        /// <summary>
        /// Indicates class 2 frame.
        /// </summary>
        Class2Frame = 2,

        /// <summary>
        /// Indicates class 1 frame.
        /// </summary>
        Class1Frame = 1,

        /// <summary>
        /// Indicates no frame.
        /// </summary>
        None = 0
    }
}
