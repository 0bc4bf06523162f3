namespace Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate
{
    /// <summary>
    /// ASN.1 string type the names of a generated certificate are written in.
    /// </summary>
    public enum Asn1Type
    {
        Octet
    }
}
