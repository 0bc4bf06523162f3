/*
 * Finds the ini file s7usfasx.ini in the directory of the executing assembly and returns it as a
 * read-only stream, which the caller must close.
 */
using System.IO;
using System.Globalization;
using System.Reflection;

using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Exceptions;

namespace Siemens.Welrator.Rse.Logic.Hardware
{
    /// <summary>
    /// The IniInformationReader could be used to get access on the information 
    /// embedded in an ini file.
    /// </summary>
    public class IniInformationReader : IIniInformationReader
    {
        public Stream GetIniInformation()
        {
            Stream stream;

            // CodeBase is a URI, so it is turned into a local file path before the directory is
            // taken.
            string path = Path.Combine(Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "s7usfasx.ini");

            if (File.Exists(path))
            {
                stream = File.OpenRead(path);
            }
            else
            {
                throw new RseException(string.Format(CultureInfo.InvariantCulture, "RSE Ini-File '{0}' does not exists.", path));
            }

            return stream;
        }
    }
}
