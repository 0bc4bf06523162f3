/*
 * A public interface that declares no members for implementers to provide.
 */
namespace Siemens.Welrator.Safety.Interface.SourceExtractor
{
    public interface IBlockSourceFileWriter
    {
    }
}
