namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Security Class attribute.</summary>
    public enum SecurityClass
    {
        SecurityClass2 = 0,
        SecurityClass3 = 1,
        SecurityClass3Prepared = 2,
        UserDefined = 3
    }
}
