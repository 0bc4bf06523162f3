namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// An extension of an X.509 certificate (its type, value and whether it is critical).
    /// </summary>
    public interface IX509Extension
    {
        X509ExtensionType ExtensionType { get; }
        bool IsCritical { get; }
        string Value { get; }
    }
}
