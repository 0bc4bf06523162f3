namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The real-time class of a frame (<see cref="IPnFrameData.FrameClass"/>): RT class 3 is IRT.</summary>
    public static class FrameClass
    {
        public const long ClassRT1 = 1;
        public const long ClassRT2 = 2;
        public const long ClassRT3 = 3;
        public const long RT_Class3 = ClassRT3;
    }
}
