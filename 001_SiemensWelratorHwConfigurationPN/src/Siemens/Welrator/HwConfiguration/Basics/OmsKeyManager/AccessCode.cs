namespace Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager
{
    /// <summary>
    /// The result of an access to a key or password attribute.
    /// </summary>
    public class AccessCode
    {
    }
}
