namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir
{
    /// <summary>Which objects get the CiR attributes: the IO devices of a controller interface, or one IO device.</summary>
    public enum CollectorType
    {
        AddCirAttributesForInterface,
        Decentral
    }
}
