namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// The coded view of the communication data block of a runtime group.
    /// </summary>
    public interface IFCodedRtgComDB : IFCodedSystemDb, IFCodedBlock<IFPlainRtgComDB>
    {
    }
}
