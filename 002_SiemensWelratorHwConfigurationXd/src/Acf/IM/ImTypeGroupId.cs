using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// IM type Enum
    /// </summary>
    [Flags]
    public enum ImTypeGroupId : long
    {
        /// <summary>
        /// None is not valid.
        /// </summary>
        None = 0,

        /// <summary>
        /// IM 400 CBus
        /// </summary>
        Im400CBus = 1L << 0,

        /// <summary>
        /// IM 400 FD and Rack Interfaces
        /// </summary>
        Im400FarDistanceLink = 1L << 1,

        /// <summary>
        /// IM 400 OnBoard Power supply
        /// </summary>
        Im400OnBoardPS = 1L << 2,

        /// <summary>
        /// Any IM 400 (CBus, far distance link or onboard power supply)
        /// </summary>
        Im400 = Im400CBus | Im400FarDistanceLink | Im400OnBoardPS,
    
        /// <summary>
        /// IM 46X_0, Optical
        /// </summary>
        Im46x_0 = 1L << 58 | 1L,

        /// <summary>
        /// IM 460-4 and IM 467-4
        /// </summary>
        Im46x_4 = 1L << 58 | 2L,

        /// <summary>
        /// IM 460-3 and IM 467-3
        /// </summary>
        Im46x_3 = 1L << 58 | 3L,

        /// <summary>
        /// IM 460-1 and IM 467-1
        /// </summary>
        Im46x_1 = 1L << 58 | 4L,

        /// <summary>
        /// 300 Family
        /// </summary>
        Family300 = 1L << 59,

        /// <summary>
        /// 400 family.
        /// </summary>
        Family400 = 1L << 58,

        /// <summary>
        /// IM 360
        /// </summary>
        Im360 = 1L << 59 | 1L << 0,

        /// <summary>
        /// IM365
        /// </summary>
        Im365 = 1L << 59 | 1L << 1
    }
}
