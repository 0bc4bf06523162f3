/*
 * Numbers each real-time class name separately, except that Class3, RTC3, RtClass3 and Rt_Class_3
 * are set to RTClass3 and so all equal 15.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Rt Class attribute.</summary>
    public enum PnRtClass
    {
        /// <summary>
        /// Refers forward to RTClass3, which C# allows; because these four names take 15, the
        /// numbers 0, 13, 18 and 22 have no name, and default(PnRtClass) is the unnamed 0.
        /// </summary>
        Class3 = RTClass3,
        Classic = 1,
        IRT = 2,
        Isochron = 3,
        NRT = 4,
        PnsIsochron = 5,
        R1 = 6,
        R2 = 7,
        R23 = 8,
        R3 = 9,
        R4 = 10,
        RT = 11,
        RT2_CLASS = 12,
        RTC3 = RTClass3,
        RTClass1 = 14,
        RTClass3 = 15,
        RT_CLASS_1_DFP = 16,
        RT_CLASS_2 = 17,
        RtClass3 = RTClass3,
        RtClassOne = 19,
        RtClassTwoWithIso = 20,
        RtClassTwoWithoutIso = 21,
        Rt_Class_3 = RTClass3,
        Class_1_RT = 23,
        IrtTopPort = 24,
        NonRTClass = 25,
        Rt = 26
    }
}
