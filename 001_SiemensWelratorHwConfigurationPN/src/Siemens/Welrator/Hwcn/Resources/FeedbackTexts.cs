namespace Siemens.Welrator.Hwcn.Resources
{
    /// <summary>Ids of feedback texts of the hardware configuration.</summary>
    public static class FeedbackTexts
    {
        public const string CC_SLOT_OCCUPIED_BY_DOUBLE_WIDTH_TB = "CC_SLOT_OCCUPIED_BY_DOUBLE_WIDTH_TB";
    }
}
