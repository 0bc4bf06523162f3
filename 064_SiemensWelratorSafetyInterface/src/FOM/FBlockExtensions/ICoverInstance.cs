namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    // A cover instance is a frame block (073's DriverInstance lists ICoverInstance, IFFrameBlock, IFBlockExtension).
    public interface ICoverInstance : IFFrameBlock
    {
    }
}
