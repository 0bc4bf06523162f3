/*
 * Declares an interface that extends IFFrameBlock and adds no members of its own.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    public interface ICoverInstance : IFFrameBlock
    {
    }
}
