namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir
{
    /// <summary>Where the CiR attributes are asked for: on a controller interface itself, or for a device being assigned to it.</summary>
    public enum CheckerType
    {
        AddAttributesForInterface,
        Decentral
    }
}
