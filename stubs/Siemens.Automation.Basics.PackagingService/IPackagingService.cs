// Stands in for the host framework's packaging service: read access to the files of one package.
using System;
using Siemens.Automation.Basics.IO;

namespace Siemens.Automation.Basics.PackagingService
{
    public interface IPackagingService : IDisposable
    {
        /// <summary>The names of the files in the package.</summary>
        string[] GetFiles();

        /// <summary>The names of the files whose file name matches the pattern (* and ? as wildcards).</summary>
        string[] GetFiles(string searchPattern);

        /// <summary>Opens a file of the package by its name, as GetFiles gives it.</summary>
        PlatformStream OpenStream(string file);
    }
}
