/*
 * Base parser contract that loads its input from a file named by a string.
 */
namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IParser
    {
        void LoadFile(string filename);
    }
}
