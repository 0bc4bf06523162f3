namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    /// <summary>
    /// Settings of the attributes the protection ACF offers to openness: the priority its adapters are offered
    /// with (the default priority of the hardware configuration's openness adapters).
    /// </summary>
    internal static class AttributeRelatedConstants
    {
        internal const int s_DefaultPrioNumber = 999;
    }
}
