namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    // A frame block is an F-block extension (its implementers, e.g. 073's FFrameLogicBlock, derive FBlockExtension;
    // 073's DriverSchema lists ICoverSchema, IFFrameBlock, IFBlockExtension in that order).
    public interface IFFrameBlock : IFBlockExtension
    {
    }
}
