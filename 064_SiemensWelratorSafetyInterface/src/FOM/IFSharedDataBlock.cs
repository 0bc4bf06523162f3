/*
 * Declares an interface that extends IFDataBlock and adds no members of its own.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IFSharedDataBlock : IFDataBlock
    {
    }
}
