namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>
    /// Whether a module's channels carry digital or analog signals (its hardware attribute "SignalType").
    /// </summary>
    public enum SignalArea
    {
        Digital,
        Analogic
    }
}
