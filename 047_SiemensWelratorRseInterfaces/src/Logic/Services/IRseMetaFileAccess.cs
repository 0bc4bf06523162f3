/*
 * Opens a file by name and returns a stream on it.
 */
using System.IO;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    public interface IRseMetaFileAccess
    {
        Stream Open(string fileName);
    }
}
