namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    /// <summary>
    /// The failsafe object of a channel of an F-module.
    /// </summary>
    public interface IFChannelCore : IFObject, IFChannel
    {
    }
}
