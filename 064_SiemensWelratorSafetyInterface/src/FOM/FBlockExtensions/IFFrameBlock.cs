namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    public interface IFFrameBlock : IFBlockExtension
    {
    }
}
