namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Sec Key Derivation attribute.</summary>
    public enum PnSecKeyDerivation
    {
        KDFType1 = 0
    }
}
