namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    /// <summary>
    /// A module or channel of a cover: a supplement of its failsafe object, as the driver concept module is (070's
    /// driver blocks model links the channel's core object to its channel driver schema).
    /// </summary>
    public interface ICoverHardwareEntity : IFSupplementObject
    {
    }
}
