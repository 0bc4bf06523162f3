// Stands in for the host framework's Siemens.Automation.Basics.MetaService.IMetaAccess: the files of
// one folder of the installation's meta data.
using System;
using Siemens.Automation.Basics.IO;

namespace Siemens.Automation.Basics.MetaService
{
    public interface IMetaAccess : IDisposable
    {
        PlatformStream Open(string fileName);

        /// <summary>The names of the folder's files (none when it does not exist).</summary>
        string[] GetFiles();
    }
}
